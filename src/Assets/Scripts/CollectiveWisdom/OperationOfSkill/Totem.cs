/*
 * Drops a pooled totem onto a target. After a delay it falls while locked to the target's x. On
 * hitting ground it triggers a fire death below itself and shakes the camera, and 25 frames later
 * it explodes and returns to the pool. OnEnable resets all state each time the pool reuses the
 * object, and SetCudgelState runs each enter method only on a real change.
 */
using UnityEngine;
using System.Collections;

public class Totem : SkillManager
{

    const int STATE_1 = 1;
    const int STATE_2 = 2;
    const int STATE_3 = 3;
    const int STATE_4 = 4;

    public ParticleSystem down;
    public ParticleSystem shone;

    int STATE;
    bool moveEnable;
    bool timingEnable;
    Vector3 moveSpeed;
    int count;
    public float time;


	bool isRetry;

	void OnEnable()
	{
		isRetry = false;
        moveEnable = false;
        timingEnable = false;
        moveSpeed = Vector3.zero;
        count = 0;
        // Starting in STATE_4 rather than 1 makes the delayed SetCudgelState(STATE_1) in Begin a
        // real change.
        STATE = STATE_4;

        StartCoroutine("Begin"); 
	}

	void Start()
	{

    }

    IEnumerator Begin()
    {
        yield return new WaitForSeconds(time);
        SetCudgelState(STATE_1);
    }

    void Update()
    {
        if (moveEnable)
        {
            // Translate works in local space, and the speed grows 0.5 more downward every frame,
            // so after 10 frames it is -13.
            transform.Translate(moveSpeed * Time.deltaTime);
            moveSpeed += new Vector3(0, -0.5f, 0);
            // Holds x on attribute_4, so the totem follows its target sideways as it falls.
            transform.position = new Vector3(attribute_4.position.x,transform.position.y,transform.position.z);
        }
        if (timingEnable)
        {
            // Counts frames rather than seconds, so the 25-frame delay depends on the frame rate.
            count++;
            if (count == 25)
            {
                SetCudgelState(STATE_3);
            }
        }
    }

    void SetCudgelState(int newState)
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
            case STATE_3:
                EnterStateThree();
                break;
            case STATE_4:
                EnterStateFour();
                break;
            default:
                break;
        }
    }

    void EnterStateOne()
    {
        moveEnable = true;
        moveSpeed = new Vector3(0, -8, 0);
    }

    void EnterStateeTwo()
    {
        moveEnable = false;
        moveSpeed = Vector3.zero;
        timingEnable = true;

        GameManager.intance.TriggerDeath(conjure, transform.position + new Vector3(0, -1, 0), attribute_1, DeathStyle.Fire, SkillName.GoldenCudgels);

        CameraMove_zh.Instance.ShakeCamera(0.1f, 0.0005f);
    }

    void EnterStateThree()
    {
        timingEnable = false;
        Instantiate(ResourceLoading.GetInstance().specialEffects["CudgelExplode"], transform.position, Quaternion.identity);
		// isRetry limits Despawn to one call per use; OnEnable clears it for the next use.
		if(!isRetry)
		{
			isRetry = true;

			MonoSingleton<AssembleModel>.Instance.Despawn(transform, "prefabs");

		}
    }

    void EnterStateFour()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("earth"))
        {
            down.Stop();
            shone.Play();
            SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["CudgelDown"], transform.position,1,false,0);
            SetCudgelState(STATE_2);
        }
    }
}
