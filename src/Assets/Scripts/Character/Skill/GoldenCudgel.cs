/*
 * A thrown cudgel that spins in flight and then splits into one falling cudgel above each other
 * character. Start reads a duration from the skill table row for the caster's skillLevels[5] and
 * enters state 1. State 1 applies a scale-up, a launch velocity and 20 degrees of z rotation per
 * frame. After 100 rotating frames, state 2 spawns a pooled "GoldenCudgel" 10 units above every
 * character except the caster. Each spawn receives the caster, the character to follow in
 * attribute_4 and the duration in attribute_1, and then this object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
//金箍棒
public class GoldenCudgel : SkillManager
{
	const int STATE_1 = 1;
	const int STATE_2 = 2;
	const int STATE_3 = 3;
	const int STATE_4 = 4;
	
	int STATE;
	bool moveEnable;
	bool rotateEnable;
	Vector3 angularSpeed;
	
	int count = 0;
	GameObject cudgel;
	float time = 0F;
	int level;

	public Transform Conjure
	{
		get
		{
			return conjure;
		}
		set
		{
			conjure = value;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[5];
		// The row is level - 1, so skill level 1 reads row 0; its first attribute is parsed as an
		// int.
		time = int.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.GoldenCudgels].skilldata[level - 1].skillAttribute[0]);;

		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.Dart);

		moveEnable = false;
		rotateEnable = false;
		angularSpeed = new Vector3(0,0,0);
		count = 0;

		#region 金箍棒状态机处理
		SetAimedState(STATE_1);
		#endregion	
	}

	// Update is called once per frame
	void Update () 
	{
		if (moveEnable)
		{
			if (transform.localScale.x < 1f)
			{
			}
		}

		if (rotateEnable)
		{
			count ++;
			
			// At 20 degrees per frame, 100 frames is 2000 degrees, about five and a half turns
			// before the split.
			if (count == 100)
			{
				SetAimedState(STATE_2);
			}
			
			transform.eulerAngles += angularSpeed;
		}
	}

	#region 金箍棒状态机处理
	void SetAimedState(int newState)
	{		
		if (STATE == newState)
		{
			return;
		}
		
		STATE = newState;
		
		switch(newState)
		{
		case STATE_1:
			EnterStateOne();
			break;
		case STATE_2:
			EnterStateeTwo();
			break;
		case STATE_3:
			EnterStateThree();
			break;
		case STATE_4:
			EnterStateFour();
			break;
		}
	}
	
	#region 金箍棒状态切入
	void EnterStateOne()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",1,"y",1,"time",1,"easetype",iTween.EaseType.easeInQuad));
		moveEnable = true;
		rotateEnable = true;
		rigidbody.velocity = new Vector3(8,5,0);
		angularSpeed = new Vector3(0,0,20);
	}
	
	void EnterStateeTwo()
	{
		List<Transform> chars = new List<Transform>();
		
		for(int i = 0;i < CharacterMessage.intance.character.Count;i++)
		{
			chars.Add(CharacterMessage.intance.character[i]);
		}
		// Copying into a new list lets the caster be removed without changing CharacterMessage's
		// own list.
		chars.Remove(conjure);
		
		for(int i = 0;i < chars.Count;i++)
		{
			Transform tempTransform = AssembleModel.Instance.Spawner("GoldenCudgel",chars[i].position + new Vector3(0,10,0),Quaternion.identity,string.Empty, "prefabs");
			SkillManager s = tempTransform.GetComponent<SkillManager>();
			s.conjure = conjure;
			s.attribute_4 = chars[i];
			s.attribute_1 = time;
		}
		
		Destroy(gameObject);
	}
	
	void EnterStateThree()
	{
	}
	void EnterStateFour()
	{
	}
	#endregion
	#endregion	
}
