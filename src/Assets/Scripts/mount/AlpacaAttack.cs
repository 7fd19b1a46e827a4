/*
 * Hit volume for the mount's attack. It counts down mountAttackTime plus 0.1 s from each enable,
 * then deactivates itself. Any other object tagged character that enters it gets DeathEvent with
 * DeathStyle.OutScreen, credited to conjure.
 */
using UnityEngine;

public class AlpacaAttack : MonoBehaviour 
{
    //碰撞结束时间
    private float time;
    //坐骑持有者
    public Transform conjure;
	public float mountAttackTime;

	void OnEnable ()
	{
        // With mountAttackTime 2 the countdown starts at 2.1 s.
        time = mountAttackTime + 0.1f;
	}

	// Use this for initialization
	void Start () 
	{
        time = mountAttackTime + 0.1f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		time -= Time.deltaTime;
		if(time <= 0)
		{
			gameObject.SetActive(false);
		}
	}
	
	void OnTriggerEnter (Collider collision)
    {
        if(collision.gameObject.CompareTag("character")
		&& collision.transform != conjure.transform)
        {
            // The check above excludes the rider itself, so only other characters are hit.
            collision.GetComponent<Character>().DeathEvent(DeathStyle.OutScreen, conjure, SkillName.Mount, 1.5f);
        }
	}

}
