/*
 * Shows a growing shield sprite on the caster and gives the caster a SHIELD buff for the level's
 * duration. Start parents the effect to the caster and reads the shield amount, intensity and
 * duration from the level data. It then starts the SkillTime timer and the buff. Update scales the
 * sprite up, and the object is destroyed when the timer ends or when the caster raises
 * DestoryEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Doublemagic : SkillManager {

    private int level;
    private string shieldNum;
    private string skillIntensity;
    private float skillTime;
    private bool isOver;
    private bool isShow;
    private float skillSize;
    private Vector3 skillSizeVec;
    private void Start()
    {
        CacheTransform.parent = conjure;
        CacheTransform.position = conjure.position + new Vector3(0, 0.2f, 0f);
        level = conjure.GetComponent<CharacterAttribute>().skillLevels[4];
        skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Doublemagic].skilldata[level - 1].skillAttribute;
        shieldNum = skillParam[0];
        skillIntensity = skillParam[1];
        skillTime = float.Parse(skillParam[2]);
        isOver = false;
        isShow = false;
        skillSize = 0f;
        skillSizeVec = new Vector3(0f, 0f, 1f);
        // Scale starts at zero on x and y, so the sprite stays invisible until Update grows it.
        Cachetk2dSprite.scale = skillSizeVec;
        StartCoroutine(SkillTime());
        Cachetk2dSpriteAnimator.Play();
        CacheCharacter.mBuffMgr.AddBuff(CacheCharacter,BuffID.SHIELD,skillTime,shieldNum,ShiledSubEvent);
        CacheCharacter.DestoryEvent += DestoryEvent;
    }

    private void Update()
    {
        if (!isOver)
        {
            if (!isShow)
            {
                // Each frame closes a fraction 5·deltaTime of the gap to 1.3. At 60 fps that is
                // about 8%, so the first frame gives roughly 0.11. Growth stops only once
                // skillSize reaches 1.3.
                skillSize = Mathf.Lerp(skillSize, 1.3f, 5f * Time.deltaTime);
                if (skillSize >= 1.3f)
                {
                    isShow = true;
                }
                skillSizeVec.x = skillSize;
                skillSizeVec.y = skillSize;
                Cachetk2dSprite.scale = skillSizeVec;
            }
        }
    }
    /// <summary>
    /// Passed to AddBuff as a callback. It spawns the DoublemagicRole effect just above and to the
    /// left of the caster whenever the buff manager invokes it.
    /// </summary>
    private void ShiledSubEvent()
    {
        AssembleModel.Instance.Spawner("DoublemagicRole", conjure.position + new Vector3(-0.2f, 0.3f, 0f), Quaternion.identity);
    }

    private void DestoryEvent()
    {
        isOver = true;
        Destroy(CacheGameObject);
    }

    void OnDestroy()
    {
        CacheCharacter.DestoryEvent -= DestoryEvent;
    }
    IEnumerator SkillTime()
    {
        yield return new WaitForSeconds(skillTime);
        DestoryEvent();
    }

}
