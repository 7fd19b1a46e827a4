/*
 * One pending friend-request row. dbID and applyerName are set from outside. The buttons answer
 * through FriendApplyManager with 1 to accept or 0 to refuse. applyerName is write-only and only
 * updates nameText.
 */
using UnityEngine;

//好友申请条：显示申请人，同意/拒绝
public class FriendApplyBar : MonoBehaviour
{
    public TextMesh nameText;
    public tk2dUIItem acceptBtn;
    public tk2dUIItem refuseBtn;
    public long dbID;

    public string applyerName
    {
        set { nameText.text = value; }
    }

    void OnEnable()
    {
        acceptBtn.OnClick += AcceptBtnClick;
        refuseBtn.OnClick += RefuseBtnClick;
    }

    void OnDisable()
    {
        acceptBtn.OnClick -= AcceptBtnClick;
        refuseBtn.OnClick -= RefuseBtnClick;
    }

    void AcceptBtnClick()
    {
        FriendApplyManager.instance.ResponseAddFriendReq(dbID, 1);
    }

    void RefuseBtnClick()
    {
        FriendApplyManager.instance.ResponseAddFriendReq(dbID, 0);
    }
}
