/*
 * Scales a hint dot up over 0.05 s while the clamped message count is positive and down over 0.1 s
 * at 0, killing any running tween first.
 */
using UnityEngine;
using DG.Tweening;

public class NewMsgHintDot : MonoBehaviour {
	private int valueOfMsg;
	public int ValueOfMsg{
		get{
			return valueOfMsg;
		}
		set{
			if(value<0) value = 0;
			valueOfMsg = value;
			ShowHint(valueOfMsg>0);
		}
	}

	void ShowHint(bool isShow){
		Util_zh.DoTweenKill(gameObject);
		if (isShow) {
			Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.Linear,0.05f,Vector3.one,gameObject);
		} else {
			Util_zh.DoTweenHandle(mITweenType.ScaleTo,Ease.Linear,0.1f,Vector3.zero,gameObject);
		}
	}
}
