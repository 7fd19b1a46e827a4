/*
 * Spike or blade hazard that extends when a character enters and retracts later. Each entry
 * restarts TriggerSpine, which plays the forward clip and shortly after swaps the active collider
 * from collider_0 to collider_1. It then holds for TriggerTime seconds, plays the _Back clip and
 * swaps the colliders back. The BaoJian type does this in turn for several animators and collider
 * pairs.
 */
using System.Collections;
using UnityEngine;

public class MapSpineTrigger : MonoBehaviour
{
    public enum SpineType
    {
        Spine_BaoJian,
        Spine_FuTou,
        Spine_JianCi,
    }
    public SpineType spinetype;
    public tk2dSpriteAnimator animator;
    public GameObject collider_0;
    public GameObject collider_1;
    /// <summary>
    /// Hold time in seconds before retracting; an entry during the hold restarts the coroutine, and
    /// so restarts this wait.
    /// </summary>
    float TriggerTime = 5f;
    bool istrigger = false;
    //新增横建次功能
    public int baoJianSpineNum = 1;//设置横建次的个数
    public tk2dSpriteAnimator[] baoJianAnimator;
    public GameObject[] baoJianCollider_0;
    public GameObject[] baoJianCollider_1;
    bool[] isTrigger;//每个横建次对应一个，记录状态

    void Start()
    {
        // The array is sized from baoJianAnimator, while the loops run to baoJianSpineNum, so each
        // BaoJian array must hold at least that many entries.
        isTrigger = new bool[baoJianAnimator.Length];
        if (spinetype != SpineType.Spine_BaoJian)
        {
            collider_0.SetActive(true);
        }
        else 
        {
            for (int i = 0; i < baoJianSpineNum; i++)
            {
                baoJianCollider_0[i].SetActive(true);
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("character"))
        {
            StopCoroutine("TriggerSpine");
            StartCoroutine("TriggerSpine");
        }
    }

    IEnumerator TriggerSpine()
    {
        if (spinetype != SpineType.Spine_BaoJian)
        {
            // The flag keeps the forward clip from replaying when the character re-enters while
            // the spike is already out.
            if (!istrigger)
            {
                animator.Play(spinetype.ToString());
                istrigger = true;
            }
            yield return new WaitForSeconds(0.3f);
            collider_0.SetActive(false);
            collider_1.SetActive(true);
            yield return new WaitForSeconds(TriggerTime);
            animator.Play(spinetype.ToString() + "_Back");
            istrigger = false;
            yield return new WaitForSeconds(0.1f);
            collider_0.SetActive(true);
            collider_1.SetActive(false);
        }
        else
        {
            // Spines are staggered by 0.1 s each, so with three spines the last one swaps
            // colliders 0.3 s after entry.
            for (int i = 0; i < baoJianSpineNum; i++)
            {
                if (!isTrigger[i])
                {
                    baoJianAnimator[i].Play(spinetype.ToString());
                    isTrigger[i] = true;
                }
                yield return new WaitForSeconds(0.1f);
                baoJianCollider_0[i].SetActive(false);
                baoJianCollider_1[i].SetActive(true);
            }

            yield return new WaitForSeconds(TriggerTime);

            for (int i = 0; i < baoJianSpineNum; i++)
            {
                baoJianAnimator[i].Play(spinetype.ToString() + "_Back");
                isTrigger[i] = false;
                yield return new WaitForSeconds(0.1f);
                baoJianCollider_0[i].SetActive(true);
                baoJianCollider_1[i].SetActive(false);
            }
        }
    }
}
