/*
 * A floating text hint. Each start of Move resets the cached colour and waits 0.5 s. It then
 * drifts up 4 units while fading out over time seconds, kills its tweens and returns itself to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UIHint : MonoBehaviour {

	string _hintStr;
	public string hintStr {
		get {
			return _hintStr;
		}
		set {
			_hintStr = value;
			hintText.text = _hintStr;
		}
	}
	TextMesh hintText;
	Vector4 textColor;
	public float time = 1f;
	
	void Awake () {
		hintText = GetComponent<TextMesh>();
		// Cached once, so a pooled hint that was recoloured earlier starts again from the original
		// colour.
		textColor = hintText.color;
	}
	
	void OnEnable () {
		// Stopping first keeps enabling and SetPos from running two Move coroutines at once.
		StopCoroutine("Move");
		StartCoroutine("Move");
	}
	public void SetPos(Vector3 pos, Space space ) {
		if(space == Space.World) {
			transform.position = pos;
		}else {
			transform.localPosition = pos;
		}
		StopCoroutine("Move");
		StartCoroutine("Move");
	}
	public void StrHanle(int lineWidth) {
		hintStr = Util_zh.NewlineOfText(hintText, hintStr, lineWidth);
		hintText.text = hintStr;
	}
	
	IEnumerator Move() {
		iTween.Stop(gameObject);
		hintText.color = textColor;
		yield return new WaitForSeconds(0.5f);
		Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, time, Vector3.up * 4f, gameObject, false);
		Util_zh.AlphaTo(gameObject, textColor.w, 0f, time);
		yield return new WaitForSeconds(time);
		DG.Tweening.DOTween.Kill(gameObject, false);
		ObjectPoolExtensions.Recycle(this);
	}
}
