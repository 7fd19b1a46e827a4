/*
 * Builds the race's characters when the scene loads. Four characters are created off-screen, then
 * placed and set up according to GlobalData.gameModeType. In the offline modes, slot 0 becomes the
 * local player and the other slots become AI opponents on shuffled spawn points. In the PVP modes,
 * each character is bound to a server-assigned plot: the local player is set up in Awake, robots
 * in the AddRobot coroutine and joining players in OnJoinGame. Each PVP placement adds its plot to
 * current_polt, and CheckAllReady sends the ready-finish room events once that count equals the
 * server's player list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KBEngine;

/// <summary>
/// 游戏进入初始化器.创建角色
/// </summary>
public class GameEnterInitialize : MonoBehaviour
{
    /// <summary>
    /// Spawn points indexed by slot; Awake copies the first four, so the array must hold at least
    /// four entries.
    /// </summary>
    public Vector3[] positionInitial;                                       //人物初始化位置

    /// <summary>
    /// Cloned four times in Awake; each clone waits at Vector3.left * 20 until a mode-specific step
    /// moves it to a spawn point.
    /// </summary>
    public CharacterAttribute gamePlayer;                                   //加载角色

    /// <summary>
    /// Re-parented under the main player's "People" child in MainPlayerInitial.
    /// </summary>
    public GameObject jiantou;                                              //主玩家头顶箭头

    public GameObject NewPlayer;                                    // 创建新玩家

    /// <summary>
    /// Characters placed by the offline loop, counting the local player; that loop indexes the four
    /// created characters with it, so it cannot exceed four there.
    /// </summary>
    private int numberComputerGamers;                                       //电脑玩家数量

    /// <summary>
    /// The offline branch removes each spawn point it uses so no two characters share one, while
    /// the PVP paths index this list directly by plot.
    /// </summary>
    private List<Vector3> gamerPosition;                                    //玩家初始化位置列表

    private TomatoTools tomatoTools;                                        //工具类

    /// <summary>
    /// Level definitions for the current difficulty, indexed by GlobalData.levelIndex.
    /// </summary>
    private List<CheckPointData> checkPointData;                          //关卡数据

    /// <summary>
    /// Filled in Awake with role IDs from 1 up; the main player's role is removed, and AI roles are
    /// then taken from the front.
    /// </summary>
    private List<BaseCharacterID> baseCharacterID = new List<BaseCharacterID>();   //没有被选择角色列表

    // 已经分配玩家
    private List<int> current_polt = new List<int>();

    //服务器玩家表
	private List<CharacterAttribute> character = new List<CharacterAttribute>();

    // 新手指引 npc ID
    private BaseCharacterID[] NoviceNpcIDs = new BaseCharacterID[3] {BaseCharacterID.Ninja,BaseCharacterID.Chip,BaseCharacterID.Ninja};

    // npc 名字
    private string[] NoviceNpcNames = new string[3] { "樱1", "机器人", "樱2" };

    /// <summary>
    /// Set in Awake so other scripts can reach this component.
    /// </summary>
    public static GameEnterInitialize instance;


    public int ServerPlayerNum;

    /// <summary>
    /// Reads the level data, sizes the roster for the mode, creates four characters, then either
    /// binds the local player to its server plot (PVP) or shuffles everyone onto spawn points.
    /// </summary>
    void Awake()
    {
        instance = this;
        tomatoTools = new TomatoTools();                                    //工具初始化
        gamerPosition = new List<Vector3>();
        // Indexed by levelDifficulty in every mode, so the entry must exist even when playing PVP.
        checkPointData=LoadingResources.Instance.checkPoint[GlobalData.levelDifficulty];
        //除玩家外，准备NPC

        switch (GlobalData.gameModeType)
        {
            case GameModeType.Level://关卡星数
                // The +1 adds the local player to the level's computers, e.g. 3 computers give 4
                // placed characters.
                numberComputerGamers = checkPointData[GlobalData.levelIndex].computerNumbers+1;
                break;
            case GameModeType.PVPNormal://普通对战
                numberComputerGamers = TmpServerPlayersManager.RoomPlayerNum;
                break;
            case GameModeType.PVPLadder://天梯对战
                numberComputerGamers = TmpServerPlayersManager.RoomPlayerNum;
                break;
            case GameModeType.None:
                // Tutorial mode always fields four characters: the player and three locals.
                numberComputerGamers = 4;
                break;
         }

        //角色ID除去玩家角色ID的列表
        for (int i = 0; i < numberComputerGamers; i++)
        {
            // With 4 gamers this adds role IDs 1, 2, 3 and 4.
            baseCharacterID.Add((BaseCharacterID)(i + 1));
        }


        //随机生成玩家顺序并取消该位置ID
        for (int i = 0; i < 4; i++)
        {
            gamerPosition.Add(positionInitial[i]);
            // All four characters are created whatever the mode; any that no branch places stay
            // parked at Vector3.left * 20.
            CharacterAttribute character = Instantiate(gamePlayer, Vector3.left * 20, Quaternion.identity) as CharacterAttribute;
            this.character.Add(character);
        }

        if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
        {
            //主玩家初始化
            KBEPVPPlayerInfo player = KBEMgr.Instance.PVPSystem.GetPlayerInfoByDbid(KBEMgr.Instance.GetDBID());
            // The plot indexes both the character list and the spawn list, so it must be between 0
            // and 3.
            int plotID = player.mPlotID;
            Debug.Log("plotID:" + plotID);
            CharacterAttribute obj = character[plotID];
            obj.meplot = plotID;
            obj.dbid = player.mDbid;
            // The 0.01 forward step per plot keeps characters at distinct depths, e.g. plot 2 sits
            // 0.02 ahead of its spawn point.
            obj.transform.position = gamerPosition[plotID] + Vector3.forward * 0.01f * plotID;
            // Links the engine's player entity to this character's GameObject.
            KBEMgr.Instance.Player.renderObj = obj.gameObject;
            KBEMgr.Instance.PVPSystem.GetPlayerInfoByDbid(KBEMgr.Instance.GetDBID()).mAccount = KBEMgr.Instance.Player;
            KBEMgr.Instance.PVPSystem.MasterPlot = plotID;
            // MainPlayerInitial reads meplot in PVP, so meplot must be set before this call.
            MainPlayerInitial(obj);
            // Recorded so CheckAllReady can compare placed characters with the server's player
            // list.
            current_polt.Add(plotID);

            // Announces this client's entry with the payload "plot,dbid", e.g. "2,1057".
            KBEMgr.Instance.reqTriggerRoomEvent((byte)RoomEvent.ROOM_EVENT_ENTERROOMEVE, -1, 0, plotID + "," + player.mDbid, -1);
            // Started by name; on a non-master client it skips the robots and only runs the
            // readiness check after one frame.
            StartCoroutine("AddRobot");
        }
        else
        {
            for (int i = 0; i < numberComputerGamers; i++)
            {
                // Picks from the spawn points not yet used; the bound shrinks by one each pass,
                // and the chosen point is removed below so it cannot be picked again.
                int random = tomatoTools.GetIntRandom(0, (numberComputerGamers - i));
                CharacterAttribute character = this.character[i];
                character.transform.position = gamerPosition[random];
                gamerPosition.RemoveAt(random);

                // Slot 0 is always the local player; the rest become AI, with their slot index as
                // id.
                if (i == 0)
                {
                    MainPlayerInitial(character);
                }
                else
                {
                    // id starts at 1 here, which the Level branch turns into levelComputers[id -
                    // 1].
                    ComputerPlayerInitial(character, i);
                }
            }
        }
        
    }


    // 添加机器人，机器人由master client控制
    IEnumerator AddRobot()
    {
        // Only the master client places robots and announces them; other clients go straight to
        // the readiness check.
        if (KBEMgr.Instance.PVPSystem.IsMaster())
        {
            
            List<KBEPVPPlayerInfo> mRobots = KBEMgr.Instance.PVPSystem.GetRobotInfo();
            for (int i = 0; i < mRobots.Count; i++)
            {
                KBEPVPPlayerInfo info = mRobots[i];
                int plot = info.mPlotID;
                Debug.Log("AddRobot plot : " + plot);
                // Robots use their server plot to choose both the character and the spawn point,
                // as the local player does.
                var gamerPlayer = character[plot];
                gamerPlayer.transform.position = gamerPosition[plot] + Vector3.forward * 0.01f * plot;
                gamerPlayer.dbid = info.mDbid;
                gamerPlayer.meplot = plot;
                current_polt.Add(plot);
                // 机器人初始化
                ServerPlayerInitial(gamerPlayer, plot, info);
                // Announces each robot's entry with the same "plot,dbid" payload.
                KBEMgr.Instance.reqTriggerRoomEvent((byte)RoomEvent.ROOM_EVENT_ENTERROOMEVE, 0, 0, plot + "," + info.mDbid, -1);
                // Spaces robot entry events 0.1 seconds apart.
                yield return new WaitForSeconds(0.1f);
            }
        }
        // Waits one frame before checking readiness.
        yield return null;

        // 所有玩家已准备
        CheckAllReady();
    }

    /// <summary>
    /// Runs after each placement and sends readiness only when the count of placed plots equals the
    /// server's player count; a plot added twice counts twice.
    /// </summary>
    void CheckAllReady()
    {
        Debug.Log("CheckAllReady current_polt : " + current_polt.Count + ", mPlayers : " + KBEMgr.Instance.PVPSystem.mPlayers.Count);
        if (current_polt.Count == KBEMgr.Instance.PVPSystem.mPlayers.Count)
        {
            Debug.Log("reqTriggerRoomEvent : ROOM_EVENT_READYFINISH");
            // 玩家已准备，发送玩家dbid
            KBEMgr.Instance.reqTriggerRoomEvent((byte)RoomEvent.ROOM_EVENT_READYFINISH, -1, 0, "" + KBEMgr.Instance.GetDBID(), -1);

            // master 发送机器人dbid
            if (KBEMgr.Instance.PVPSystem.IsMaster())
            {
                List<KBEPVPPlayerInfo> mRobots = KBEMgr.Instance.PVPSystem.GetRobotInfo();
                for (int i = 0; i < mRobots.Count; i++)
                {
                    // The master also reports each robot's dbid, since only the master sets robots
                    // up with AI.
                    KBEMgr.Instance.reqTriggerRoomEvent((byte)RoomEvent.ROOM_EVENT_READYFINISH, -1, 0, "" + mRobots[i].mDbid, -1);
                }
            }            
        }
    }


    // Use this for initialization
    void Start()
    {
        // Preloads skill prefabs and pooled effects, then subscribes to the race start.
        PrefabNeeds.LoadingSkill();
        LoadingPrefabs();
        GameManager.intance.StartRun += StartRun;
    }

    /// <summary>
    /// Unsubscribes inside the handler, so it runs once and also stops this object receiving engine
    /// events.
    /// </summary>
    void StartRun()
    {
        KBEngine.Event.deregisterOut(this);
        GameManager.intance.StartRun -= StartRun;
    }

    public void onLeaveRoom(uint plot)
    {
    }

    /// <summary>
    /// Places the player at plot id, fills it from the server's record for that plot, then rechecks
    /// readiness.
    /// </summary>
    public void OnJoinGame(Account account, int id)
    {
        Debug.Log("OnJoinGame : id " + id);
        KBEPVPPlayerInfo info = KBEMgr.Instance.PVPSystem.GetPlayerInfoByPlot(id);
        
        CharacterAttribute gamePlayer = character[id];
        gamePlayer.transform.position = gamerPosition[id] + Vector3.forward * 0.01f * id;
        // Only positive dbids get an account render object; robots have negative dbids, as
        // ServerPlayerInitial shows.
        if (info.mDbid > 0)
        {
            account.renderObj = gamePlayer.gameObject;
        }

        gamePlayer.dbid = info.mDbid;
        gamePlayer.meplot = info.mPlotID;
        // The character is chosen by id but set up with mPlotID; a mismatch is only logged.
        if (id != info.mPlotID)
        {
            Debug.LogError("id is not equal plotID");
        }
        ServerPlayerInitial(gamePlayer, info.mPlotID, info);
        current_polt.Add(id);

        CheckAllReady();
    }

    /// <summary>
    /// Sets up the local player: arrow marker, camera target, control component, then looks and
    /// stats from GlobalData in real modes or a fixed Dust loadout in the tutorial.
    /// </summary>
    void MainPlayerInitial(CharacterAttribute mainPlayer)                 //主角初始化
    {
        GetComponent<CharacterAttributeOfMainPlayer>().mainPlayer = mainPlayer.transform;
        // Requires the character prefab to have a child named "People".
        jiantou.transform.parent = mainPlayer.transform.FindChild("People");
        jiantou.transform.localPosition = new Vector3(0.1f, 4f, 0f);
        jiantou.transform.localScale = Vector3.one;


        Camera.main.GetComponent<CameraMove_zh>().character = mainPlayer.transform;
        GetComponent<CharacterMessage>().character.Add(mainPlayer.transform);
        mainPlayer.gameObject.AddComponent<CharacterControlOfMianPlayer>();



        if (GlobalData.gameModeType != GameModeType.None)
        {
            mainPlayer.characterID = 1;
            mainPlayer.roleID = (BaseCharacterID)GlobalData.CharacterTypeNum;
            // Removing the player's role stops AI characters from drawing it later.
            baseCharacterID.Remove(mainPlayer.roleID);
            mainPlayer.clothID = (ClothID)GlobalData.ClothID;
            mainPlayer.faceAccessoryID = (FaceAccessoryID)GlobalData.FaceID;
            mainPlayer.headAccessoryID = (HeadAccessoryID)GlobalData.HatID;
            mainPlayer.exhaustAccessoryID = (ExhaustAccessoryID)GlobalData.EffectID;
            mainPlayer.mountID = (MOUNTID)GlobalData.PetType;
            mainPlayer.playerLevel = AccountInformation.GetInstance().Level;
            mainPlayer.playerName = GlobalData.mainPlayerName;
            mainPlayer.roleLevel = GlobalData.CharacterLevel;
            mainPlayer.mountLevel = LoadingSaveData.GetInstance().mountData[GlobalData.PetNum].level;
            // Skill and bonus values come from the TemporaryData plus table, keyed by bonus type.
            mainPlayer.attackSkill = TemporaryData.GetInstance().plus[AttributeBounsType.ATSCBouns];
            mainPlayer.accerateSkill = TemporaryData.GetInstance().plus[AttributeBounsType.ASCBouns];
            mainPlayer.decelerateSkill = TemporaryData.GetInstance().plus[AttributeBounsType.DSCBouns];
            mainPlayer.dlbouns = TemporaryData.GetInstance().plus[AttributeBounsType.DLBouns];
            mainPlayer.rtbouns = TemporaryData.GetInstance().plus[AttributeBounsType.RTBouns];
            mainPlayer.ptbouns = TemporaryData.GetInstance().plus[AttributeBounsType.PTBouns];
            // Hides the local player's own name label.
            mainPlayer.transform.FindChild("People").FindChild("DisplayName").gameObject.SetActive(false);
            if (GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder)
            {
                // 玩家entity，同步
                PlayerEntity entity = mainPlayer.gameObject.AddComponent<PlayerEntity>();
                mainPlayer.gameObject.GetComponent<Character>().isPlayer = true;
                entity.isPlayer = true;
                // In PVP, characterID becomes the plot, replacing the 1 set above.
                mainPlayer.characterID = mainPlayer.meplot;
                mainPlayer.Init();
            } 
            else 
            {
                mainPlayer.Init();
                // Outside PVP, the tutorial collider is attached in Level mode too.
                GameObject colliderObj = Instantiate(Resources.Load("NoviceTutorial/NoviceTutorial_Collider")) as GameObject;
                colliderObj.transform.parent = mainPlayer.transform;
                colliderObj.transform.localPosition = Vector3.zero;
            }
            
        }
        else
        {
            mainPlayer.characterID = 1;
            mainPlayer.roleID = BaseCharacterID.Dust;
            baseCharacterID.Remove(mainPlayer.roleID);
            mainPlayer.clothID = ClothID.DustBase;
            mainPlayer.faceAccessoryID = FaceAccessoryID.none;
            mainPlayer.headAccessoryID = HeadAccessoryID.none;
            mainPlayer.exhaustAccessoryID = ExhaustAccessoryID.None;
            mainPlayer.mountID = MOUNTID.Car;
            mainPlayer.playerLevel = 1;
            mainPlayer.playerName = GlobalData.mainPlayerName;
            mainPlayer.roleLevel = 20;
            mainPlayer.mountLevel = 1;
            mainPlayer.Init();
            //添加新手教学面
            GameObject prefab = Instantiate(Resources.Load("NoviceTutorial/NoviceTutorial_Collider")) as GameObject;
            prefab.transform.parent = mainPlayer.transform;
            prefab.transform.localPosition = Vector3.zero;
            
        }
        // Done last because both branches set playerName.
        mainPlayer.gameObject.name = mainPlayer.playerName;
    }

    /// <summary>
    /// Applies a server-supplied loadout to a joining player or robot, then picks its controller:
    /// robots get AI on the master and synced control elsewhere, and human players always get
    /// synced control.
    /// </summary>
    void ServerPlayerInitial(CharacterAttribute serverPlayer, int id, KBEPVPPlayerInfo data)
    {
        GetComponent<CharacterMessage>().character.Add(serverPlayer.transform);


        serverPlayer.gameObject.AddComponent<PlayerEntity>();


        serverPlayer.roleID = data.mCharacter.baseCharacterID;
        serverPlayer.clothID = data.mCharacter.currentCloth; //角色衣服号
        serverPlayer.faceAccessoryID = data.mCharacter.currentFace; //面饰
        serverPlayer.headAccessoryID = data.mCharacter.currentHead; //帽子
        serverPlayer.exhaustAccessoryID = data.mCharacter.currentExhaust;//特效
        serverPlayer.mountID = data.mMount.mountId; //座骑
        serverPlayer.roleLevel = data.mCharacter.level;    //角色等级
        serverPlayer.mountLevel = data.mMount.level;  //坐骑等级
        serverPlayer.mountSkillLevel = data.mMount.skillLevel;
        serverPlayer.playerName = data.mName;//角色名称
        // characterID is the plot id, matching the local player's PVP characterID.
        serverPlayer.characterID = id;
        serverPlayer.skillLevels = data.mCharacter.level_skill;

        // Called after every appearance and level field has been assigned.
        serverPlayer.Init();
        
        
        // 机器人邪神控制
        if (data.mDbid < 0)
        {
            Debug.Log("ServerPlayerInitial Robot dbid : " + (int)data.mDbid + ", plot : " + data.mPlotID);
            // Robot dbids are negative, and -dbid - 1 gives the list index: dbid -1 goes to index
            // 0, -2 to index 1; Insert needs that index not to exceed the list's current count.
            CharacterMessage.intance.robot.Insert((int)(data.mDbid * -1) - 1, serverPlayer.transform);

            if (KBEMgr.Instance.PVPSystem.IsMaster())
            {
                // The master drives robots locally with AI.
                serverPlayer.gameObject.AddComponent<AIInteractiveType>();
            }
            else
            {
                serverPlayer.gameObject.AddComponent<CharacterControlOfServerPlayer>();
            }
        }
        else
        {
            serverPlayer.gameObject.AddComponent<CharacterControlOfServerPlayer>();
        }

    }

    /// <summary>
    /// Sets up an AI opponent: tutorial locals, level-defined computers, or random looks for other
    /// modes; Init runs at the end once every field is set.
    /// </summary>
    void ComputerPlayerInitial(CharacterAttribute ComputerPlayer, int id)     //电脑玩家初始化
    {
        GetComponent<CharacterMessage>().character.Add(ComputerPlayer.transform);
        if (GlobalData.gameModeType == GameModeType.None)
        {
            NPCControl CharacterConTrolOfAI = ComputerPlayer.gameObject.AddComponent<NPCControl>();
            CharacterConTrolOfAI.AISkillLevel = 10;
            // Random.Range with ints excludes the maximum, so the jump level is 3 to 9.
            CharacterConTrolOfAI.JumpLevel = UnityEngine.Random.Range(3, 10);

            ComputerPlayer.roleID = BaseCharacterID.none;
            ComputerPlayer.npc = NPCID.Resident_1;

            // Keeps the role list shrinking in step with the AI placed, even though the tutorial
            // NPC uses no role.
            baseCharacterID.RemoveAt(0);
            ComputerPlayer.clothID = ClothID.none;
            ComputerPlayer.faceAccessoryID = FaceAccessoryID.none; //角色面饰号
            ComputerPlayer.headAccessoryID = HeadAccessoryID.none;
            ComputerPlayer.exhaustAccessoryID = ExhaustAccessoryID.None;
            ComputerPlayer.mountID = MOUNTID.Dragon; //宠物id
            ComputerPlayer.mountLevel = 20; // 坐骑等级
           ComputerPlayer.playerName ="土著" + id.ToString()+"号";
            // AI ids are slot + 1, so they start at 2 after the player's 1.
            ComputerPlayer.characterID = id + 1;

            CharacterConTrolOfAI.SetSpeed(4.8f, 0.5f, 10, 10);

            ComputerPlayer.characterID = id + 1;
        }
        else
        {
            if (GlobalData.gameModeType == GameModeType.Level)
            {
                NPCControl CharacterConTrolOfAI = ComputerPlayer.gameObject.AddComponent<NPCControl>();

                // levelComputers is zero-based while id starts at 1, hence id - 1.
                ComputerPlayer.npc =checkPointData[GlobalData.levelIndex].levelComputers[id-1].npc;

                ComputerPlayer.clothID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].clothID;
                ComputerPlayer.faceAccessoryID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].faceAccessoryID; //角色面饰号
                ComputerPlayer.headAccessoryID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].headAccessoryID;
                ComputerPlayer.exhaustAccessoryID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].exhaustAccessoryID;
                ComputerPlayer.mountID = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].mountID; //宠物id
                ComputerPlayer.roleLevel= checkPointData[GlobalData.levelIndex].levelComputers[id - 1].roleLevel;
                ComputerPlayer.playerName = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].roleName;
                ComputerPlayer.mountLevel = checkPointData[GlobalData.levelIndex].levelComputers[id - 1].mountLevel; // 坐骑等级

            }
            else
            {
                // Reached only for modes other than None and Level.
                CharacterConTrolOfAI CharacterConTrolOfAI = ComputerPlayer.gameObject.AddComponent<CharacterConTrolOfAI>();
                CharacterConTrolOfAI.AISkillLevel = 10;
                CharacterConTrolOfAI.JumpLevel = UnityEngine.Random.Range(3, 10);

                // Takes the first unclaimed role, so AI roles differ from each other and from the
                // player's.
                ComputerPlayer.roleID = baseCharacterID[0];
                baseCharacterID.RemoveAt(0);

                // Each accessory ID is drawn from 1 to 9, since the int maximum is excluded.
                ComputerPlayer.clothID = (ClothID)UnityEngine.Random.Range(1, 10);
                ComputerPlayer.faceAccessoryID = (FaceAccessoryID)UnityEngine.Random.Range(1, 10); //角色面饰号
                ComputerPlayer.headAccessoryID = (HeadAccessoryID)UnityEngine.Random.Range(1, 10);
                ComputerPlayer.exhaustAccessoryID = (ExhaustAccessoryID)UnityEngine.Random.Range(1, 10);
                ComputerPlayer.mountID = MOUNTID.Bear; //宠物id
                ComputerPlayer.roleLevel = GlobalData.CharacterLevel;
                // Dust and Ninja AI are capped at level 30 when the player's level is 30 or more.
                if (ComputerPlayer.roleID == BaseCharacterID.Dust || ComputerPlayer.roleID == BaseCharacterID.Ninja)
                {
                    if (GlobalData.CharacterLevel >= 30)
                    {
                        ComputerPlayer.roleLevel = 30;
                    }                    
                }
                ComputerPlayer.mountLevel = GlobalData.PetLevel; // 坐骑等级
                // Named by its characterID, e.g. slot 2 shows "3".
                ComputerPlayer.playerName = (id + 1).ToString();
            }

            ComputerPlayer.characterID = id + 1;
        }
        ComputerPlayer.gameObject.name = ComputerPlayer.playerName;

        ComputerPlayer.Init();
      

    }

    /// <summary>
    /// Passes each effect and projectile prefab path to AssembleModel.SpawnInitial under the
    /// "prefabs" group before play starts.
    /// </summary>
    void LoadingPrefabs()
    {
        AssembleModel.Instance.SpawnInitial("Prefab/MasterBall", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Electrode", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Leafattack", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/LeafEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/KaqiuBombEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Shuriken", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/ShurikenShadow", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Decemagic", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/SilentmagicEffect", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/DoublemagicRole", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/ArrowmagicRoll", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Arrow", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Messfiled", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Doublegear", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/DoublegearShadow", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/MachinegunBullet", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bamboo", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/BadEgg", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bullet", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Fist", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Totem", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/GoldenCudgel", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bubble", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Mine", "prefabs");
        AssembleModel.Instance.SpawnInitial("Prefab/Bomb", "prefabs");

        AssembleModel.Instance.SpawnInitial("CarSheel/CarSheel", "prefabs");


        AssembleModel.Instance.SpawnInitial("Effect/Blood2", "prefabs");
        AssembleModel.Instance.SpawnInitial("Effect/Blood3", "prefabs");
        AssembleModel.Instance.SpawnInitial("Effect/Blood4", "prefabs");
        AssembleModel.Instance.SpawnInitial("Effect/Flash_Hit75", "prefabs");

        AssembleModel.Instance.SpawnInitial("PropBoxParticle", "prefabs");
        AssembleModel.Instance.SpawnInitial("PropStarParticle", "prefabs");

        AssembleModel.Instance.SpawnInitial("JumpAnim", "prefabs");

        AssembleModel.Instance.SpawnInitial("Prefab/Aimed", "prefabs");

        AssembleModel.Instance.SpawnInitial("Prefab/BoomerangShadow", "prefabs");

    }
}
