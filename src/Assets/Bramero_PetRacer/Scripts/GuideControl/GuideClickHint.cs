/*
 * Pulses two sprites as a tap hint while the object is enabled. Each sprite is reset to 0.15 scale
 * at ColorA alpha, then tweened to full scale and zero alpha over 0.4 s. The second sprite starts
 * 0.2 s after the first, so one cycle lasts 1.0 s.
 */
using UnityEngine;
using System.Collections;

public class GuideClickHint : MonoBehaviour {
	public tk2dSprite sprite ;
	public tk2dSprite sprite2 ;
	public float ColorA = 0.4f ;
	// Use this for initialization
	void OnEnable()
	{
		// Unity stops this endless coroutine when the object is deactivated, and enabling it again
		// starts a fresh loop.
		StartCoroutine(Change());
	}
	
	private IEnumerator Change ()
	{
		while (true)
		{
			sprite.transform.localScale = Vector3.one * 0.15f ;
			sprite.color = new Color(1,1,1,ColorA) ;
			Util_zh.AlphaTo(sprite.gameObject,ColorA,0,0.4f);
			Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear,0.4f,Vector3.one,sprite.gameObject);
			yield return new WaitForSeconds(0.2f);
			
			sprite2.transform.localScale = Vector3.one * 0.15f ;
			sprite2.color = new Color(1,1,1,ColorA) ;
			Util_zh.AlphaTo(sprite2.gameObject,ColorA,0,0.4f);
			Util_zh.DoTweenHandle(mITweenType.ScaleTo, DG.Tweening.Ease.Linear,0.4f,Vector3.one,sprite2.gameObject);
			yield return new WaitForSeconds(0.8f);
		}
	}
}
