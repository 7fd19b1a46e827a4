/*
 * One day cell of the sign-in grid. PrmSignIn spawns it and calls SetState, SetIndex and SetAward;
 * a click sends the stored index back to PrmSignIn.instance. Each SetState call with 1 or 2 raises
 * the promotion's CompleteNum by one.
 */
using UnityEngine;

public class PrmSignInBtn : MonoBehaviour {
    public tk2dSprite mask;
    public tk2dSprite BtnBG;
    public tk2dSprite checkSprite;
    public tk2dSprite AwardSprite;
    public TextMesh AwardNumText;
    public tk2dUIItem btn;

    int Index;

    void OnEnable()
    {
        btn.OnClick += BtnClick;
    }

    void OnDisable()
    {
        btn.OnClick -= BtnClick;
    }
    /// <summary>
    /// State 3 shows the mask and check mark; 0, 1 and 2 hide both, and 1 and 2 also count toward
    /// CompleteNum. Any other value changes nothing.
    /// </summary>
    public void SetState(int state)
    {
        switch (state)
        {
            case 0:
                mask.renderer.enabled = false;
                checkSprite.renderer.enabled = false;
                break;
            case 1:
                mask.renderer.enabled = false;
                checkSprite.renderer.enabled = false;
                PrmSignIn.instance.CompleteNum++;
                break;
            case 2:
                mask.renderer.enabled = false;
                checkSprite.renderer.enabled = false;
                PrmSignIn.instance.CompleteNum++;
                break;
            case 3:
                mask.renderer.enabled = true;
                checkSprite.renderer.enabled = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Types 1 to 3 pick the coin, diamond or manual icon, and any other type a gift box. The count
    /// text is only written for amounts above 1, so an amount of 1 keeps the prefab's text.
    /// </summary>
    public void SetAward(int type, int num = 0)
    {
        switch (type)
        {
            case 1: AwardSprite.SetSprite("coin"); break;
            case 2: AwardSprite.SetSprite("diamond"); break;
            case 3: AwardSprite.SetSprite("manual"); break;
            default: AwardSprite.SetSprite("GiftBox_big"); break;
        }
        if (num > 1)
        {
            AwardNumText.text = num.ToString();
        }
    }
    public void SetIndex(int index)
    {
        Index = index;
    }

    void BtnClick()
    {
        UISoundMgr.instance.PlayerBtnSound();
        PrmSignIn.instance.SignInCubeBtnClick(Index);
    }
}
