/*
 * Grows by one in x and y, then is destroyed after 0.5 s.
 */
using UnityEngine;
//机械钩特效:小球
public class SphereEffect : MonoBehaviour
{
	void Start () 
	{
		iTween.ScaleAdd(gameObject,iTween.Hash("x",1,"y",1,"time",0.5f));
		Destroy(gameObject, 0.5f);
	}
	
	void Update () 
	{
		
	}
}
