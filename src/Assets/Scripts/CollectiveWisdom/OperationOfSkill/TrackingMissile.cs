/*
 * Flies a missile forward along its local right axis at 10 units per second until it covers the
 * range for the caster's level. It steers toward the character GetBehindTarget returns, or tilts
 * upward if there is none. Each missile registers in CharacterMessage.skillLibrary under a new key
 * and passes that key with every DeathEvent. Over is reached by range or by CauseDamage; it plays
 * the blast, disables the collider and destroys the object.
 */
using UnityEngine;
using System.Collections;


public class TrackingMissile : SkillManager {
	
	
	int identity;
	float distance = 0;
	bool isover = false;
	Transform target;
 
	float maxDistance;
	float precision;

	int level;

	
	int OnlyID;

	GameObject source;

	void Start ()
	{
		source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["TrackingMissile"],transform.position);
		source.transform.parent = this.transform;
		
		distance = 0;
		
		isover = false;
		
        transform.position += new Vector3(-0.5f, 0.3f, 0);
		
		level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[(int)SkillName.TrackingMissile];
		
		// The range comes from attribute 0 of the level's data, and the level must be at least 1
		// because the index is level-1.
		maxDistance = float.Parse (Singleton<LoadingResources>.Instance.skillData[SkillName.TrackingMissile].skilldata[level-1].skillAttribute[0]);
		
		conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.TrackingMissile);
		
		target = CharacterMessage.intance.GetBehindTarget(conjure, 1);

		if(target == null)
		{
     			StartCoroutine(FlyToUpper());
		}
		else
		{
			StartCoroutine(Track());
		}

		// The key is one past the current entry count, for example 4 when 3 entries exist.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add(OnlyID,gameObject); 
	}
	
	void Update()
	{

        if (!isover)
        {
            transform.Translate(Vector3.right * 10 * Time.deltaTime);
            // With a maxDistance of 30, the missile flies for 3 seconds before Over.
            distance += 10 * Time.deltaTime;
            if (distance >= maxDistance)
            {
                Over();
            }
        }

        if (transform.eulerAngles.z > 180)
        {
            transform.eulerAngles -= new Vector3(0, 0, 360);
        }
	}
	
	void OnTriggerEnter(Collider collision)
	{
		if (collision.CompareTag("character"))
        {
			if(conjure!= null && collision.transform != conjure)
			{
				collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Boom, conjure, SkillName.TrackingMissile,0,OnlyID);
			}
		}
	}
	

    public override void CauseDamage()
	{
		Over();
	}

	public void Over()
	{
		SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_2"],transform.position) ;
		isover = true;
		
		gameObject.collider.enabled = false;

		Instantiate(Resources.Load("Effect/Missile_Explode") as GameObject,transform.position,Quaternion.identity);
 
		Destroy(gameObject);
	} 
 

 
	 IEnumerator Track ()
    {
        // Steers only while the missile is left of the target; once past it, the heading stays
        // fixed.
        while(transform.position.x < target.position.x)
        { 
            // Bearing to the target in degrees; Atan2 gives -180 to 180, and the next step shifts
            // it into 0 to 360.
            float angle_z = Mathf.Atan2(target.position.y - transform.position.y,target.position.x - transform.position.x) * (180 / Mathf.PI);
            
			if(angle_z < 0)
			{
				angle_z += 360;
			}

			// Clamps the aim to -45..45: a bearing of 300 becomes -45, 90 becomes 45, and 350
			// becomes -10.
			if(angle_z > 180 && angle_z < 315){
				angle_z = -45;
			}
			else if(angle_z > 45 && angle_z < 180)
			{
				angle_z = 45;
			}
			else if(angle_z > 315)
			{
				angle_z -= 360;
			}
			
			Vector3 angle = transform.eulerAngles;
 			// Moves the current angle into the same signed range so the difference is not off by
 			// 360; for example, 350 becomes -10.
 			if(angle.z < - 270){
				angle.z += 360; 
			}
			
		 if(angle.z > 270){
				angle.z -=360;
			}
                // Turns at most 4 degrees per 0.02 s step, then 1 and 0.2 near the aim, and holds
                // within 0.2. An aim of 30 from 20 goes 24, 28, 29, then 0.2 steps.
                if (Mathf.Abs(angle_z - angle.z) > 4)
                {
                    if (angle_z > angle.z)
                    {
                        angle.z += 4;
                    }
                    else
                    {
                        angle.z -= 4;
                    }
                }
                else if (Mathf.Abs(angle_z - angle.z) > 1)
                {
                    if (angle_z > angle.z)
                    {
                        angle.z += 1f ;
                    }
                    else
                    {
                        angle.z -= 1f ;
                    }
                }
				else if (Mathf.Abs(angle_z - angle.z) > 0.2f)
                {
                    if (angle_z > angle.z)
                    {
                        angle.z += 0.2f;
                    }
                    else
                    {
                        angle.z -= 0.2f;
                    }
                }
				

                transform.eulerAngles = angle;
                yield return new WaitForSeconds(0.02f);
        }
        StopAllCoroutines();
    }

	IEnumerator FlyToUpper ()
    {
		// From level flight it takes 15 steps of 2 degrees, about 1.5 seconds, to reach 30.
		while(transform.eulerAngles.z < 30)
    	{
			yield return new WaitForSeconds(0.1f);
			transform.eulerAngles += new Vector3(0,0,2.0f);
		}
		StopAllCoroutines();
 	}
}
