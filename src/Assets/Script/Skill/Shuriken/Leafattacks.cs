using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
public class Leafattacks : SkillManager
{

    #region Variable

    private int level;
    private bool finishFlag;
    private float buffIntensity;
    private float buffTime;
    private float skillDistance;
    private Vector3 LocalPosition = new Vector3(0f, 0.0f, -0.1f);

    #endregion

    #region MonoBehaviour
    // Use this for initialization
    void Start()
    {
        CacheTransform.parent = conjure;
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[4];
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Leafattack].skilldata[level - 1].skillAttribute;
        finishFlag = false;
        StartCoroutine("SpawnSkill");
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
        conjure.GetComponent<Character>().DestoryEvent += DestroyEvent;
#endif

    }
    void Update()
    {
        if (!finishFlag)
        {
            CacheTransform.localPosition = CacheCharacterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
        }
    }
    #endregion

    #region Method
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
    private void DestroyEvent()
    {
        Destroy(CacheGameObject);
    }

    void OnDisable()
    {
        if (Cachetk2dSpriteAnimator != null)
        {
            if (Cachetk2dSpriteAnimator.AnimationCompleted != null)
            {
                Cachetk2dSpriteAnimator.AnimationCompleted = null;
            }
        }
        if (conjure != null)
        {
            conjure.GetComponent<Character>().DestoryEvent -= DestroyEvent;
        }
    }
#endif


    private void PlayEffect()
    {
        Cachetk2dSpriteAnimator.AnimationCompleted = AnimationComplete;
        Cachetk2dSpriteAnimator.Play();
    }

    private void AnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        Destroy(CacheGameObject);
    }

    IEnumerator SpawnSkill()
    {

        PlayEffect();

#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS
        CacheCharacter.AnimOfReleseSkill(SkillName.Leafattack);
        yield return new WaitForSeconds(0.2f);

        for (int i = 1; i <= 2; i++)
        {
            Transform skill = MonoSingleton<AssembleModel>.Instance.Spawner("Leafattack", conjure.position + new Vector3(0f, 0.4f, 0), Quaternion.identity, string.Empty, "prefabs");
            SkillManager SM = skill.GetComponent<SkillManager>();
            SM.Init(conjure, null, skillParam, "" + i);
            SM.Fire();
        }
#endif
        yield break;
    }

    #endregion
}
