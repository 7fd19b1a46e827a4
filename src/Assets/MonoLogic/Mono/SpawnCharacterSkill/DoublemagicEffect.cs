/*
 * Plays a pooled one-shot effect each time the object is enabled and returns it to the
 * AssembleModel pool one second later.
 */
using UnityEngine;
using System.Collections;

public class DoublemagicEffect : MonoBehaviour {

    public tk2dSpriteAnimator effect;

    void OnEnable()
    {
        StartCoroutine("PlayEffect");
    }

    IEnumerator PlayEffect()
    {
        effect.Play();
        yield return new WaitForSeconds(1f);
        AssembleModel.Instance.Despawn(transform);
    }



}
