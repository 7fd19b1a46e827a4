/*
 * Per-character bridge for network events that GameSystem forwards: jump, skill, pet, rebirth,
 * death, finish and act events. Each call is passed to whichever controller component sits on the
 * same GameObject, and a missing component is skipped. Components are looked up once in Start, so
 * calls that arrive before Start runs find null fields and do nothing. The class also holds
 * netPos, which GameSystem.update_position writes, and a flag raised by GameManager's StartRun
 * event.
 */
using UnityEngine;
using KBEngine;
public class PlayerEntity : MonoBehaviour {
    private CharacterControlOfMianPlayer mainPlayer;
    private CharacterControlOfServerPlayer serverCharacter;
    private Character character;
    private Account account;
    private Transform mTransform;
    private bool isStartGame;
    public bool isGround;
    protected float sqrDistance;
    public Vector3 netPos = Vector3.zero;
    public Vector3 netVec = Vector3.zero;
    protected Vector3 curPos = Vector3.zero;
    private int mPosSyncRank = 50;
    public bool isPlayer;

    private int mPosSyncCounter = 0;

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so an object that is re-enabled is not
        // registered twice.
        GameManager.intance.StartRun += StartRun;
    }

    void OnDisable()
    {
        GameManager.intance.StartRun -= StartRun;
    }
    private void StartRun()
    {
        isStartGame = true;
    }

    // Use this for initialization
    void Start ()
    {
        mainPlayer = GetComponent<CharacterControlOfMianPlayer>();
        serverCharacter = GetComponent<CharacterControlOfServerPlayer>();
        character = GetComponent<Character>();
        // KBEngine's current player entity, cast to Account.
        account = (Account)KBEngineApp.app.player();
        mTransform = transform;
	}

    void Update()
    {
    }
    /// <summary>
    /// Measures the squared distance between the rendered position and the network position after
    /// copying z across, so only x and y count. For example, cur (3,1,5) and net (1,1,0) make net z
    /// 5, the offset (2,0,0) and sqrDistance 4.
    /// </summary>
    private void NetMoveing()
    {
        curPos = mTransform.position;
        netPos.z = curPos.z;
        Vector3 offsetPos = curPos - netPos;
        sqrDistance = offsetPos.sqrMagnitude;
    }
    /// <summary>
    /// Forwards only to the remote-player controller. The time passed on is half of HUDFPS.TripTime
    /// plus time, so TripTime "0.2" and time 0.5 give 0.6. float.Parse throws if TripTime is not
    /// numeric.
    /// </summary>
    public void Jump(Vector3 pos, float time,int count)
    {
        if (serverCharacter != null)
        {
            serverCharacter.Jump(pos, float.Parse(HUDFPS.TripTime) / 2 + time, count);
        }
    }
    /// <summary>
    /// Uses the same delay rule as Jump.
    /// </summary>
    public void JumpFinish(Vector3 pos, float time)
    {
        if (serverCharacter != null)
        {
            serverCharacter.JumpFinish(pos, float.Parse(HUDFPS.TripTime) / 2 + time);
        }
    }
    public void ReleaseSkill(int skillID)
    {
        // isPlayer picks the route: a local player's skill goes to the main controller's
        // OnSkillRelase, and anyone else's goes to the server controller.
        if(isPlayer)
        {
            if(mainPlayer != null)
            {
                mainPlayer.OnSkillRelase(skillID);
            }
        }
        else
        {
            if (serverCharacter != null)
            {
               
                serverCharacter.ReleaseSkill(skillID);
            }

        }
    }
    /// <summary>
    /// Unlike ReleaseSkill, there is no isPlayer check here, so every controller that exists on the
    /// object is called.
    /// </summary>
    public void ReleasePet()
    {
        if (mainPlayer != null)
        {
            mainPlayer.OnPetRelease();
        }
        if(serverCharacter != null)
        {
            serverCharacter.ReleasePet();
        }
        
    }
    public void OnReBorn()
    {
        if(character != null){
            character.OnReBorn();
        }
    }
    public void OnDeath(Vector3 pos , int deathstyle , Vector3 rebornPos , int objectID = 0 , int sID = -1 , int attackID = -1)
    {
       if(character != null)
        {
            MyDebug.Log("Onlyid OnDeath :" + sID);
            // Character.OnDeath receives attackID before sID, the reverse of this method's own
            // parameter order.
            character.OnDeath(pos, deathstyle, rebornPos, objectID, attackID, sID);
        }
    }
    public void OnFinishGame(int rank , Vector3 pos , Vector3 vec)
    {
        if(character != null)
        {
            character.GetRankMessage(rank, pos, vec);
        }
    }
    public void OnActEvent(Vector3 pos, int hs, float num, float num_Copy, int onlyID, long id)
    {
        if (character != null)
        {
            character.ActEvent(pos, hs, num, num_Copy, onlyID, id);
        }
    }
    void FixedUpdate()
    {
    }
}
