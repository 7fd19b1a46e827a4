/*
 * Fires a volley of arrows. Fire starts a coroutine that, every 0.3 seconds, moves the roll sprite
 * to the next of five anchor heights and plays one of two roll clips at random. On frame 5 of that
 * clip, an Arrow is spawned at the sprite's position and fired with a flight distance. After
 * arrowCount rounds the frame handler is cleared and the object goes back to the pool. Init must
 * come before Fire.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowmagicRoll : SkillManager
{
    public Transform[] arrowPositons;
    public tk2dSpriteAnimator arrowRoll;

    private int arrowCount;        //箭产生数量
    private int count;
    private float distance;     //命中怪物后飞行距离

    public override void Init(Transform owner, Transform target ,List<string> skillParam,string extraParam)
    {
        base.Init(owner, target, skillParam, extraParam);
        // If skillParam is empty, arrowCount and distance keep the values they already had.
        if (skillParam.Count > 0)
        {
            arrowCount = int.Parse(skillParam[4]);
            // The flight distance is parameter 0 plus parameter 2; for example, "3" and "5" give
            // 8.
            distance = float.Parse(skillParam[0]) + float.Parse(skillParam[2]);
        }
        Debug.Log("Arrowmagic : " + arrowCount);
        count = 0;
    }

    public override void Fire()
    {
        base.Fire();
        StartCoroutine(SpawnArrow(arrowCount));
    }

    IEnumerator SpawnArrow(int num)
    {
        while (num > 0)
        {
            Transform arrowRollTransform = arrowRoll.transform;
            Vector3 temp = arrowPositons[count].localPosition;
            Util_zh.SetLocalY(arrowRollTransform, temp.y);

            PlayRollAnimation();

            num--;
            // count cycles 0, 1, 2, 3, 4, then back to 0, so arrowPositons needs at least five
            // entries.
            count = (++count) % 5;
            yield return new WaitForSeconds(0.3f);
        }
        // Clearing the handler means the last round's handler no longer fires once the volley
        // ends.
        arrowRoll.AnimationEventTriggered = null;
        MonoSingleton<AssembleModel>.Instance.Despawn(CacheTransform, "prefabs");
    }

    private void PlayRollAnimation()
    {
        // Each round replaces the handler instead of adding one, so each frame-5 event spawns one
        // arrow.
        arrowRoll.AnimationEventTriggered = delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip animationClip, int currentFrame) {
            if (currentFrame == 5)
            {
                //生成选泽箭
                Transform spawnArrow = MonoSingleton<AssembleModel>.Instance.Spawner("Arrow",new Vector3(arrowRoll.transform.position.x, arrowRoll.transform.position.y, conjure.position.z), Quaternion.identity, string.Empty, "prefabs");
                SkillManager scriptArrow = spawnArrow.GetComponent<SkillManager>();
                // The distance travels as a string through extraParam, and Arrow.Init parses it
                // back with float.Parse.
                scriptArrow.Init(conjure, null, null, "" + distance);
                //播放选泽箭飞行动画
                scriptArrow.Fire();
            }
        };
        // Random.Range with int arguments excludes the upper bound, so this picks arrowroll1 or
        // arrowroll2.
        arrowRoll.Play("arrowroll" + UnityEngine.Random.Range(1, 3));
    }
}
