/*
 * Trap that snaps when a character enters. It plays one of two animations, chosen by the sprite
 * name cached in Awake, and turns off its collider for two seconds so it cannot fire again
 * meanwhile. It plays a sound at its position, then restores the first sprite and re-arms.
 */
using System.Collections;
using UnityEngine;

public class MapForestClip : MonoBehaviour
{
    tk2dSpriteAnimator clipAni;
    tk2dSprite clipSprite;
    string spriteName;

	void Awake () 
    {
        clipAni = GetComponent<tk2dSpriteAnimator>();
        clipSprite = GetComponent<tk2dSprite>();
        spriteName = clipSprite.CurrentSprite.name;
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            StartCoroutine("ResetClip");
        }
    }

    IEnumerator ResetClip()
    {
        if (spriteName == "Clip1")
        {
            clipAni.Play("Clip1");
        }
        else
        {
            clipAni.Play("Clip");
        }
        collider.enabled = false;
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["捕鼠器"], transform.position, 1, false, 0);
        yield return new WaitForSeconds(2f);
        clipSprite.SetSprite(spriteName);
        collider.enabled = true;
    }
}
