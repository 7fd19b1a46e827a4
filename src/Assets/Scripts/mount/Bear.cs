using UnityEngine;

/// <summary>
/// Catch volume. Any other character it touches dies with DeathStyle.Catch.
/// </summary>
public class Bear : MonoBehaviour 
{
	//碰撞周期
    private float time;
    //坐骑持有者
	public Transform conjure;
	public float mountAttackTime;

	void OnEnable ()
	{
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnTriggerEnter (Collider collision)
    {
		// conjure must be set before the first contact, or this comparison throws.
		if(collision.gameObject.CompareTag("character")
		&& collision.transform != conjure.transform)
        {
            collision.GetComponent<Character>().DeathEvent(DeathStyle.Catch, conjure, SkillName.Mount);
        }
	}

}
