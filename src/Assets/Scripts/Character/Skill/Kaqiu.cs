/*
 * A homing projectile that starts beside the caster, plays a ring animation and then a burst, and
 * only then detaches and flies. Start reads distance, buff time and buff value from the skill
 * table and gives the caster a SUBNEGATIVE buff. Once moving, Update steers toward
 * CharacterMessage's rank target at 12 units per second. Tracking stops when the projectile passes
 * that target's x or travels distance past its start x. Over then turns it straight right, rotates
 * it and calls OnLast after three seconds. Any character other than the caster that it touches
 * gets a Kaqiu death event, and OnLast plays a blast, disables the collider and destroys the
 * object after one second.
 */
using UnityEngine;
using System.Collections;
//卡丘
public class Kaqiu : SkillManager
{
    public tk2dSpriteAnimator effectStartAnim;  // 开始时 旋转环 动画
    public tk2dSpriteAnimator effectStartBombAnim;// 开始时 爆炸效果 动画

    public tk2dSpriteAnimator effectTrailAnim; // 拖尾动画

    int level;
    Vector3 moveDirection = Vector3.zero;

	Transform target;
    float initialX;
	bool isover = false;
	bool isTrack = false;
	bool isTrackFlag = false;
    bool isMove = false;     // 是否开始移动
    float distance;
    float buffTime;
    string buffValue;

	void Start ()
	{
        // Both sounds are parented to the projectile so they move with it.
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["DuronBoring"], transform.position).transform.parent = this.transform;
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["DuronBoring_Attack"], transform.position).transform.parent = this.transform;
		level = conjure.GetComponent<CharacterAttribute>().skillLevels[5];
		// The clamp makes a level of zero still read the first table row, index 0.
		if (level <= 0)
		{
			level = 1;
		}
		skillParam = Singleton<LoadingResources>.Instance.skillData[SkillName.Kaqiu].skilldata[level-1].skillAttribute;

        distance = float.Parse(skillParam[0]);
		buffTime = float.Parse(skillParam[1]);
		buffValue = skillParam[2];

		CacheCharacter.AnimOfReleseSkill(SkillName.Kaqiu);

        transform.position = conjure.position + new Vector3(0.4f, 0.1f, 0);
		transform.parent = conjure;
		// initialX is taken after placement beside the caster; with distance 20 and a start x of
		// 5, the range check fires at x ≥ 25.
		initialX = transform.position.x;
		isover = false;
		isTrack = false;
		isTrackFlag = false;
        isMove = false;
        moveDirection = Vector3.right;

		CacheCharacter.mBuffMgr.AddBuff(CacheCharacter,BuffID.SUBNEGATIVE,buffTime,buffValue);

        PlayAnimation();
	}

    void PlayAnimation()
    {
        // Effects are switched by local z: 0 while playing, -15 once finished.
        Util_zh.SetLocalZ(effectStartAnim.transform, 0f);
        effectStartAnim.Play();


        // Each handler clears itself, so the burst starts only after the ring ends and neither
        // handler runs twice.
        effectStartAnim.AnimationCompleted = delegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip animationClip)
        {
            Util_zh.SetLocalZ(effectStartAnim.transform, -15f);
            Util_zh.SetLocalZ(effectStartBombAnim.transform, -0.1f);
            effectStartBombAnim.Play();

            effectStartAnim.AnimationCompleted = null;

            effectStartBombAnim.AnimationCompleted = delegate(tk2dSpriteAnimator animator1, tk2dSpriteAnimationClip animationClip1)
            {
                Util_zh.SetLocalZ(effectStartBombAnim.transform, -15f);

                // Unparenting here is what lets the projectile leave the caster; until now isMove
                // was false.
                transform.parent = null;
                isMove = true;
                isTrack = true;
                GetTarget(conjure);

                
                Util_zh.SetLocalZ(effectTrailAnim.transform, 0f);
                effectTrailAnim.Play();
                
                effectStartBombAnim.AnimationCompleted = null;
            };
        };
    }

	void Update ()
	{
		if (!isover && isMove)
		{
			transform.Translate(moveDirection*12*Time.deltaTime);
		}

		// isTrackFlag makes the range check start Over only once, although Update keeps running.
		if (!isTrackFlag && transform.position.x >= distance + initialX)
		{
			isTrackFlag = true;
			isTrack = false;
			StartCoroutine("Over");
		}

		if (isTrack)
		{
			// The target is looked up again every frame, so the heading follows whatever
			// GetRankTarget currently returns.
			GetTarget(conjure);
			if (target != null)
			{
				moveDirection = Vector3.Normalize(target.position - transform.position);

				// Reaching the target's x ends tracking without waiting for a collision.
				if (transform.position.x >= target.position.x && isTrack)
				{
					isTrack = false;
					StartCoroutine("Over");
				}
			}
		}
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.tag == "end")
		{
			OnLast();
		}

		if(collision.gameObject.tag == "character")
		{
			Debug.Log("Kaqiu OnTriggerEnter Character");
			if (conjure != null && collision.transform != conjure)
			{
				collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Kaqiu,conjure,SkillName.Kaqiu);
			}
		}
	}

	public void GetTarget(Transform value)
	{
		target = CharacterMessage.intance.GetRankTarget();
		// Tracking also stops if there is no target or if the top target is the caster itself.
		if (target == null || target == conjure)
		{
			isTrack = false;
			StartCoroutine("Over");
		}
		else
		{
			isTrack = true;
		}
	}

	IEnumerator Over()
	{
        // After tracking ends, the projectile flies straight right.
        moveDirection = Vector3.right;
		iTween.RotateTo(CacheGameObject,iTween.Hash("z",30,"time",1,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(3);
		OnLast();
	}

	void OnLast()
	{
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_2"], transform.position);

		isover = true;
		collider.enabled = false;
		Destroy(CacheGameObject,1);
	}
}
