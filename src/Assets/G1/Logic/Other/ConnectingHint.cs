/*
 * Shows a connecting indicator: while enabled, both ring animations play and the text clip's left
 * edge steps through four offsets every 0.5 s, a 2 s cycle. Disabling stops the rings and the
 * stepping.
 */
using UnityEngine;
using System.Collections;

public class ConnectingHint : MonoBehaviour {

	public Animation innerRing;
	public Animation outsideRing;
	public tk2dClippedSprite textClip;
	
	private Rect clipRect = new Rect(0F,0F,1F,1F);
	private float[] leftValue = new float[4] {-0.23F,-0.15F,-0.08F,0F};
	
	void OnEnable()
	{
		innerRing.Play();
		outsideRing.Play();
		StartCoroutine("TextClipChange");
	}
	
	void OnDisable()
	{
		innerRing.Stop();
		outsideRing.Stop();
		StopCoroutine("TextClipChange");
	}
	
	IEnumerator TextClipChange()
	{
		int i = 0;
		while (true) 
		{
			clipRect.x = leftValue[i];
			textClip.ClipRect = clipRect;
			yield return new WaitForSeconds(0.5F);
			i++;
			if(i >= 4)
			{
				i = 0;
			}
		}
	}
}
