/*
 * Tracks the main player's per-race statistics and raises gameplay events from them. Awake sets
 * the static instance. Start subscribes to GameManager's StartRun, EndRun and ForceToEnd.
 * Kill/death counting and the race timer only run while isRunEvent is true, which is between
 * OnStart and OnEnd or OnForceToEnd. Counts arrive through ReceiveKillEventData and GamePropEvent
 * and are forwarded to TaskShowManager. Update fires the AI delegates on a 20-second timer or once
 * kills reach three. At race end the totals go to StatResultManager.
 */
using UnityEngine;

public class CharacterAttributeOfMainPlayer : MonoBehaviour
{

    public static CharacterAttributeOfMainPlayer instance;

    public Transform mainPlayer;

    public int starMountNeed;

    public float expPlus;

    public float goldBonus;

    private int killedTime;

    private int killTime;

    private float spendTime;

    public int rank;

    private float getExperience;

    private float getGold;

    /// <summary>
    /// The setter also copies the value to TaskShowManager.getStarNum.
    /// </summary>
    public int getStar
    {
        get { return _getStar; }
        set
        {
            _getStar = value;
            TaskShowManager.instance.getStarNum = value;
        }
    }
    private int _getStar;

    private int deathTime;

    private int mountCount;

    private int skillCount;

    public int starGet;

    /// <summary>
    /// Type 0 is a skill use: a skillID below 5 counts as a normal skill, otherwise as an ultimate.
    /// Type 1 is a mount use, and other types are ignored. This method is not gated by isRunEvent.
    /// </summary>
    public void GamePropEvent(int type,int skillID = 0)
    {
        if (type == 0)
        {
            skillCount++;
            TaskShowManager.instance.skillNum = skillCount;
            if (skillID < 5)
            {
                LoadingSaveData.GetInstance().dailyTaskSaveData.normalSkill_Game++;       
            }
            else
            {
                LoadingSaveData.GetInstance().dailyTaskSaveData.ultimateSkill_Game++;
            }
        }
        if (type == 1)
        {
            mountCount++;
            TaskShowManager.instance.mountNum = mountCount;
            LoadingSaveData.GetInstance().dailyTaskSaveData.mountSkill_Game++;
        }
    }

    /// <summary>
    /// Restarts the 20-second timer. MainPlayerRestore fires only if a Better or KillMuch event set
    /// isMainPlayerEvent since the last restore.
    /// </summary>
    public void MainDeathEvent()
    {
        betterTime = Time.time;
        if (MainPlayerRestore != null && isMainPlayerEvent)
        {
            MainPlayerRestore();
            isMainPlayerEvent = false;
        }
    }

    public delegate void Event(Transform killer, Transform deather);
    public static Event KillEvent;
    public static Event NonKillEvent;
    /// <summary>
    /// Static and ungated, unlike TriggerNonKillEvent, which only fires during a race.
    /// </summary>
    public static void TriggerKillEvent(Transform killer, Transform deather)
    {
        if (KillEvent != null)
        {
            KillEvent(killer, deather);
        }
    }
    public void TriggerNonKillEvent(Transform killer, Transform deather)
    {
        if (isRunEvent && NonKillEvent != null)
        {
            NonKillEvent(killer, deather);
        }
    }

    /// <summary>
    /// KillEvent fires only when there is a killer. The killer test comes first, so the main player
    /// killing itself counts as a kill, not a death. A main-player death always raises deathTime,
    /// while killedTime rises only when there is a killer.
    /// </summary>
    public void ReceiveKillEventData(Transform killer, Transform deather, SkillName skillName)
    {
        if (isRunEvent)
        {
            if (killer != null)
            {
                TriggerKillEvent(killer, deather);
            }
            if (killer == mainPlayer)
            {
                killTime++;
                TaskShowManager.instance.killNum = killTime;
            }
            else if (deather == mainPlayer)
            {
                if (killer != null)
                {
                    killedTime++;
                }
                deathTime++;
                TaskShowManager.instance.deathNum = deathTime;
            }
        }
    }

    /// <summary>
    /// Pairing with OnDisable keeps the static delegates from calling a disabled component.
    /// </summary>
    private void OnEnable()
    {
        KillEvent += StatKillEvent;
        NonKillEvent += StatNonKillEvent;
    }

    private void OnDisable()
    {
        KillEvent -= StatKillEvent;
        NonKillEvent -= StatNonKillEvent;
    }

    public float GetSpendTime()
    {
        return this.spendTime;
    }

    public float betterTime;

    private bool isMainPlayerEvent;
    private bool isRunEvent;

    /// <summary>
    /// Needs a Character component on deather; the victim is shown only if it has not finished the
    /// race.
    /// </summary>
    private void StatKillEvent(Transform killer, Transform deather)
    {
        if (!deather.GetComponent<Character>().isEndRace)
        {
            if (killer == mainPlayer)
            {
                MinCamera_zh.Instance.ShowMinCamera(deather);
            }
        }
    }

    private void StatNonKillEvent(Transform killer, Transform deather)
    {
        if (killer == mainPlayer)
        {
            MinCamera_zh.Instance.ShowMinCamera(deather);
        }
    }

    public delegate void AIEvent();
    public static AIEvent MainPlayerBetter;
    public static AIEvent MainPlayerKillMuch;
    public static AIEvent MainPlayerRunFast;
    public static AIEvent MainPlayerRestore;

    public bool mRunFinish;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        starGet = 0;
        isMainPlayerEvent = false;
        isRunEvent = false;
        mRunFinish = false;

        GameManager.intance.StartRun += OnStart;
        GameManager.intance.EndRun += OnEnd;
        GameManager.intance.ForceToEnd += OnForceToEnd;
    }

    // Update is called once per frame
    void Update()
    {
        // Fires MainPlayerBetter 20 s after betterTime; the timer resets even with no subscribers.
        if (Time.time - betterTime >= 20f)
        {

            if (MainPlayerBetter != null)
            {
                isMainPlayerEvent = true;
                MainPlayerBetter();
            }
            betterTime = Time.time;
        }
        // Sets isMainPlayerEvent so the next MainDeathEvent fires MainPlayerRestore.
        if (killTime >= 3)
        {

            if (MainPlayerKillMuch != null)
            {
                isMainPlayerEvent = true;
                MainPlayerKillMuch();
            }
        }

        // Race time stops accumulating once mRunFinish is set or the race ends.
        if (mRunFinish == false && isRunEvent)
        {
            spendTime += Time.deltaTime;
            TaskShowManager.instance.gameTime = spendTime;
        }
    }

    void OnDestroy()
    {
        GameManager.intance.StartRun -= OnStart;
        GameManager.intance.EndRun -= OnEnd;
        GameManager.intance.ForceToEnd -= OnForceToEnd;
    }

    void OnStart()
    {
        isRunEvent = true;
        betterTime = Time.time;
    }
    /// <summary>
    /// The isRunEvent guard reports only once if both EndRun and ForceToEnd arrive. PVP modes add
    /// kills and game counts, and rank 1 counts as a first place.
    /// </summary>
    void OnEnd()
    {
        if (!isRunEvent)
        {
            return;
        }
        Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@   OnEnd");
        isRunEvent = false;
        if (GlobalData.gameModeType == GameModeType.PVP || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            LoadingSaveData.GetInstance().growthTaskSaveData.killNumber_PVP += killTime;
            LoadingSaveData.GetInstance().dailyTaskSaveData.gameNumber_PVP++;
            LoadingSaveData.GetInstance().dailyTaskSaveData.killNumber_PVP += killTime;

            if (GlobalData.gameModeType == GameModeType.PVPLadder)
            {
                LoadingSaveData.GetInstance().growthTaskSaveData.gameNumber_PVPLadder++;
            }

            if (rank == 1)
            {
                LoadingSaveData.GetInstance().growthTaskSaveData.getFirst_PVP++;
                LoadingSaveData.GetInstance().dailyTaskSaveData.getFirst_PVP++;
            }
        }
        StatResultManager.instance.SetResult(rank, getStar, killTime, deathTime, spendTime, skillCount, mountCount);
    }
    /// <summary>
    /// Sends the same result as OnEnd but updates no saved PVP counters.
    /// </summary>
    void OnForceToEnd()
    {
        if (!isRunEvent)
        {
            return;
        }
        isRunEvent = false;
        Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@   OnForceToEnd");
        StatResultManager.instance.SetResult(rank, getStar, killTime, deathTime, spendTime, skillCount, mountCount);
    }


}
