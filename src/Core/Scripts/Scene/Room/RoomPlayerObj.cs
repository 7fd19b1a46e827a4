/*
 * Holds one room seat's player data and turns it into visuals. RoomPlayerManager fills the public
 * fields and flags, then calls InitPlayerInfo. InitPlayerInfo writes the name, level and credit
 * text, picks the mount and PVP rank sprites, builds the character model and applies the room
 * state. SetState is also called on each seat when the room state changes, and it decides whether
 * the owner label and kick button show.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 房间内 玩家对象
///       需要储存所有的 角色信息 加载角色
/// </summary>
public class RoomPlayerObj : MonoBehaviour
{
    bool _isPlayer;
    public int roomPlot;//在房间内的位置
    public int roleID;//角色ID
    public int clothID;//服装ID
    public int faceAccessoryID;//脸部装饰物ID
    public int headAccessoryID;//头部装饰物ID

    public int mountID = 1;//坐骑ID
    public int playerLevel = 1;//角色等级
    public int pvpCredit = 0;//角色积分
    public int roleLevel = 0;//角色战斗力
    public string playerName = string.Empty;//角色名字

    public long DBID;

    bool _isFriend;
    public tk2dSprite pvpCreditLevelNameSprite;//pvp 积分 级位 文字
    public tk2dSprite pvpCreditLevelNumSprite;//pvp 积分 级位


    public tk2dSprite roomOwnerSprite;//房主标签     
    public TextMesh playerNameText;//玩家姓名
    public TextMesh roleLevelText;//对象等级
    public tk2dSprite mountSprite;// 坐骑

    public tk2dSprite FrameSprite;//角色框

    public tk2dUIItem kickFriendBtn;// 删除按钮
    public CharacterAnimationControl roleObj;

    public bool isFriend
    {
        get
        {
            return _isFriend;
        }
        set
        {
            _isFriend = value;
        }
    }

    /// <summary>
    /// Defaults to true until RoomPlayerManager sets it when seating a player.
    /// </summary>
    bool _isRoomOwner = true;
    public bool isRoomOwner
    {
        get
        {
            return _isRoomOwner;
        }
        set
        {
            _isRoomOwner = value;
        }
    }

    public bool isPlayer
    {
        get
        {
            return _isPlayer;
        }
        set
        {
            // Setting the flag also swaps the seat frame: BGFrame_1 for the local player,
            // BGFrame_0 otherwise.
            _isPlayer = value;
            // 选择角色 或者自己的时候
            if (_isPlayer)
            {
                FrameSprite.SetSprite("BGFrame_1");
            }
            else
            {
                FrameSprite.SetSprite("BGFrame_0");
            }
        }
    }

    void Awake()
    {
        StartCoroutine(SetLayer());
    }

    /// <summary>
    /// The frame and kick button draw lowest (-4), the owner label and shadow at -3, and the name,
    /// level and mount at 0. The body, head, face and hat parts use 1 to 4, so each later part
    /// draws over the earlier ones.
    /// </summary>
    IEnumerator SetLayer()
    {
        FrameSprite.SortingOrder = -4;
        kickFriendBtn.transform.FindChild("Sprite").GetComponent<tk2dSprite>().SortingOrder = -4;
        roomOwnerSprite.SortingOrder = -3;
        mountSprite.SortingOrder = 0;
        playerNameText.GetComponent<Renderer>().sortingOrder = 0;
        roleLevelText.GetComponent<Renderer>().sortingOrder = 0;
        roleObj.transform.FindChild("Shadow").GetComponent<Renderer>().sortingOrder = -3;
        // The character part renderers are set one frame after the rest.
        yield return 1;
        roleObj.transform.FindChild("BodyAnimatedLWFSprite").GetComponent<Renderer>().sortingOrder = 1;
        roleObj.transform.FindChild("HeadAnimatedLWFSprite").GetComponent<Renderer>().sortingOrder = 2;
        roleObj.transform.FindChild("FaceAnimatedLWFSprite").GetComponent<Renderer>().sortingOrder = 3;
        roleObj.transform.FindChild("HatAnimatedLwfSprite").GetComponent<Renderer>().sortingOrder = 4;
    }

    void OnEnable()
    {
        kickFriendBtn.OnClick += KickFriendBtnClick;
    }

    void OnDisable()
    {
        kickFriendBtn.OnClick -= KickFriendBtnClick;
    }

    /// <summary>
    /// 初始化角色 装扮
    /// </summary>
    public void InitPlayerInfo()
    {
        playerNameText.text = playerName;
        // For example, level 5 with 1200 credit shows "Lv. 5   积分: 1200".
        roleLevelText.text = "Lv. " + playerLevel + "   积分: " + pvpCredit;
        // Mount sprites are zero-based, so mountID 3 selects "Pet_2".
        mountSprite.SetSprite("Pet_" + (mountID - 1));

        int credit = AccountInformation.GetPvpCreditDan(pvpCredit);
        int creditLevel = AccountInformation.GetPvpCreditDanLevel(pvpCredit);
        pvpCreditLevelNameSprite.SetSprite("levelText_" + credit);
        // Ranks 0–4 show a number sprite such as "levelNum_2_3" for rank 2, level 3; higher ranks
        // hide that renderer.
        if (credit < 5)
        {
            pvpCreditLevelNumSprite.SetSprite("levelNum_" + credit + "_" + creditLevel);
        }
        else
        {
            pvpCreditLevelNumSprite.renderer.enabled = false;
        }

        roleObj.InitCharacter(roleID, clothID, faceAccessoryID, headAccessoryID, 0);
        SetState(RoomControl.instance.RoomState);
    }

    void AddFriendBtnClick()
    {
        FriendAddManager.instance.ReqAddFriend(DBID);
    }

    void KickFriendBtnClick()
    {
        // Asks the server to remove this seat's player from the team, identified by DBID.
        KBEMgr.Instance.reqSubFriendToTeam(DBID);
    }

    public void CharacterClick(int animIndex, int tapIndex)
    {
        // Forwards the tap with this seat's index so RoomControl knows which character was tapped.
        RoomControl.instance.TriggerCharacterClick(roomPlot, animIndex, tapIndex);
    }

    public void SetState(ROOMSTATE state)
    {
        // The none state leaves the current visuals as they are.
        if (state == ROOMSTATE.none)
        {

            return;
        }
        else if (state == ROOMSTATE.readyMatch)
        {
            // The owner label shows only on the owner's seat; the kick button shows only when the
            // local player owns the room and this seat is not the owner.
            roomOwnerSprite.renderer.enabled = _isRoomOwner;
            if (RoomControl.instance.isRoomOwner && !isRoomOwner)
            {
                kickFriendBtn.gameObject.SetActive(true);
            }
            else
            {
                kickFriendBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            // Any state other than none and readyMatch, such as matching, hides both the owner
            // label and the kick button.
            roomOwnerSprite.renderer.enabled = false;
            kickFriendBtn.gameObject.SetActive(false);
        }
    }

}
