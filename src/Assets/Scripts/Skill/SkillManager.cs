/*
 * Defines the data shapes parsed from comma-separated skill tables and the base component that
 * skill objects derive from. SkillData turns one table row into a per-level list of
 * SkillAttribute. Each SkillAttribute holds an upgrade cost, UI text fields and raw gameplay
 * parameters, while SkillStr holds a skill's display text. SkillManager stores the caster, target
 * and parameter list set by Init, offers Fire and CauseDamage for subclasses to override, and
 * caches components of itself and of the caster on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillData
{
    /// <summary>
    /// Index 0 holds level 1's record, which is why callers read skilldata[level - 1].
    /// </summary>
    public List<SkillAttribute> skilldata;
    public SkillData(string[] strs)
    {
        skilldata = new List<SkillAttribute>();
        // Entries 0 to 2 are skipped and each later entry is one level's record, so an array of 6
        // strings yields 3 levels.
        for (int i = 3; i < strs.Length; i++)
        {
            SkillAttribute skilldatas = new SkillAttribute(strs[i]);
            skilldata.Add(skilldatas);
        }
    }
}

public class SkillAttribute
{
    public string[] attribute_ui;
    public CurrencyType currency_1;
    public int num_1;
    public CurrencyType currency_2;
    public int num_2;
    public List<string> skillAttribute;
    public SkillAttribute(string str)
    {
        skillAttribute = new List<string>();
        // A level record is comma-separated: field 0 is not read, field 1 is the cost, field 2
        // holds the UI values split on ';', and fields 3 onward are the gameplay parameters.
        string[] strs = str.Split(',');
        // The cost is one or two type:amount pairs joined by ';'. For 2:300;1:50, currency_1 is
        // type 2 costing 300 and currency_2 is type 1 costing 50. With only one pair, currency_2
        // and num_2 keep their default values.
        string[] value_1 = strs[1].Split(';');
        currency_1 = (CurrencyType)int.Parse(value_1[0].Split(':')[0]);
        num_1 = int.Parse(value_1[0].Split(':')[1]);
        if (value_1.Length == 2)
        {
            currency_2 = (CurrencyType)(int.Parse(value_1[1].Split(':')[0]));
            num_2 = int.Parse(value_1[1].Split(':')[1]);
        }
        attribute_ui = strs[2].Split(';');
        for (int i = 3; i < strs.Length; i++)
        {
            skillAttribute.Add(strs[i]);
        }
    }
}

public class SkillStr
{
    public SkillName skillID;
    public string name;
    public List<string> AttributeStr;
    public string intro;
    public string[] property;
    public string unlockLevel;

    public SkillStr()
    {

    }
    public SkillStr(string str)
    {
        string[] strs = str.Split(',');
        // Field 1 must match a SkillName member's text exactly or Enum.Parse throws; field 0 is
        // not read.
        skillID = (SkillName)System.Enum.Parse(typeof(SkillName), strs[1]);
        name = strs[2];
        intro = strs[3];
        property = strs[4].Split(';');
        unlockLevel = strs[5];
    }
}

public class SkillManager : MonoBehaviour
{
    public Transform conjure;                   //发动者
    public float attribute_1;                   //技能参数1
    public float attribute_2;                   //技能参数2
    public float attribute_3;                   //技能参数3
    public Transform attribute_4;               //技能参数4

    public List<string> skillParam;             //技能参数

    //cache
    private Transform mTransform;
    private GameObject mGameObject;
    private Rigidbody mRigidbody;
    private Collider mCollider;
    private Character mCharacter;
    private CharacterSpriteAnimationHelperLWF mCharacterSpriteAnimationHelperLWF;
    private tk2dSpriteAnimator mTK2dSpriteAnimator;
    private tk2dSprite mTk2dSprite;

    /// <summary>
    /// The target is stored in attribute_4; a null skillParam leaves any list already held in
    /// place.
    /// </summary>
    public virtual void Init(Transform owner, Transform target, List<string> skillParam = null, string extraParam = null)
    {
        conjure = owner;
        attribute_4 = target;
        if (skillParam != null)
        {
            this.skillParam = skillParam;
        }
    }
    public virtual void Fire()
    { }
    public virtual void CauseDamage()
    { }

    /// <summary>
    /// Each Cache property fetches its component on first use and reuses that reference afterwards.
    /// </summary>
    public Transform CacheTransform
    {
        get
        {
            if (mTransform == null)
            {
                mTransform = this.transform;
            }
            return mTransform;
        }
    }

    public GameObject CacheGameObject
    {
        get
        {
            if (mGameObject == null)
            {
                mGameObject = this.gameObject;
            }
            return mGameObject;
        }
    }

    public Rigidbody CacheRigidbody
    {
        get
        {
            if (mRigidbody == null)
            {
                // rigidbody and collider are Unity's legacy Component shortcut properties and give
                // null when the component is absent.
                mRigidbody = this.rigidbody;
            }
            return mRigidbody;
        }
    }

    public Collider CacheCollider
    {
        get
        {
            if (mCollider == null)
            {
                mCollider = this.collider;
            }
            return mCollider;
        }
    }

    public Character CacheCharacter
    {
        get
        {
            // Resolved from the caster, not from this object. If conjure is unset the call logs an
            // error and returns null, and because nothing is cached a later call tries again.
            if (mCharacter == null)
            {
                if (conjure != null)
                {
                    mCharacter = conjure.GetComponent<Character>();
                }
                else
                {
                    mCharacter = null;
                    Debug.LogError("conjure is null. can not get character compoent");
                }

            }
            return mCharacter;
        }
    }

    public CharacterSpriteAnimationHelperLWF CacheCharacterSpriteAnimationHelperLWF
    {
        get
        {
            if (mCharacterSpriteAnimationHelperLWF == null)
            {
                if (conjure != null)
                {
                    // Same lookup as CacheCharacter; Skateboard reads the held-item position
                    // through it.
                    mCharacterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF>();
                }
                else
                {
                    mCharacterSpriteAnimationHelperLWF = null;
                    Debug.LogError("conjure is null. can not get CharacterSpriteAnimationHelperLWF compoent");
                }

            }
            return mCharacterSpriteAnimationHelperLWF;
        }
    }

    public tk2dSpriteAnimator Cachetk2dSpriteAnimator
    {
        get
        {
            if (mTK2dSpriteAnimator == null)
            {
                mTK2dSpriteAnimator = this.GetComponent<tk2dSpriteAnimator>();
            }
            return mTK2dSpriteAnimator;
        }
    }

    public tk2dSprite Cachetk2dSprite
    {
        get
        {
            if (mTk2dSprite == null)
            {
                mTk2dSprite = this.GetComponent<tk2dSprite>();
            }
            return mTk2dSprite;
        }
    }
}
