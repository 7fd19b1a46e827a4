/*
 * Enemy that can be stomped. A character falling faster than 0.5 gets a short jump, and Trigger
 * hides the monster; any other touch calls DeathEvent on the character. Hiding and returning run
 * as chained iTween steps. Trigger names RebackScale as its move's oncomplete, and RebackScale
 * names ResetCollider, which re-arms the trigger.
 */
using UnityEngine;
using System.Collections;

public class Monster : MonoBehaviour
{
    Vector3 initPos;
    void Start()
    {
        gameObject.layer = 10;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            if (collider.GetComponent<Character>().characterController.velocity.y < -0.5f)
            {
                collider.GetComponent<Character>().ShortJump();
                Trigger();
            }
            else
            {
                collider.GetComponent<Character>().DeathEvent(DeathStyle.Nail, null, SkillName.Null, transform);
            }
        }
    }
    private void Trigger()
    {
        SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["MonsterBreak"], 0.8f, false);
        AssembleModel.Instance.Spawner("PropBoxParticle", transform.position, Quaternion.identity, string.Empty, "prefabs");
        // The collider stays off from the stomp until ResetCollider, so the hidden monster cannot
        // be stomped or kill again.
        collider.enabled = false;
        Hashtable zoomIn = new Hashtable();
        zoomIn.Add("easeType", iTween.EaseType.easeOutBack);
        zoomIn.Add("time", 0.3f);
        zoomIn.Add("scale", Vector3.zero);
        iTween.ScaleTo(gameObject, zoomIn);

        Hashtable down = new Hashtable();
        down.Add("easeType", iTween.EaseType.easeOutBack);
        down.Add("delay", 0.4f);
        down.Add("time", 0.2f);
        down.Add("y", -0.3f);
        // iTween calls these handlers by name on the target, so renaming RebackScale or
        // ResetCollider breaks the chain without an error.
        down.Add("oncomplete", "RebackScale");
        down.Add("oncompletetarget", gameObject);
        iTween.MoveAdd(gameObject, down);
    }
    private void RebackScale()
    {
        Hashtable zoomIn1 = new Hashtable();
        zoomIn1.Add("easeType", iTween.EaseType.easeOutBack);
        zoomIn1.Add("delay", 3);
        zoomIn1.Add("time", 0.2f);
        zoomIn1.Add("scale", Vector3.one * 0.3f);
        iTween.ScaleTo(gameObject, zoomIn1);

        Hashtable reScale = new Hashtable();
        reScale.Add("easeType", iTween.EaseType.easeOutBack);
        reScale.Add("delay", 3.5f);
        reScale.Add("time", 0.2f);
        reScale.Add("scale", Vector3.one * 1f);
        iTween.ScaleTo(gameObject, reScale);

        Hashtable up1 = new Hashtable();
        up1.Add("easeType", iTween.EaseType.easeOutBack);
        up1.Add("delay", 3);
        up1.Add("time", 0.2f);
        up1.Add("y", 0.075f);
        // The two lifts of 0.075 and 0.225 add up to the 0.3 drop in Trigger and restore the
        // monster's height. Counted from the stomp, it regrows at about 3.6 s and is live again at
        // about 4.3 s.
        iTween.MoveAdd(gameObject, up1);

        Hashtable up = new Hashtable();
        up.Add("easeType", iTween.EaseType.easeOutBack);
        up.Add("delay", 3.5f);
        up.Add("time", 0.2f);
        up.Add("y", 0.225f);
        up.Add("oncomplete", "ResetCollider");
        up.Add("oncompletetarget", gameObject);
        iTween.MoveAdd(gameObject, up);
    }

    void ResetCollider()
    {
        collider.enabled = true;
    }
}
