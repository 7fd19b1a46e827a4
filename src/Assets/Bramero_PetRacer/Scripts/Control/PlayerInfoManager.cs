/*
 * Shows a player's name and state on a sliding info panel and decides whether the panel should
 * open or close. The panel is handled by the PlayerInfoPanelMove on the same object. The two
 * private properties write straight into their TextMesh fields whenever they are set. Awake
 * publishes this component through the static instance.
 */
using UnityEngine;
using System.Collections.Generic ;

public class PlayerInfoManager : MonoBehaviour {
	public static PlayerInfoManager instance ;
	private string infoType ;
	public TextMesh nameText ;
	public TextMesh stateText ;
	private long playerDBID ;
	
	private string _playerName ;
	private string playerName {
		get {
			return _playerName ;
		}
		set {
			_playerName = value ;
			nameText.text = _playerName ;
		}
	}
	private string _playerState ;
	private string playerState {
		get {
			return _playerState ;
		}
		set {
			_playerState = value ;
			// The state is wrapped in parentheses, so "ready" is displayed as "(ready)".
			stateText.text = "(" +_playerState +")";
		}
	}
	
	// Use this for initialization
	void Awake () {
		instance = this ;
		
	}

	/// <summary>
	/// A hidden panel always opens. A shown panel closes only when the same dbID is passed again,
	/// and a different player just replaces the text. The keys dbID, playerName and playerState
	/// must all be present in the dictionary.
	/// </summary>
	public void showPlayerInfo(Dictionary<string,object> playerInfo){
		long dbID =System.Convert.ToInt64( playerInfo ["dbID"] );
		if (! GetComponent<PlayerInfoPanelMove> ().isShowPanel) {
			GetComponent<PlayerInfoPanelMove> ().ShowPanelBtnClickUp (); 
		} else  if(playerDBID == dbID ){
		 	GetComponent<PlayerInfoPanelMove> ().ShowPanelBtnClickUp ();
		}
		
		playerDBID = dbID;
		playerName = playerInfo ["playerName"].ToString ();
		playerState = playerInfo ["playerState"].ToString ();
	}
}
