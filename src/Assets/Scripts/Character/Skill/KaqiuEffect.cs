/*
 * On every enable, plays its sprite animation and returns itself to the "prefabs" pool half a
 * second later.
 */
using UnityEngine;
//卡丘特效
public class KaqiuEffect : MonoBehaviour
{
    public tk2dSpriteAnimator animator;

    void OnEnable()
    {
        StartCoroutine(OnPlay());
    }

    System.Collections.IEnumerator OnPlay() {
        animator.Play();
        yield return new WaitForSeconds(0.5f);
        AssembleModel.Instance.Despawn(transform, "prefabs");
    }
}
