/*
 * Declares an empty MonoBehaviour whose only member is an empty no-argument constructor.
 */
using UnityEngine;

public class StartSprint : MonoBehaviour {


    public StartSprint()
    {

    }
}
