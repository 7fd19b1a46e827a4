/*
 * Slides a wrapped text message in from the right, holds it, slides it back out and destroys it.
 * SetMsg wraps the text, resizes the background to fit the line count and highlights the player's
 * name. The animation starts whenever the object is enabled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MsgHint : MonoBehaviour {

	TextMesh 		msgText;
	int				_textLine;
	public int textLine {
		get {
			return _textLine;
		}
		set {
			_textLine = value;
			// The background height grows by 30 per line on a base of 50; two lines give 110.
			BG.dimensions = new Vector2(BG.dimensions.x, 50 + _textLine * 30);
		}
	}
	int lineWidth = 230;
	
	tk2dSlicedSprite 	BG;
	float duringTime = 1.5f;
	void Awake () {
		BG = transform.FindChild("BG").GetComponent<tk2dSlicedSprite>();
		msgText = transform.FindChild("MsgText").GetComponent<TextMesh>();
	}
	void OnEnable () {
		StartCoroutine("ShowMsg");
	}
	
	public void SetMsg (string msgStr, string playerName) {
		string[] handled = Util_zh.HandleText(msgText, msgStr, lineWidth);
		textLine = int.Parse(handled[1]);
		if(playerName != null && handled[0].Contains(playerName)) {
			handled[0] = handled[0].Replace(playerName, "<color=#FF6347>" + playerName + "</color>");
		}
		msgText.text = handled[0];
	}
	
	IEnumerator ShowMsg () {
		float distance = 3.6f;
		float time = 0.5f;
		// Waits one frame before sliding in.
		yield return 1;
		Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutExpo, time, Vector3.left * distance, gameObject, false);
		yield return new WaitForSeconds(duringTime);
		Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.OutExpo, time, Vector3.right * distance, gameObject, false);
		yield return new WaitForSeconds(time);
		ReycleSelf();
	}
	
	void ReycleSelf() {
		Destroy(gameObject);
	}
}
