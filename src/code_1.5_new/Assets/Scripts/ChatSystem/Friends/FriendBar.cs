/*
 * Displays one friend row in the friend list and reacts to its buttons. Setting friendState,
 * level, friendName, HasGiveGift or IsInvited updates the matching sprite, text or button at once.
 * FriendManager creates the bars and sorts them by getState. Its InviteFriend broadcast switches
 * every bar between normal mode and invite mode. In invite mode, clicking the frame toggles this
 * friend in the manager's invite list. Delete, chat and gift clicks call FriendManager,
 * FriendPanelControl or raise static events.
 */
using UnityEngine;

public class FriendBar : MonoBehaviour
{
    FriendState _friendState;
    /// <summary>
    /// The setter first re-enables the chat button and only the Offline case hides it again.
    /// Unknown enum values get the offline look but keep chat visible.
    /// </summary>
    public FriendState friendState
    {
        get
        {
            return _friendState;
        }
        set
        {
            _friendState = value;
            chatBtn.gameObject.SetActive(true);
            switch (_friendState)
            {
                case FriendState.Online:
                    stateSprite.SetSprite("online");
                    stateSprite.color = new Color(1, 0.8f, 0.3f);
                    break;
                case FriendState.InGame:
                    stateSprite.SetSprite("inGame");
                    stateSprite.color = new Color(1, 0.8f, 0.3f);
                    break;
                case FriendState.Offline:
                    stateSprite.SetSprite("login");
                    stateSprite.color = new Color(0.7f, 0.7f, 0.7f);
                    chatBtn.gameObject.SetActive(false);
                    break;
                default:
                    stateSprite.SetSprite("login");
                    stateSprite.color = new Color(0.7f, 0.7f, 0.7f);
                    break;
            }
        }
    }
    /// <summary>
    /// Returns the enum's underlying integer. The comparer and FriendManager compare bars by this
    /// value, so it decides sort order and online counting.
    /// </summary>
    public int getState()
    {
        return (int)friendState;
    }
    /// <summary>
    /// Maps the server's integer to the enum: 0 Offline, 1 Online, 2 InGame, and any other value
    /// falls back to Offline.
    /// </summary>
    public void SetState(int state)
    {
        switch (state)
        {
            case 0:
                friendState = FriendState.Offline;
                break;
            case 1:
                friendState = FriendState.Online;
                break;
            case 2:
                friendState = FriendState.InGame;
                break;
            default:
                friendState = FriendState.Offline;
                break;
        }
    }

    string _friendName;
    public string friendName
    {
        get
        {
            return _friendName;
        }
        set
        {
            _friendName = value;
            nameText.text = _friendName;
        }
    }
    int _level;
    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
            // For example, level 12 is shown as "Lv.12".
            levelText.text = "Lv." + _level;
        }
    }

    public int friendListIndex;
    public long dbID;

    public TextMesh nameText;

    public tk2dSprite stateSprite;
    public tk2dTextMesh levelText;

    public tk2dUIItem frameBtn;
    public tk2dUIItem infoBtn;
    public tk2dUIItem deleteBtn;
    public tk2dUIItem chatBtn;
    public tk2dUIItem giftBtn;

    bool hasGiveGift = false;
    /// <summary>
    /// Setting it to true hides the gift button, so a friend can be gifted once until the bar is
    /// rebuilt with an older giftTime.
    /// </summary>
    public bool HasGiveGift
    {
        get
        {
            return hasGiveGift;
        }
        set
        {
            hasGiveGift = value;
            giftBtn.gameObject.SetActive(!hasGiveGift);
        }
    }
    public tk2dSprite BG;
    public tk2dSprite inviteSprite;
    bool isInvited = false;
    /// <summary>
    /// Marks this row as selected for a team invite by showing the invite sprite and switching the
    /// background between its two variants.
    /// </summary>
    public bool IsInvited
    {
        get
        {
            return isInvited;
        }
        set
        {
            isInvited = value;
            inviteSprite.renderer.enabled = isInvited;
            if (isInvited)
            {
                BG.SetSprite("FriendBarBG_1");
            }
            else
            {
                BG.SetSprite("FriendBarBG_0");
            }
        }
    }

    private SpriteRenderer headSprite;

    private void OnEnable()
    {
        frameBtn.OnClick += FrameBtnClick;
        infoBtn.OnClick += InfoBtnClick;
        deleteBtn.OnClick += DeleteBtnClick;
        chatBtn.OnClick += ChatBtnClick;
        giftBtn.OnClick += GiftBtnClick;
        // The static InviteFriend subscription is removed in OnDisable. Without that, a disabled
        // or destroyed bar would still receive broadcasts.
        FriendManager.InviteFriend += InviteEvent;
    }
    private void OnDisable()
    {
        frameBtn.OnClick -= FrameBtnClick;
        infoBtn.OnClick -= InfoBtnClick;
        deleteBtn.OnClick -= DeleteBtnClick;
        chatBtn.OnClick -= ChatBtnClick;
        giftBtn.OnClick -= GiftBtnClick;
        FriendManager.InviteFriend -= InviteEvent;
    }

    /// <summary>
    /// Runs on every invite-mode change. Entering invite mode hides the state, delete, chat and
    /// gift controls. Leaving it restores chat only for friends who are not Offline, and restores
    /// gift only if no gift was sent.
    /// </summary>
    private void InviteEvent(bool isInviting)
    {
        stateSprite.renderer.enabled = !isInviting;
        deleteBtn.gameObject.SetActive(!isInviting);
        if (friendState == FriendState.Offline || isInviting)
        {
            chatBtn.gameObject.SetActive(false);
        }
        else
        {
            chatBtn.gameObject.SetActive(true);
        }
        if (HasGiveGift || isInviting)
        {
            giftBtn.gameObject.SetActive(false);
        }
        else
        {
            giftBtn.gameObject.SetActive(true);
        }
        // Each mode change clears the selection look. IsInvited is only reset when it was set, so
        // its setter is not run needlessly.
        inviteSprite.renderer.enabled = false;
        BG.SetSprite("FriendBarBG_0");
        if (IsInvited == true)
        {
            IsInvited = false;
        }
    }
    private void FrameBtnClick()
    {
        JudgeInvite();
    }
    /// <summary>
    /// With isCtrl false this handles a user click. The click is ignored outside invite mode;
    /// otherwise it toggles the flag and adds or removes dbID in FriendManager's invite list. With
    /// isCtrl true only the flag is set, and the caller keeps inviteList itself.
    /// </summary>
    public void JudgeInvite(bool isCtrl = false, bool invited = false)
    {
        if (!isCtrl)
        {
            if (!FriendManager.instance.IsInviting)
            {
                return;
            }
            IsInvited = !IsInvited;
            FriendManager.instance.AddOrDeleteInvite(IsInvited, dbID);
        }
        else
        {
            IsInvited = invited;
        }
    }
    private void InfoBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
    }
    private void DeleteBtnClick()
    {
        // Only the request is sent here. The bar is destroyed when FriendManager receives the
        // DeleteFriend event. Hiding the button stops the request being sent twice.
        UISoundMgr.instance.PlayerBtnSound();
        FriendManager.instance.ReqDeleteFriend(dbID);

        deleteBtn.gameObject.SetActive(false);
    }
    private void ChatBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();

        // Raises SelectFriend with this friend's dbID and name, then closes the panel so chat can
        // continue with that receiver.
        FriendManager.TriggerSelectFriend(dbID, friendName);
        FriendPanelControl.instance.ClosePanel();
    }
    private void GiftBtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();

        // FriendManager also stamps the friend's giftTime with today, so a bar rebuilt later the
        // same day starts with the gift button hidden.
        FriendManager.instance.ReqFriendBless(dbID);
        HasGiveGift = true;
    }


}
