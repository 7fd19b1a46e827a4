/*
 * Builds the player roster of the PVP loading screen. Four pooled cards are spawned once and
 * parked under a storage transform. Each of the first four entries in the server's player list
 * then takes the card and seat of its own index, is filled with its data and gets an occupied
 * background. Progress strings from the PVPLoading event go to the card whose DBID matches, and
 * leaving players return their cards to storage. Other scripts read the owner flag and robot DBIDs
 * through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVPLoadCreateCharacter : MonoBehaviour
{
    public PVPLoadPlayerObj roomPlayerPrefab;
    public Transform tempStoragePos;

    /// <summary>
    /// Both arrays are indexed by seat. tempStorages holds all four cards once CreatePlayerObjs has
    /// run, while roomPlayerObjs holds a card only while that seat is occupied and is null
    /// otherwise.
    /// </summary>
    private PVPLoadPlayerObj[] tempStorages = new PVPLoadPlayerObj[4];
    private PVPLoadPlayerObj[] roomPlayerObjs = new PVPLoadPlayerObj[4];

    public Transform[] roomPlayerPos = new Transform[4];

    private int IndexOfme;

    private long dbidOfme;

    private List<long> robotDbid = new List<long>();
    /// <summary>
    /// playersDbid is filled in seat order, so its index equals the seat index that
    /// GetPlayerProgress uses.
    /// </summary>
    private List<long> playersDbid = new List<long>();

    private bool isRoomOwner;

    public static PVPLoadCreateCharacter instance;

    /// <summary>
    /// The order of these steps matters. The pool must exist before CreatePlayerObjs spawns from
    /// it, and dbidOfme and isRoomOwner must be set before LoadPlayer marks the local player and
    /// collects robots.
    /// </summary>
    void Awake()
    {
        instance = this;

        ScreenAdaptation();

        roomPlayerPrefab.CreatePool();

        dbidOfme = KBEMgr.Instance.GetDBID();

        if (KBEMgr.Instance.PVPSystem.MasterDBID == dbidOfme)
        {
            isRoomOwner = true;
        }

        CreatePlayerObjs();

        LoadPlayer(KBEMgr.Instance.PVPSystem.GetPlayerInfoList());
    }

    /// <summary>
    /// 屏幕适配
    /// </summary>
    private void ScreenAdaptation()
    {
        // For example, an offset of 0.5 adds 0.05 to the x and y scale of the seats' parent and
        // lifts the grandparent by 0.1. An offset of -0.5 subtracts 0.05 and lifts it by 0.125,
        // and zero changes nothing.
        float screenOffset = UISceneManager.screenOffsetScale;
        if (screenOffset > 0f)
        {
            roomPlayerPos[0].transform.parent.localScale += new Vector3(0.1f, 0.1f, 0f) * screenOffset;
            roomPlayerPos[0].transform.parent.parent.localPosition += Vector3.up * 0.2f * screenOffset;
        }
        else if (screenOffset < 0f)
        {
            screenOffset = -screenOffset;
            roomPlayerPos[0].transform.parent.localScale -= new Vector3(0.1f, 0.1f, 0f) * screenOffset;
            roomPlayerPos[0].transform.parent.parent.localPosition += Vector3.up * 0.25f * screenOffset;
        }
    }
    void OnEnable()
    {
        PVPSystem.PVPLoading += this.GetPlayerProgress;
    }

    void OnDisable()
    {
        PVPSystem.PVPLoading -= this.GetPlayerProgress;
    }

    public bool GetRoomOwner()
    {
        return isRoomOwner;
    }

    public List<long> GetRobotDBID()
    {
        return robotDbid;
    }

    /// <summary>
    /// 创建人物预制
    /// </summary>
    private void CreatePlayerObjs()
    {
        for (int i = 0; i < 4; i++)
        {
            tempStorages[i] = roomPlayerPrefab.Spawn();
            tempStorages[i].name = "Player_" + i;
            tempStorages[i].transform.parent = tempStoragePos;
            tempStorages[i].transform.localPosition = Vector3.zero;
            tempStorages[i].transform.localEulerAngles = Vector3.zero;
            tempStorages[i].transform.localScale = Vector3.one;
        }
    }


    /// <summary>
    /// 回收预制
    /// </summary>
    private void RecoveryPlayerObj(int index)
    {
        // Clearing the seat entry marks the seat as empty. The card is then reset under storage
        // with an identity transform so it can be placed on its seat again later.
        roomPlayerObjs[index] = null;

        tempStorages[index].transform.parent = tempStoragePos;
        tempStorages[index].transform.localPosition = Vector3.zero;
        tempStorages[index].transform.localEulerAngles = Vector3.zero;
        tempStorages[index].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 加载玩家
    /// </summary>
    private void LoadPlayer(List<KBEPVPPlayerInfo> playersList)
    {
        int playerIndex = 0;
        for (int i = 0; i < playersList.Count; i++)
        {
            KBEPVPPlayerInfo playerInfo = playersList[i];
            playerIndex = i;

            // Players beyond the fourth are skipped, including the DBID bookkeeping, which keeps
            // playersDbid aligned with the seats.
            if (playerIndex >= 4) continue;
            roomPlayerObjs[playerIndex] = tempStorages[playerIndex];
            roomPlayerObjs[playerIndex].transform.parent = roomPlayerPos[playerIndex];
            roomPlayerObjs[playerIndex].transform.localPosition = Vector3.zero;
            roomPlayerObjs[playerIndex].transform.localEulerAngles = Vector3.zero;
            roomPlayerObjs[playerIndex].transform.localScale = Vector3.one;

            roomPlayerObjs[playerIndex].roleID = (int)playerInfo.mCharacter.baseCharacterID;
            roomPlayerObjs[playerIndex].clothID = (int)playerInfo.mCharacter.currentCloth;
            roomPlayerObjs[playerIndex].faceAccessoryID = (int)playerInfo.mCharacter.currentFace;
            roomPlayerObjs[playerIndex].headAccessoryID = (int)playerInfo.mCharacter.currentHead;
            roomPlayerObjs[playerIndex].mountID = (int)playerInfo.mMount.mountId;
            roomPlayerObjs[playerIndex].playerLevel = playerInfo.mCharacter.level;
            roomPlayerObjs[playerIndex].playerName = playerInfo.mName;
            roomPlayerObjs[playerIndex].DBID = playerInfo.mDbid;
            roomPlayerObjs[playerIndex].pvpCredit = playerInfo.mPoint;

            playersDbid.Add(roomPlayerObjs[playerIndex].DBID);
            // Negative DBIDs are treated as robots, and only the owner collects them, so only the
            // owner reports their progress. If no DBID matches dbidOfme, IndexOfme stays at 0.
            if (isRoomOwner && roomPlayerObjs[playerIndex].DBID < 0)
                robotDbid.Add(roomPlayerObjs[playerIndex].DBID);

            if (dbidOfme == roomPlayerObjs[playerIndex].DBID)
            {
                roomPlayerObjs[playerIndex].isPlayer = true;
                IndexOfme = playerIndex;
            }
            else
            {
                roomPlayerObjs[playerIndex].isPlayer = false;
            }
            roomPlayerObjs[playerIndex].InitPlayerInfo();
            roomPlayerPos[playerIndex].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_1");
        }
    }

    //玩家退出
    public void onLeaveRoom(uint plot)
    {
        // If the leaving slot is this client's own, every occupied seat is cleared and shown empty
        // with CharacterBG_0; otherwise only that slot is cleared.
        if (plot == IndexOfme)
        {
            for (int i = 0; i < roomPlayerObjs.Length; i++)
            {
                if (roomPlayerObjs[i] != null)
                {
                    RecoveryPlayerObj(i);
                    roomPlayerPos[i].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_0");
                }
            }
        }
        else
        {
            if (roomPlayerObjs[plot] != null)
            {
                RecoveryPlayerObj((int)plot);
                roomPlayerPos[plot].FindChild("BG").GetComponent<tk2dSprite>().SetSprite("CharacterBG_0");
            }
        }
    }

    //收到玩家加载进度
    public void GetPlayerProgress(string progressStr)
    {
        // Expects "dbid,progress": for example, "-3,45" sets the card in the seat of DBID -3 to
        // 45. Unknown DBIDs are ignored, and text that is not two numbers throws from the indexing
        // or the Parse calls.
        string[] progresses = progressStr.Split(',');

        long dbid = long.Parse(progresses[0]);
        int progress = int.Parse(progresses[1]);

        if (playersDbid.Contains(dbid))
        {
            roomPlayerObjs[playersDbid.IndexOf(dbid)].Progress = progress;
        }
    }
}
