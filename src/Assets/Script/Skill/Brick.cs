/*
 * Runs one pooled thrown brick. Each time it is enabled, it registers under a new id, turns its
 * collider on and enters state one, which launches it at (12, 1.5) without gravity; 0.3 s later
 * StateChange turns gravity on (state two). Hitting earth spawns a star effect and returns the
 * brick to the pool, and hitting another character calls that character's DeathEvent with the
 * brick's id. CauseDamage freezes the brick in state three and despawns it 3 s later. The isRetry
 * flag stops one use from despawning twice.
 */
using UnityEngine;
using System.Collections;

public class Brick : SkillManager
{
	//表示当前的飞镖运动状态
	private const int STATE_1 = 1;
	private const int STATE_2 = 2;
	private const int STATE_3 = 3;
	private int state;
	private bool isRetry;

	private Vector3 EulerAngles = new Vector3 (0, 0, 20);
	Rigidbody r1;
	GameObject sound;
	int countTurn;
	int OnlyID;

	private void Awake()
	{
		r1 = gameObject.rigidbody;
		countTurn = 0;
	}
	
	private void OnEnable()
	{
        isRetry = false;

		// countTurn is 0 on the first enable, so the looping sound is skipped then and started on
		// each later enable, when the brick is reused from the pool.
		if (countTurn > 0) 
		{
			sound = SoundManager.intance.Play3DAudioClip (ResourceLoading.GetInstance ().audioClip ["Brick"], transform.position, 1, true);
			sound.transform.parent = transform;
		}
		countTurn += 1;

		// The state is set to STATE_3 directly, without running STATETHREE, so the
		// SetDartState(STATE_1) call below is never ignored as a repeat.
		state = STATE_3;
		gameObject.layer = 14;
		gameObject.collider.enabled = true;

		SetDartState (STATE_1);

		// The id is the library count plus one: with 5 entries this brick takes key 6.
		OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
		CharacterMessage.intance.skillLibrary.Add (OnlyID, gameObject);
	}
	
	void Start()
	{
	}
	
	private void Update()
	{
		//修改飞镖自身角度
		if(state==STATE_1 || state==STATE_2 )
		{
			transform.eulerAngles += EulerAngles;
		}
	}

	void Over()
	{
		// Destroy takes effect at the end of the frame, so the STATETHREE call below can still
		// zero the rigidbody's velocity before the component is gone.
		Destroy (gameObject.rigidbody);

		//修改Z轴角度
		transform.eulerAngles = new Vector3(0,180,60);
		SetDartState (STATE_3);
	}

	IEnumerator StateChange()
	{
		yield return new WaitForSeconds (0.3f);
		//让飞镖进入状态二
		SetDartState (STATE_2);
	}

	private void STATEONE()
	{
		if (!gameObject.GetComponent<Rigidbody> ()) 
		{
			Rigidbody Ri = gameObject.AddComponent<Rigidbody>();
			Ri = r1;
		}

		//设置刚体的速度
		rigidbody.velocity = new Vector3 (12, 1.5f, 0);
		//将飞镖的位置改变
		transform.position += new Vector3(-0.2f,0.5f,0);
		//让飞镖不受重力影响
		rigidbody.useGravity = false;

		//设置经过一段时间的进入第二种状态
		StartCoroutine ("StateChange");
	}

	private void STATETWO()
	{
		rigidbody.useGravity = true;
	}

	private void STATETHREE()
	{	
		StopCoroutine ("StateChange");

		rigidbody.useGravity = false;

		gameObject.collider.enabled = false;

		rigidbody.velocity = new Vector3(0f,0f,0f);
	}

	private void SetDartState(int newState)
	{
		if(state == newState)
		{
			//如果是同一状态,直接跳出
			return;
		}

		//设置新的状态
		state = newState;
		//切换状态
		switch (newState)
		{
		case STATE_1:
			STATEONE();
			break;
		case STATE_2:
			STATETWO();
			break;
		case STATE_3:
			STATETHREE();
			break;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		//若碰到 earth,enemy标签
		if(collider.gameObject.CompareTag("earth"))
		{
			//将星星的位置改为飞镖的位置
			//星星飞镖特效
			MonoSingleton<AssembleModel>.Instance.Despawn (sound.transform, "prefabs");
			Instantiate(PrefabNeeds.prefab["WhiteStar"],transform.position,Quaternion.identity);

            if (!isRetry)
            {
                isRetry = true;
                MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
            }
		}
		
		//若碰到除自身以外其他角色的tag,如enemy
		if(collider.gameObject.CompareTag("character") &&collider.transform != conjure && conjure!=null)
		{
			collider.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Hit,conjure,SkillName.Brick,0,OnlyID);
		}
	}

	public override void CauseDamage()
	{
		Over ();
		MonoSingleton<AssembleModel>.Instance.Despawn (sound.transform , "prefabs");
        
		if (gameObject.activeSelf)
			StartCoroutine ("ExitDestroy");
	}
	//过一定时间后移除
	IEnumerator ExitDestroy()
	{
		yield return new WaitForSeconds (3);
        
        if (!isRetry)
        {
           isRetry = true;

			Rigidbody Ri = gameObject.AddComponent<Rigidbody>();
			Ri = r1;
            MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");
        }
	}
}
