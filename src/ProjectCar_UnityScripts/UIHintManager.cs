/*
 * Spawns pooled hints at a given position, by default (0, 0, -5) in world space.
 */
using UnityEngine;

public class UIHintManager : MonoBehaviour {
	public UIHint hintPrefab;
	private UIHint tempHint;
	public static UIHintManager instance;
	
	void Awake () {
		instance = this;
		hintPrefab.CreatePool();
	}
	
	public void CreateHint (string hintStr) {
		CreateHint(hintStr, Vector3.back * 5f);
	}
	
	public void CreateHint (string hintStr, Vector3 pos, Space space = Space.World) {
		tempHint = hintPrefab.Spawn();
		tempHint.transform.SetParent(transform);
		tempHint.hintStr = hintStr;
		tempHint.SetPos(pos, space);
	}
	
	/// <summary>
	/// Acts on the last spawned hint. Call it after CreateHint, because Move resets the colour as
	/// soon as it starts.
	/// </summary>
	public void SetHintColor(Color color) {
		tempHint.GetComponent<TextMesh>().color = color;
	}
	
	public void HintStrHandle(int lineWidth) {
		tempHint.StrHanle(lineWidth);
	}
}
