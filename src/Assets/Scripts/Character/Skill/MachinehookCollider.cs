/*
 * The hook's collider: it registers in the skill library and reports one GoBack hit, carrying the
 * caster's x and y, on another character; CauseDamage makes the Machinehook retract.
 */
using UnityEngine;
//机械钩碰撞
public class MachinehookCollider  : SkillManager
{
	public Machinehook hook;
	bool istrigger;
	int OnlyID;
	void Start ()
	{
		istrigger = true;

		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add(OnlyID,CacheGameObject);
	}

	void OnTriggerEnter(Collider collision)
	{
		if(collision.CompareTag("character") && conjure != null && collision.transform!= conjure && istrigger)
		{
			istrigger = false;
			collision.GetComponent<Character>().Heart_NetWorkDone(HeartStyle.GoBack,conjure.position.x,conjure.position.y,OnlyID,0);
		}
	}

	public override void CauseDamage()
	{
		hook.GoBack();
	}
}
