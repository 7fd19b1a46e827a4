/*
 * Toggles the network hint together with the scene-exit lock and the input-blocking panel, all
 * from one flag.
 */
using UnityEngine;

public class NetworkConnection : MonoBehaviour {
	public GameObject HintObj;
	public static NetworkConnection instance;
	void Awake () {
		instance = this;
	}
	
	public void HasNetHint(bool isHas) {
		HintObj.SetActive(isHas);
		UISceneManager.refuseExitScene = isHas;
		UISceneManager.Instance.refuseInputPanel.SetActive(isHas);
	}
}
