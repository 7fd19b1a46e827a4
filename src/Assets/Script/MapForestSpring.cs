/*
 * Spring pad that launches a character landing on it. OnTriggerEnter starts the bounce and calls
 * HighJump only when the character is falling. TriggerSpring first resets the pad and the spring
 * to their rest pose, then chains four short moves and scale changes.
 */
using System.Collections;
using UnityEngine;

public class MapForestSpring : MonoBehaviour
{
    public GameObject spring;
    Vector3 initPos;

	void Awake ()
    {
        transform.tag = "Untagged";
        initPos = transform.localPosition;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            // A downward speed above 0.1 is required, so walking or rising through the pad does
            // not fire it.
            if (collider.GetComponent<Character>().characterController.velocity.y  < -0.1f)
            {
                StopCoroutine("TriggerSpring");
                StartCoroutine("TriggerSpring");
                collider.GetComponent<Character>().HighJump();
            }
        }
    }

    IEnumerator TriggerSpring()
    {
        // Stopping running tweens and restoring initPos and unit scale lets a retrigger mid-bounce
        // start from rest instead of adding to a half-finished offset.
        iTween.Stop(gameObject);
        iTween.Stop(spring);
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Spring"], transform.position, 1f, false, 0);
        transform.localPosition = initPos;
        spring.transform.localScale = Vector3.one;
        if (animation.isPlaying)
        {
            animation.Stop();
        }
        animation.Play();
        Hashtable args = new Hashtable();
        args.Add("time", 0.15f);
        // The four steps move and stretch by -0.4, +0.7, -0.5 and +0.2, which sum to zero, so the
        // pad ends back at its rest height and scale.
        args.Add("amount", Vector3.down * 0.4f);
        args.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args);
        iTween.ScaleAdd(spring, Vector3.down * 0.4f, 0.15f);
        yield return new WaitForSeconds(0.1f);
        Hashtable args2 = new Hashtable();
        args2.Add("time", 0.2f);
        args2.Add("amount", Vector3.up * 0.7f);
        args2.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args2);
        iTween.ScaleAdd(spring, Vector3.up * 0.7f, 0.2f);
        yield return new WaitForSeconds(0.15f);
        Hashtable args3 = new Hashtable();
        args3.Add("time", 0.1f);
        args3.Add("amount", Vector3.down * 0.5f);
        args3.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args3);
        iTween.ScaleAdd(spring, Vector3.down * 0.5f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        Hashtable args4 = new Hashtable();
        args4.Add("time", 0.1f);
        args4.Add("amount", Vector3.up * 0.2f);
        args4.Add("space", Space.World);
        iTween.MoveAdd(gameObject, args4);
        iTween.ScaleAdd(spring, Vector3.up * 0.2f, 0.1f);
    }
}
