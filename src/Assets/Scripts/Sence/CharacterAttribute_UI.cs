/*
 * Unity component that fills one character's attribute panel and exposes itself through a static
 * instance set in Awake. Fresh writes the name sprite, a "current/base" text per attribute, three
 * star slots per attribute and the element icon and title, then shows or hides the name sprite
 * depending on unlock state. IsCharacterBuy later reads that visibility, so it reflects the most
 * recent Fresh call.
 */
using UnityEngine;
using System;

public class CharacterAttribute_UI : MonoBehaviour
{
    public static CharacterAttribute_UI instance;

    public tk2dSprite nameSprite;
    public tk2dSprite ElementSprite;
    public TextMesh[] attributeTexts;
    public tk2dSprite[] attributeStarSprite;
    public TextMesh OwnTitle;
    public tk2dUIItem PitchOnCharacter;

    /// <summary>
    /// One sprite id per star slot, captured in Awake, so Fresh can restore slots above a role's
    /// star count.
    /// </summary>
    private int[] defaultStarIds;

    // Use this for initialization
    private void Awake()
    {
        instance = this;
        defaultStarIds = new int[attributeStarSprite.Length];
        for (int k = 0; k < attributeStarSprite.Length; k++)
        {
            defaultStarIds[k] = attributeStarSprite[k].spriteId;
        }
    }

    /// <summary>
    /// roleAttributes supplies the numerator and roleDatas[0] the denominator of each text, and
    /// attribute i owns star slots i*3 to i*3+2.
    /// </summary>
    public void Fresh(RoleDataManager[] roleDatas, RoleAttribute roleAttributes)
    {
        switch (roleAttributes.characterID)
        {
            case GlobalData.IronManID:
                nameSprite.SetSprite("CharacterName_0");
                break;
            case GlobalData.CaptainAmericaID:
                nameSprite.SetSprite("CharacterName_1");
                break;
            case GlobalData.HulkID:
                nameSprite.SetSprite("CharacterName_2");
                break;
            case GlobalData.ThorID:
                nameSprite.SetSprite("CharacterName_3");
                break;
        }

        for (int i = 0; i < attributeTexts.Length; i++)
        {
            attributeTexts[i].text = roleAttributes.attributeInfos[i].ToString() + "/" + roleDatas[0].attributeInfos[i].ToString();
            attributeTexts[i].color = Color.white;
            if (i < 3)
            {
                // The child sprite is named by 3 minus the digit count of the star count, so 2
                // stars gives "1".length 1 and sprite "2".
                attributeTexts[i].transform.FindChild("StarSprite_2").GetComponent<tk2dSprite>().SetSprite((3 - roleAttributes.AttrStars[i].ToString().Length).ToString());
            }

            // Resets unlit slots: with 2 stars for attribute 1, slot 5 gets its default while
            // slots 3 and 4 are lit below.
            for (int j = roleAttributes.AttrStars[i]; j < 3 && i * 3 + j < attributeStarSprite.Length; j++)
            {
                attributeStarSprite[i * 3 + j].SetSprite(defaultStarIds[i * 3 + j]);
            }

            for (int j = 0; j < roleAttributes.AttrStars[i]; j++)
            {
                attributeStarSprite[i * 3 + j].SetSprite("star_1");

                // Scale is reset to 1 before any tween so repeated refreshes start from normal
                // size rather than a previously enlarged one.
                attributeStarSprite[i * 3 + j].transform.localScale = new Vector3(1, 1, 1);
                attributeStarSprite[i * 3 + j].scale = new Vector3(1, 1, 1);

                // Only attributes 3 and 4 animate their lit stars to double scale over 0.25
                // seconds.
                if (i == 3 || i == 4)
                {
                    System.Collections.Hashtable a = new System.Collections.Hashtable();

                    a.Add("scale", attributeStarSprite[i * 3 + j].scale * 2);
                    a.Add("time", 0.25f);
                    a.Add("looptype", iTween.LoopType.once);
                    Array easetypenum = Enum.GetValues(typeof(iTween.EaseType));
                    // The ease type is chosen by its position in the enum's declared value list.
                    a.Add("easeType", (iTween.EaseType)easetypenum.GetValue(22));
                    a.Add("name", "StarBig");

                    iTween.ScaleTo(attributeStarSprite[i * 3 + j].gameObject, a);
                }
            }
        }

        // Locked roles get the neutral icon and a hidden name, and the method returns before the
        // element switch; the hidden name is what makes IsCharacterBuy false.
        if (!roleAttributes.isUnlock)
        {
            ElementSprite.SetSprite("elementIcon_0");
            OwnTitle.text = "未获得";
            nameSprite.gameObject.SetActive(false);
            return;
        }

        nameSprite.gameObject.SetActive(true);
        switch (roleAttributes.element)
        {
            case ElementType.General:
                ElementSprite.SetSprite("elementIcon_0");
                OwnTitle.text = "已获得";
                break;
            case ElementType.Ice:
                OwnTitle.text = "冰";
                ElementSprite.SetSprite("elementIcon_1");
                break;
            case ElementType.Fire:
                OwnTitle.text = "火";
                ElementSprite.SetSprite("elementIcon_2");
                break;
            case ElementType.Thunder:
                OwnTitle.text = "雷";
                ElementSprite.SetSprite("elementIcon_3");
                break;
        }
    }

    public void PitchOnBtnClick()
    {
        // Forwards the element number currently shown by CharacterShow.
        CharacterShow.instance.JugeSelectCharacter(CharacterShow.instance.CurShowEleNum);
    }

    public bool IsCharacterBuy()
    {
        // activeInHierarchy also needs the parents active, so a hidden panel reports false even
        // for an unlocked role.
        return nameSprite.gameObject.activeInHierarchy ? true : false;
    }
}
