/*
 * Plays one countdown number: every text mesh shows NumValue, and Nums[0] scales to full size
 * while copies 1 and 2 take its scale and fade. Nums[0] then fades, and the object destroys itself
 * about 1 s after Start. Nums needs at least three entries.
 */
using UnityEngine;
using System.Collections;

public class CountDownEffect : MonoBehaviour {

	public int NumValue;
	public tk2dTextMesh[] Nums;

	// Use this for initialization
	void Start () 
	{
		for(int i = 0 ; i < Nums.Length; i++)
		{
			Nums[i].text = NumValue.ToString();
		}
		StartCoroutine( NumMove());	
	}
	
	IEnumerator NumMove()
	{
		Util_zh.DoTweenHandle(mITweenType.ScaleTo,DG.Tweening.Ease.InCirc,0.8F,Vector3.one,Nums[0].gameObject);
		Nums[1].renderer.enabled = true;
		Nums[1].transform.localScale = Nums[0].transform.localScale;
		yield return new WaitForSeconds(0.3F);
		Nums[1].renderer.enabled = true;
		Nums[2].transform.localScale = Nums[0].transform.localScale;
		Util_zh.AlphaTo(Nums[1].gameObject,0.5F,0F,0.5F);
		yield return new WaitForSeconds(0.2F);
		Util_zh.AlphaTo(Nums[2].gameObject,0.5F,0F,0.4F);
		yield return new WaitForSeconds(0.3F);
		Util_zh.AlphaTo(Nums[0].gameObject,0.75F,0F,0.2F);
		yield return new WaitForSeconds(0.2F);
		Destroy(this.gameObject);
	}
}
