/*
 * Throws a spinning launcher that, after 100 frames, spawns one falling Totem above each chosen
 * character and then destroys itself. Start reads the caster's level to set the totem delay, and
 * SetAimedState runs each state's enter method once. In GameModeType.None only the main player can
 * be chosen, while other modes take every listed character. The caster is removed from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Totems : SkillManager {

    const int STATE_1 = 1;
    const int STATE_2 = 2;

    int STATE;
    bool moveEnable;
	bool rotateEnable;
    Vector3 angularSpeed;
    int count;
	GameObject cudgel;
	float time;
	int level;
	
	/// <summary>
	/// Reads and writes the inherited conjure field, which Start needs to be set before it runs.
	/// </summary>
	public Transform Conjure
	{
		get{ return conjure; }
		set{conjure = value;}
	}

	void Start()
	{
		level = conjure.GetComponent<CharacterAttribute>().roleLevel;
		
		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill (SkillName.Dart);
		
		// Sets the delay handed to each Totem; for example, level 10 gives 3 + 0.33 = 3.33
		// seconds.
		time = 3 + 0.033f * level;
		
		moveEnable = false;
		rotateEnable = false;
        angularSpeed = new Vector3(0, 0, 0);
        count = 0;
		
		SetAimedState(STATE_1);
	}

    void Update()
    {
        if (rotateEnable)
        {
            // Frame counter; the switch to STATE_2 happens on the 100th frame of spinning.
            count++;
            if (count == 100)
            {
                SetAimedState(STATE_2);
            }

            transform.eulerAngles += angularSpeed;
        }
    }

    void SetAimedState(int newState)
    {
        if (STATE == newState)
        {
            return;
        }

        STATE = newState;

        switch (newState)
        {
            case STATE_1:
                EnterStateOne();
                break;
            case STATE_2:
                EnterStateeTwo();
                break;
            default:
                break;
        }
    }

    void EnterStateOne()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "time", 1, "easetype", iTween.EaseType.easeInQuad));

        moveEnable = true;
        rotateEnable = true;

        rigidbody.velocity = new Vector3(8, 5, 0);
        angularSpeed = new Vector3(0, 0, 20);
    }

    void EnterStateeTwo()
    {
		List<Transform> otherCharacter = new List<Transform>();
		for (int i =0;i< CharacterMessage.intance.character.Count;i++)
        {
			if(GlobalData.gameModeType == GameModeType.None)
			{
				if(CharacterMessage.intance.character[i] == CharacterAttributeOfMainPlayer.instance.mainPlayer)
				{

					otherCharacter.Add(CharacterMessage.intance.character[i]);
					print (CharacterMessage.intance.character[i].name);
				}
            }
			else
			{
				otherCharacter.Add(CharacterMessage.intance.character[i]);
			}
          
        }

		
    
		if (otherCharacter.Contains(conjure))
		{
			otherCharacter.Remove(conjure);
		}
	
		
		for (int i =0;i<otherCharacter.Count;i++)
		{

		Debug.Log("otherCharacter:" + otherCharacter[i].name);
			// Spawns each totem 10 units above its target from the prefabs pool. It then passes
			// the caster, the target as attribute_4 and the delay as attribute_1, which Totem
			// hands on to TriggerDeath.
			Transform target = MonoSingleton<AssembleModel>.Instance.Spawner("Totem", otherCharacter[i].position +new Vector3(0,10,0), Quaternion.identity, string.Empty, "prefabs");	
			SkillManager skillManager = target.GetComponent<SkillManager>();
			skillManager.conjure = conjure;
			skillManager.attribute_4 = otherCharacter[i];
			skillManager.attribute_1 = time;
		}
		Destroy(gameObject);

    }
}
