/*
 * Receives KBEngine's outgoing events for connection and match play, registering its own methods
 * by name in Start and removing all of them in OnDestroy. Most handlers take an Account, reach the
 * GameObject in its renderObj and forward the call to that object's PlayerEntity; they do nothing
 * when there is no render object. Joining players are queued in JoinAccounts until the local
 * player reports IsReady and are replayed on onPlayerJoinRoom. The queue is dropped when onRunGame
 * starts the race through GameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using KBEngine;
using Event = KBEngine.Event;


public class GameSystem : MonoBehaviour
{
    #region 全局数据
    /// <summary>
    /// Accounts that joined before the local player was ready, each tagged with its PlotID.
    /// </summary>
    public List<Account> JoinAccounts = new List<Account>();
    #endregion
    void Start()
    {
        // Keeps the screen from sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        installEvents();
    }

    void OnDestroy()
    {
        Event.deregisterOut(this);
    }

    /// <summary>
    /// Seeds Random and logs ten values in 0..99, then reseeds from frame and time counters and
    /// logs ten more. Calling it again with the same iSeed repeats the first ten values.
    /// </summary>
    void Test(int iSeed)
    {
        Random.seed = iSeed;
        for (int i = 0; i != 10; ++i)
        {
            MyDebug.Log("First : " + Random.Range(0, 100));
        }

        Random.seed = Time.frameCount + (int)Time.time + Time.renderedFrameCount;
        for (int i = 0; i != 10; ++i)
        {
            MyDebug.Log("Second : " + Random.Range(0, 100));
        }
    }

    /// <summary>
    /// Each event name is bound by string to the method of that name on this object, so renaming a
    /// handler without updating its string breaks the binding.
    /// </summary>
    public void installEvents()
    {
        // common
        Event.registerOut("onKicked", this, "onKicked");
        Event.registerOut("onDisableConnect", this,  "onDisableConnect");
        Event.registerOut("onConnectStatus", this, "onConnectStatus");
        Event.registerOut("onJoinGame", this, "onJoinGame");
        Event.registerOut("onPlayerJoinRoom", this, "onPlayerJoinRoom");
        Event.registerOut("onRunGame", this, "onRunGame");
        Event.registerOut("onJump", this, "onJump");
        Event.registerOut("onJumpFinish", this, "onJumpFinish");
        Event.registerOut("onSkill", this, "onSkill");
        Event.registerOut("onPet", this, "onPet");
        Event.registerOut("onReBorn", this, "onReBorn");
        Event.registerOut("onDeath" , this , "onDeath");
        Event.registerOut("onFinishGame" , this , "onFinishGame");
        Event.registerOut("onActEvent" , this , "onActEvent");
        Event.registerOut("onLeaveRoom" , this , "onLeaveRoom");
    }

    public void onKicked(ushort failedcode)
    {
        MyDebug.LogError("kick, disconnect!, reason=" + KBEngineApp.app.serverErr(failedcode));
        // Logs the server's reason and returns to LoginScene.
        Application.LoadLevel("LoginScene");
    }

    public void onDisableConnect()
    {
        MyDebug.LogError("disable, disconnect.");
        GameControl.OnTriggerOnDisableConnect();
    }

    public void onConnectStatus(bool success)
    {
        if (!success)
        {
            MyDebug.LogError("connect(" + KBEngineApp.app.getInitArgs().ip + ":" + KBEngineApp.app.getInitArgs().port +
                             ") is error! (连接错误)");
        }
        else
        {
            MyDebug.Log("connect successfully, please wait...(连接成功，请等候...)");
        }
    }

    public void onLeaveRoom(uint plot)
    {
    }

    public void onJoinGame(Account account, uint plot)
    {

        MyDebug.Log("GameSystem::onJoinGame ");

        // Only other accounts are handled here; the local player's own join is ignored. If the
        // local account is ready, the remote account is set up at once at its plot; otherwise the
        // plot is stored on the account and the account is queued. Convert.ToInt32 throws
        // OverflowException for a uint above int.MaxValue.
        if (!account.isPlayer())
        {
            var player = ((Account) KBEngineApp.app.player()).IsReady;
            if (player)
            {
                GameEnterInitialize.instance.OnJoinGame(account, System.Convert.ToInt32(plot));
            }
            else
            {
                account.PlotID = System.Convert.ToInt32(plot);
                JoinAccounts.Add(account);
            }
        }
        
    }


    public void onPlayerJoinRoom()
    {
        // Replays the queue only when the local player is ready. The queue is not cleared here;
        // onRunGame empties it.
        if (((Account) KBEngineApp.app.player()).IsReady)
        {
            for (int i = 0; i < JoinAccounts.Count; i++)
            {
                GameEnterInitialize.instance.OnJoinGame(JoinAccounts[i], JoinAccounts[i].PlotID);
            }
        }
    }

    public void onRunGame()
    {
        MyDebug.Log("GameSystem::onRunGame");
        // The queue is cleared before OnReadyRun, so accounts queued for this room are not
        // replayed later.
        JoinAccounts.Clear();
        GameManager.intance.OnReadyRun();
    }

    public void onJump(Account account, Vector3 pos, float time, int count)
    {
        Dbg.DEBUG_MSG("GameSystem::onJump");
        // This and the following handlers share one pattern: cast renderObj, skip if it is null,
        // and forward to PlayerEntity.
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            ((GameObject)account.renderObj).GetComponent<PlayerEntity>().Jump(pos, time, count);
        }
    }

    public void onJumpFinish(Account account, Vector3 pos, float time)
    {
        Dbg.DEBUG_MSG("GameSystem::onJumpFinish");
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            ((GameObject)account.renderObj).GetComponent<PlayerEntity>().JumpFinish(pos, time);
        }
    }

    public void onSkill(Account account, int skillID)
    {
        Dbg.DEBUG_MSG("GameSystem::onSkill, account id : " + account.id + ", skill id : " + skillID);
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            ((GameObject)account.renderObj).GetComponent<PlayerEntity>().ReleaseSkill(skillID);
        }

    }

    public void onPet(Account account)
    {
        Dbg.DEBUG_MSG("GameSystem::onPet");
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            ((GameObject)account.renderObj).GetComponent<PlayerEntity>().ReleasePet();
        }
    }
    public void onReBorn(Account account)
    {
      
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            var b = ((GameObject)account.renderObj).GetComponent<PlayerEntity>();
            if (b != null)
            {
                b.OnReBorn();   
            }
        }
    }
    public void onDeath(Account account ,Vector3 pos ,int deathStyle , Vector3 rebornPos , int objectID , int sID,int attackID)
    {
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            var b = ((GameObject)account.renderObj).GetComponent<PlayerEntity>();
            // A death on the local player's own account is not forwarded.
            if (b != null && !account.isPlayer())
            {
                b.OnDeath(pos, deathStyle, rebornPos,objectID ,sID,attackID);
            }
        }
    }
    public void onFinishGame(Account account, uint rank, Vector3 pos, Vector3 vec)
    {
        MyDebug.Log("GameSystem.onFinishGame");
        var obj = (GameObject) account.renderObj;
        if (obj != null)
        {
            var psTarget = ((GameObject) account.renderObj).GetComponent<PlayerEntity>();
            if (psTarget != null)
            {
                // rank is converted from uint to int before forwarding.
                psTarget.OnFinishGame(System.Convert.ToInt32(rank), pos , vec);
            }
        }
    }
    public void onActEvent(Account account, Vector3 pos, int hs, float num , float num_Copy , int onlyID, long id)
    {
        var obj = (GameObject)account.renderObj;
        if (obj != null)
        {
            var psTarget = ((GameObject)account.renderObj).GetComponent<PlayerEntity>();
            if (psTarget != null)
            {
                psTarget.OnActEvent(pos, hs, num, num_Copy, onlyID,id);
            }
        }
    }
    /// <summary>
    /// Only stores the server position in netPos, then logs it next to the rendered position for
    /// comparison.
    /// </summary>
    public void update_position(Account account)
    {
        var obj = (GameObject)account.renderObj;
        if(obj != null)
        {
            
            var psTarget = obj.GetComponent<PlayerEntity>();
            psTarget.netPos = account.position;
            
            MyDebug.Log("GameSystem::update_pos account id :" +account.id + ", pos : " + account.position + "currentPos : " + obj.transform.position);
        }
        


    }

}
