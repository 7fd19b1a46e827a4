/*
 * Attaches a cudgel sprite to the caster's held-item position, speeds the caster up, and makes the
 * sprite pulse in length while it knocks away any other character it touches. After the configured
 * time, or when the caster raises its destroy event, Over detaches it, lets it fall and spin,
 * restores the caster's state and speed, and destroys the object one second later. Start caches
 * the character, sprite and animator that Update and Over rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ScalingCudgel : SkillManager
{

    #region Variable

    private bool isover;
    private float times;
    private Character character;
    private float speed;
    private CharacterSpriteAnimationHelperLWF characterSpriteAnimationHelperLWF;
    private Vector3 LocalPosition = new Vector3(-0.2563f, -0.74f, 0.081f);
    private tk2dSlicedSprite sprite;
    private bool scalingEnable;
    private int level;
    private tk2dSpriteAnimator anim;
    #endregion

    #region MonoBehaviour
    // Use this for initialization
    void Start()
    {
        transform.parent = conjure;
        level = conjure.GetComponent<CharacterAttribute>().skillLevels[3];
        anim = transform.FindChild("tx").GetComponent<tk2dSpriteAnimator>();
        // Entry 0 is the speed bonus and entry 1 the duration in seconds; level is 1-based.
        List<string> tmp = Singleton<LoadingResources>.Instance.skillData[SkillName.ScalingCudgel].skilldata[level - 1].skillAttribute;
        times = float.Parse(tmp[1]);
        speed = float.Parse(tmp[0]);
        character = conjure.GetComponent<Character>();
        characterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF>();
        sprite = gameObject.GetComponent<tk2dSlicedSprite>();
        character.AnimOfReleseSkill(SkillName.BrutaImpact);
        character.StartAccelerate(speed);
        isover = false;
        transform.eulerAngles = new Vector3(0, 0, -90);
        StartCoroutine("SkillTime");
        character.DestoryEvent += DestroyEvent;
        scalingEnable = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isover)
        {
            transform.localPosition = characterSpriteAnimationHelperLWF.GetHeldItemLocalPosition() + LocalPosition;
            // Height grows by 15 per frame until it reaches 200, then shrinks by 15 until it
            // reaches 120. Example: rising from 120 it takes six frames to reach 210, which flips
            // it back to shrinking; the first frame always shrinks, since Start clears
            // scalingEnable.
            if (scalingEnable)
            {
                sprite.dimensions += new Vector2(0, 15);
                if (sprite.dimensions.y >= 200)
                {
                    scalingEnable = false;
                }
            }
            else
            {
                sprite.dimensions -= new Vector2(0, 15);
                if (sprite.dimensions.y <= 120)
                {
                    scalingEnable = true;
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            if (conjure != null && collider.transform != conjure)
            {
                collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Blowfly, conjure, SkillName.Glove, 0, 0);
            }
        }
    }
    #endregion

    #region Method

    private void Over()
    {
        isover = true;
        // Shrinks the sprite by 25 wide and 150 tall as it falls, and disables its collider so no
        // further hits register.
        sprite.dimensions -= new Vector2(25f, 150f);
        collider.enabled = false;
        rigidbody.useGravity = true;
        transform.parent = null;
        anim.Stop();
        iTween.RotateAdd(gameObject, iTween.Hash("z", -90, "time", 1f, "easetype", iTween.EaseType.easeOutBack));
        character.SetNormalState();
        // EndAccelerate gets the same speed that StartAccelerate added in Start.
        character.EndAccelerate(speed);
        StartCoroutine("OverGameobj");
    }
    
    private void DestroyEvent()
    {
        Over();
        
        // Stopping SkillTime keeps the timer from calling Over a second time.
        StopCoroutine("SkillTime");
    }

    void OnDestroy()
    {
        character.DestoryEvent -= DestroyEvent;
    }

    #endregion

    #region Corountine

    IEnumerator SkillTime()
    {
        yield return new WaitForSeconds(times);
        Over();
    }

    IEnumerator OverGameobj()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    #endregion
}
