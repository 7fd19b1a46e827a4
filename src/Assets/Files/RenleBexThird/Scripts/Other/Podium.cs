/*
 * Holds four scene transforms marking the first through fourth finishing spots.
 */
using UnityEngine;

public class Podium : MonoBehaviour {

	public Transform firstPosition;
	public Transform secondPosition;
    public Transform thirdPosition;
	public Transform fourthPosition;

}
