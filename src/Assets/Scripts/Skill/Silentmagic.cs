/*
 * Drives a spinning projectile that flies right from the caster and starts homing on a target
 * chosen by rank after 0.2 s. Once it passes that target, or finds none, it turns right again,
 * tilts and is removed. Update moves it while isOver is false and picks the target again each
 * frame while isTrack is true. Over and OnLast end the flight. Any other character it touches
 * receives a Silentmagic hit at the caster's skill level.
 */
using UnityEngine;
using System.Collections;

public class Silentmagic : SkillManager
{
    int level;
    bool isTrack;
    bool isOver;
    Vector3 moveDirection;
    Transform target;

    public Transform silent;

    private void Start()
    {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[(int)SkillIndex.Silentmagic];
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Silentmagic].skilldata[level - 1].skillAttribute;
        // Starts slightly ahead of and above the caster, 0.4 right and 0.1 up.
        CacheTransform.position = conjure.position + new Vector3(0.4f, 0.1f, 0);

        isOver = false;
        CacheCharacter.AnimOfReleseSkill(SkillName.Silentmagic);
        moveDirection = Vector3.right;

        // The delay lets the projectile leave the caster before homing begins.
        Invoke("StartTrack", 0.2f);
    }
    void StartTrack()
    {
        isTrack = true;
        target = null;
    }

    void Update()
    {
        if (!isOver)
        {
            // The spin is 30 degrees per frame, so its speed follows the frame rate, while
            // Translate scales by deltaTime for 12 units per second along moveDirection.
            silent.Rotate(Vector3.forward * 30);
            CacheTransform.Translate(moveDirection * 12 * Time.deltaTime);
        } 
        if (isTrack)
        {
            target = GetTarget(conjure);
            if (target != null)
            {
                moveDirection = Vector3.Normalize(target.position - CacheTransform.position);
                // Reaching or passing the target horizontally stops homing and starts Over once,
                // since isTrack is cleared before the next frame.
                if (CacheTransform.position.x >= target.position.x && isTrack == true)
                {
                    isTrack = false;
                    StartCoroutine("Over");
                }
            }
        }
    }
    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("character")
            && conjure != null && collision.transform != conjure)
        {
            collision.gameObject.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.Silentmagic, level, 0, 0, collision.GetComponent<CharacterAttribute>().dbid);
        }
    }

    public Transform GetTarget(Transform value)
    {
        // The target is whatever CharacterMessage reports at rank Sort.rank; null or the caster
        // itself starts Over and stops tracking.
        Transform targets = CharacterMessage.intance.GetRankTarget((int)Sort.rank);

        if (targets == null || targets == conjure)
        {
            StartCoroutine("Over");
            isTrack = false;
            return null;
        }

        return targets;
    }

    IEnumerator Over()
    {
        // Restores rightward flight and tilts to 30 degrees over 1 s; after 3 s OnLast ends the
        // projectile.
        moveDirection = Vector3.right;
        iTween.RotateTo(CacheGameObject, iTween.Hash("z", 30, "time", 1, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(3);
        OnLast();
    }

    void OnLast()
    {
        isOver = true;
        CacheCollider.enabled = false;
        // isOver freezes Update's movement, and the disabled collider stops further hits during
        // the final second before destruction.
        Destroy(CacheGameObject, 1);
    }
}
