/*
 * Bobs each child star up and down in a wave. Children are sorted left to right by local x, and
 * after ReadyRun each starts an endless ping-pong vertical move, 0.2 s after the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class starComparer : IComparer<Transform>{
	public int Compare(Transform x, Transform y){
		// Ascending local x, so the leftmost child starts moving first.
		return x.localPosition.x.CompareTo(y.localPosition.x);
	}
}
public class StarMove : MonoBehaviour {
	public int type = 0;
	private starComparer starCpr;
	private List<Transform> starTransList;
	public float direction = 1f;
	public float time = 1f;
	private float offsetY = 1.2f;

	void Start () {
		starCpr = new starComparer();
		starTransList = new List<Transform>();
		Transform tempTrans = null;
		for(int i = 0; i < transform.childCount; i++){
			tempTrans = transform.GetChild(i);
			starTransList.Add(tempTrans);
		}
		starTransList.Sort(starCpr);
		GameManager.intance.ReadyRun += StartMove;
	}

	void OnDestroy(){
		GameManager.intance.ReadyRun -= StartMove;
	}
	
	void StartMove(){
		StartCoroutine("move");
	}
	
	IEnumerator move(){
		for(int i = 0; i < transform.childCount; i++){
			yield return new WaitForSeconds(0.2f);
            Hashtable args = new Hashtable();
			// type picks the easing: 0 is sine in-out, 1 is circular out, 2 is cubic in; any other
			// value adds no easeType.
			if(type == 0){
				args.Add("easeType", iTween.EaseType.easeInOutSine);
			}
			else if(type == 1){
				args.Add("easeType", iTween.EaseType.easeOutCirc);
			}
			else if(type == 2){
				args.Add("easeType", iTween.EaseType.easeInCubic);
			}
	        args.Add("loopType", iTween.LoopType.pingPong);
	        args.Add("time", time);
	        // The swing height is 1.2 times direction, so a direction of -1 starts each star
	        // moving downward.
	        args.Add("y", offsetY * direction);
	        iTween.MoveAdd(starTransList[i].gameObject, args);
        }
	}
}
