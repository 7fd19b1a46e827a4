/*
 * Plays a one-shot animation with the icon hidden, shows the icon when the clip completes, and
 * returns the object to the AssembleModel pool after the given time.
 */
using UnityEngine;
using System.Collections;

public class SilentmagicEffect : MonoBehaviour {

    public tk2dSpriteAnimator anim;
    public tk2dSprite icon;
    
    public void Play(float time)
    {
        icon.gameObject.SetActive(false);
        anim.AnimationCompleted = (animator, animationClip) =>
            {
                icon.gameObject.SetActive(true);
                // Clearing the callback keeps a later replay on the same animator from running
                // this handler again.
                anim.AnimationCompleted = null;
            };
        anim.Play();

        StartCoroutine(PlayEffect(time));
    }
    IEnumerator PlayEffect(float time)
    {
        yield return new WaitForSeconds(time);
        AssembleModel.Instance.Despawn(transform);
    }

}
