/*
 * Plain data: a previous scene number and a back-button flag, with no behavior.
 */
using UnityEngine;

public class PreviousSceneRecord : MonoBehaviour {
	public int PreviousSceneNum;
	public bool HasBackButton;
}
