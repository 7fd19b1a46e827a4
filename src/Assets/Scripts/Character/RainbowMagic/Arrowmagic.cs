/*
 * A casting effect that attaches to its caster and plays its animation once. When the animation
 * completes, it spawns an ArrowmagicRoll a level-dependent distance in front of the caster,
 * initialises and fires it, then destroys itself. conjure must be set before Start runs, because
 * the skill level, data row and position all come from it.
 */
using UnityEngine;

public class Arrowmagic : SkillManager
{
    //箭魔法技能释放位置(前方距离,中间位置)
    int level;
    float frontPos;

    void Start()
    {
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[5];
        // Skill levels start at 1, so level 1 reads data row 0.
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Arrowmagic].skilldata[level-1].skillAttribute;
        frontPos = float.Parse(skillParam[0]);

        CacheTransform.parent = conjure;
        // The transform is parented first, so after the 0.1 x offset the effect follows the
        // caster.
        CacheTransform.position = conjure.position + new Vector3(0.1f, 0, 0);

        ShowSkill();
    }

    private void ShowSkill()
    {
        // The handler is attached before Play, so the end of this first playback triggers the
        // spawn.
        Cachetk2dSpriteAnimator.AnimationCompleted = delegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip animationClip)
        {
            Transform spawnRoll = MonoSingleton<AssembleModel>.Instance.Spawner("ArrowmagicRoll", new Vector3(conjure.position.x + frontPos, 0, 0), Quaternion.identity, string.Empty, "prefabs");
            SkillManager scriptRoll = spawnRoll.GetComponent<SkillManager>();
            scriptRoll.Init(conjure, null, skillParam, null);
            scriptRoll.Fire();

            //删除当前特效
            Cachetk2dSpriteAnimator.AnimationCompleted = null;
            Object.Destroy(CacheGameObject);
        };
        Cachetk2dSpriteAnimator.Play();
    }
}
