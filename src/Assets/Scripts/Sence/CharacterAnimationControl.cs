using UnityEngine;

//大厅、房间、关卡准备界面里展示的角色：换角色、服装、帽子、面饰、拖尾特效，播放站立与点击动画
public class CharacterAnimationControl : MonoBehaviour
{
    public enum CharacterType
    {
        none,
        click
    }

    public CharacterType characterType;

    private CharacterBodySprite body;
    private CharacterHeadSprite head;
    private CharacterHatSprite hat;
    private CharacterFaceSprite face;
    private CharacterSpriteAnimationHelper helper;
    private ParticleSystem effect;
    /// <summary>
    /// Starts true so a new trail is visible; once ShowEffect(false) is called, trails created
    /// later also stay hidden.
    /// </summary>
    private bool effectShown = true;

    void Awake()
    {
        body = GetComponentInChildren<CharacterBodySprite>();
        head = GetComponentInChildren<CharacterHeadSprite>();
        hat = GetComponentInChildren<CharacterHatSprite>();
        face = GetComponentInChildren<CharacterFaceSprite>();
        helper = GetComponent<CharacterSpriteAnimationHelper>();
        tk2dUIItem item = GetComponent<tk2dUIItem>();
        if (item != null)
        {
            item.OnClick += OnCharacterClick;
        }
    }

    //展示第 num 个角色
    public void SetCharacterNum(int num)
    {
        ChangeCharacter(num);
    }

    public void InitCharacter(int roleID, int cloth, int faceAccessory, int headAccessory, int exhaust)
    {
        // Each Change call reloads its own sprites, so the body is reloaded again once the cloth
        // is set.
        ChangeCharacter(roleID);
        ChangeClothes(cloth);
        ChangeFaces(faceAccessory);
        ChangeHats(headAccessory);
        ChangeEffects(exhaust);
    }

    public void ChangeCharacter(int roleID)
    {
        body.baseCharacterID = (BaseCharacterID)roleID;
        head.baseCharacterID = (BaseCharacterID)roleID;
        body.Reload();
        head.Reload();
    }

    public void ChangeClothes(int id)
    {
        body.clothID = (ClothID)id;
        body.Reload();
    }

    public void ChangeHats(int id)
    {
        hat.headAccessoryID = (HeadAccessoryID)id;
        hat.Reload();
    }

    public void ChangeFaces(int id)
    {
        face.faceAccessoryID = (FaceAccessoryID)id;
        face.Reload();
    }

    //脚下的拖尾特效，Null 为不带
    public void ChangeEffects(int id)
    {
        // The old trail is removed first, so a switch never leaves two, and Null only removes it.
        if (effect != null)
        {
            Destroy(effect.gameObject);
            effect = null;
        }
        if ((ExhaustAccessoryID)id != ExhaustAccessoryID.Null)
        {
            // The id must be present in both the Exhausts and the costumeExhaustData tables.
            effect = Instantiate(ResourceLoading.GetInstance().Exhausts[(ExhaustAccessoryID)id]) as ParticleSystem;
            effect.transform.parent = transform;
            effect.transform.localPosition = Singleton<LoadingResources>.Instance.costumeExhaustData[(ExhaustAccessoryID)id].inital_pos;
            effect.gameObject.SetActive(effectShown);
        }
    }

    public void ShowEffect(bool show)
    {
        effectShown = show;
        if (effect != null)
        {
            effect.gameObject.SetActive(show);
        }
    }

    //animIndex：0 站立，1~4 点头/头部动作/点身体/身体动作（tapIndex 为其样式），5~8 表情；backToStand：放完回到站立
    public void ChangeAnimation(int animIndex, bool backToStand, int tapIndex)
    {
        if (helper == null)
        {
            return;
        }
        // Cleared first, so an earlier clip's completion cannot reset this new animation to
        // standing.
        helper.animationCompleteDelegate = null;
        switch (animIndex)
        {
            case 1:
                helper.SetAnimationToHeadTap(tapIndex);
                break;
            case 2:
                helper.SetAnimationToHeadTapAnim(tapIndex);
                break;
            case 3:
                helper.SetAnimationToBodyTap(tapIndex);
                break;
            case 4:
                helper.SetAnimationToBodyTapAnim(tapIndex);
                break;
            case 5:
                helper.SetAnimationToExpressionNormal();
                break;
            case 6:
                helper.SetAnimationToExpressionItem();
                break;
            case 7:
                helper.SetAnimationToExpressionMount();
                break;
            case 8:
                helper.SetAnimationToExpressionDeath();
                break;
            // 0 and any index outside 1 to 8 show standing and return before backToStand is
            // applied.
            default:
                helper.SetAnimationToStanding();
                return;
        }
        if (backToStand)
        {
            helper.animationCompleteDelegate = ResetAnimation;
        }
    }

    public void ResetAnimation()
    {
        ChangeAnimation(0, false, 0);
    }

    //点一下角色：房间里经房间广播给所有人，可点的（大厅）自己播放
    void OnCharacterClick()
    {
        // Random.Range with ints excludes the maximum, so animIndex is 1 to 4 and tapIndex is 1 or
        // 2.
        int animIndex = Random.Range(1, 5);
        int tapIndex = Random.Range(1, 3);
        // Inside a room the click always goes to the room, even when characterType is none.
        RoomPlayerObj room = transform.parent != null ? transform.parent.GetComponent<RoomPlayerObj>() : null;
        if (room != null)
        {
            room.CharacterClick(animIndex, tapIndex);
        }
        else if (characterType == CharacterType.click)
        {
            ChangeAnimation(animIndex, true, tapIndex);
        }
    }
}
