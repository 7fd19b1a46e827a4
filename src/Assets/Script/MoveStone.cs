/*
 * Stone that slides sideways while a character stands in its trigger and slides back a second
 * after the character leaves. Start fixes InitPos and EndPos from the start position and
 * MoveDistance. Entering cancels any pending return and runs MoveIn; leaving starts a one-second
 * countdown that then runs MoveBack.
 */
using System.Collections;
using UnityEngine;

public class MoveStone : MonoBehaviour
{
    public int MoveType;
    Vector3 InitPos;
    Vector3 EndPos;
    public float MoveDistance = 2f;
    public float speed = 5f;

	void Start ()
    {
        InitPos = transform.position;
        if (MoveType == 0)
        {
            EndPos = InitPos + Vector3.right * MoveDistance;
        }
        else
        { 
            EndPos = InitPos + Vector3.up * MoveDistance;
        }
        gameObject.tag = "Untagged";
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StopCoroutine("CharacterLeaveCountTime");
            StopCoroutine("MoveIn");
            StopCoroutine("MoveBack");
            StartCoroutine("MoveIn");
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StopCoroutine("CharacterLeaveCountTime");
            StartCoroutine("CharacterLeaveCountTime", collider.transform);
        }
    }

    IEnumerator MoveIn()
    {
        if (MoveType == 0)
        {
            // Each frame moves speed * 0.01, which is 0.05 units at the default speed of 5, so the
            // default 2 units take 40 frames; the last step can pass EndPos slightly.
            while (transform.position.x < EndPos.x)
            {
                yield return 1;
                transform.Translate(Vector3.right * speed * 0.01f);
            }
        }
        else
        {
            yield return 1; 
        }
    }
    IEnumerator MoveBack()
    {
        if (MoveType == 0)
        {
            while (transform.position.x > InitPos.x)
            {
                yield return 1;
                // Returning uses 0.015 per unit of speed, so the way back takes about two thirds
                // as many frames.
                transform.Translate(Vector3.left * speed * 0.015f);
            }
        }
        else
        {
            yield return 1;
        }
    }

    IEnumerator CharacterLeaveCountTime(Transform role)
    {
        yield return new WaitForSeconds(1);
        StopCoroutine("MoveIn");
        StopCoroutine("MoveBack");
        StartCoroutine("MoveBack");
    }

}
