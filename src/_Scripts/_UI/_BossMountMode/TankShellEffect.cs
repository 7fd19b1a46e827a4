/*
 * Pooled shell effect that replays every time it is enabled. It hides for one frame, restarts at a
 * fixed local position, and flies linearly by (400, 80) over 0.3 seconds with iTween. When the
 * tween completes, it returns itself to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankShellEffect : MonoBehaviour {

	public TankShellEffect()
    {

    }


    void OnEnable()
    {
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        renderer.enabled = false;
        yield return 1;
        renderer.enabled = true;
        transform.localPosition = new Vector3(188, -14, 0);
        Vector3 targetPos = transform.localPosition + new Vector3(400, 80, 0);
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.linear);
        args.Add("time", 0.3f);
        args.Add("position", targetPos);
        args.Add("islocal", true);
        args.Add("oncomplete", "RecycleSelf");
        args.Add("oncompletetarget", this.gameObject);
        iTween.MoveTo(this.gameObject, args);
    }


    void RecycleSelf()
    {
        this.Recycle();
    }

   
	
}
