// The start: UIScene's lobby figure (screen 0) and character screen (1) with its panels: character, attributes, clothes, pets, eggs and the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    static void CharacterScreen(UISceneManager ui)
    {
        // the lobby's buttons find the manager on the screen itself; panels: 0 character show, 1 attributes, 2 clothes, 3 pets, 4 eggs
        CharacterSenceManager character = ui.Sences[1].gameObject.AddComponent<CharacterSenceManager>();
        B.Array(character, "CharacterPanels", 5);
        Transform[] p = character.CharacterPanels;
        foreach (Transform panel in p)
        {
            panel.gameObject.AddComponent<SenceModuleMove>();
        }
        B.Fill(character, 0);

        // CharacterShow and ScrollViewSlide_zh share the panel (GetComponent<ScrollViewSlide_zh>, GetComponent<SenceModuleMove>); the figures sit in Content
        CharacterShow show = p[0].gameObject.AddComponent<CharacterShow>();
        ScrollViewSlide_zh scroll = p[0].gameObject.AddComponent<ScrollViewSlide_zh>();
        B.Fill(show, 0);
        scroll.Content = show.CharacterTrans;
        B.Fill(scroll, 0);
        B.Kids(show, "CharacterSelect", "InfoBar", "SelectHead");
        Figure(show.CharacterPrefab);
        B.Kids(show.UnlockPanel, "HeadSprite:tk2dSprite", "NameSprite:tk2dSprite");
        B.Kids(scroll.HeadBtnPre, "Level:tk2dSprite");
        Renderers(scroll.hasPitchOnTrans, scroll.clickPitchOnTrans, scroll.ClickArea);
        scroll.HeadBtnPre.gameObject.AddComponent<tk2dSprite>();

        CharacterAttribute_UI attr = On<CharacterAttribute_UI>(p[1]);
        Renderers(attr.CharacterLevelText);
        for (int i = 0; i < 4; i++)
        {
            Under(attr, "Attribute/Bars/Attribute_" + i, "NumText:TextMesh", "NextNumText:TextMesh", "AttributeName:TextMesh", "Arrow:tk2dSprite", "MaxSprite:tk2dSprite");
        }
        for (int i = 0; i < 6; i++)
        {
            Under(attr, "SixSkills/Scroll/Content/Skill_" + i, ":tk2dUIItem", "SkillSprite:tk2dSprite", "SkillLevelText:tk2dTextMesh", "SkillName:TextMesh", "Introduce:TextMesh",
                "UpgradeBtn:tk2dUIItem", "UpgradeBtn/BtnSprite:tk2dSprite", "UpgradeBtn/PriceUnit:tk2dSprite", "UpgradeBtn/PriceUnit/Num:tk2dTextMesh", "SkillMaxText", "SkillMaxSprite");
        }
        B.Kids(attr, "SixSkills/Scroll/Content/SkillInfo/Info:TextMesh");
        Price(attr.BuyCharacterBtn);
        Price(attr.AttributeUpgradeBtn);

        // clothes: the four lists are ClothesPanelObjs[0..3] (GetComponent<ClothesManager>()…), each with its default item _0
        ClothesSceneManager clothes = B.Add<ClothesSceneManager>(p[2], "Clothes");
        B.Array(clothes, "ClothesPanelObjs", 4);
        B.Array(clothes, "SwitchButton", 4);
        B.Array(clothes, "btnBG", 4);
        foreach (tk2dUIItem b in clothes.SwitchButton)
        {
            b.gameObject.AddComponent<tk2dSprite>();
        }
        B.Fill(clothes, 0);
        GameObject[] lists = clothes.ClothesPanelObjs;
        // a cloth item is its own button
        ClothesManager cloth = lists[0].AddComponent<ClothesManager>();
        cloth.ClothesPrefab = B.Add<ClothItem>(show.CharacterPrefab.transform.parent, "ClothesPrefab");
        foreach (ClothItem c in new[] { cloth.ClothesPrefab, B.Add<ClothItem>(cloth.transform, "Clothes_0") })
        {
            c.itemBtn = c.gameObject.AddComponent<tk2dUIItem>();
            B.Fill(c, 0);
            c.img.name = "Img";
        }
        B.Fill(cloth, 0);
        Cell(On<HatsManager>(lists[1].transform).HatPrefab, B.Add<tk2dUIItem>(lists[1].transform, "Hat_0"));
        Cell(On<FacesManager>(lists[2].transform).FacePrefab, B.Add<tk2dUIItem>(lists[2].transform, "Face_0"));
        Cell(On<EffectsManager>(lists[3].transform).EffectPrefab, B.Add<tk2dUIItem>(lists[3].transform, "Effect_0"));

        // pets and eggs keep their data through MountSystemManager; PetManager drives this panel's PetAnimationControl; petAniPres[type] are the mounts (type = MOUNTID - 1) with the LWF sprite on themselves
        B.Add<MountSystemManager>(ui.Sences[1], "MountSystem");
        PetAnimationControl petAni = B.Add<PetAnimationControl>(p[3], "PetAnimation");
        Transform prefabs = show.CharacterPrefab.transform.parent;
        for (int i = 0; i < 8; i++)
        {
            MountScriptLWF m = B.Add<MountScriptLWF>(prefabs, "petAniPres_" + i);
            m.mountID = (MOUNTID)(i + 1);
            m.lwfSprite = m.gameObject.AddComponent<LWFPlayerAnimatedSprite>();
            B.Kids(m, "Shadow:MeshRenderer", "Boom:ParticleSystem", "Fire:ParticleSystem");
        }
        B.Array(petAni, "petAniPres", 8);
        B.Fill(petAni, 0);
        petAni.carSheelPre.gameObject.AddComponent<LWFPlayerAnimatedSprite>();
        petAni.tankShellEffectPre.gameObject.AddComponent<MeshRenderer>();
        PetAttribute petAttr = On<PetAttribute>(B.Child(p[3], "PetAttribute").transform);
        B.Array(petAttr, "SkillMaxSprites", 2);
        Renderers(petAttr.PetNameText);
        for (int i = 0; i < 4; i++)
        {
            Under(petAttr, "Attribute/Attribute_" + i, "NameText:TextMesh", "NumText:TextMesh", "NextNumText:TextMesh", "Arrow:tk2dSprite", "MaxSprite:tk2dSprite");
        }
        B.Kids(petAttr, "Skill/SkillInfo/SkillName:TextMesh", "Skill/SkillInfo/Introduce:TextMesh");
        B.Kids(petAttr.PetMainSkillSprite, "SkillLevelText:tk2dTextMesh");
        Price(petAttr.AttriUpGradeBtn);
        Price(petAttr.SkillUpGradeBtn);
        PetManager pets = B.Add<PetManager>(p[3], "Pet");
        pets.petAni = petAni;
        B.Fill(pets, 0);
        Renderers(pets.selectPetFrame, pets.pitchOnPetFrame, pets.pitchOnTextSprite, pets.clickPitchOnTrans);

        // eggs: an egg counts its hatch time on itself (GetComponent<EggHatchTimer>)
        EggManager eggs = B.Script<EggManager>(p[4], "Egg");
        B.Fill(eggs.eggItemPre.gameObject.AddComponent<EggHatchTimer>(), 0);
        EggInfoManager eggInfo = B.Add<EggInfoManager>(p[4], "EggInfo");
        B.Array(eggInfo, "BuyEggBtns", 3);
        B.Array(eggInfo, "eggPriceSprites", 3);
        B.Array(eggInfo, "eggPriceTexts", 3);
        B.Fill(eggInfo, 0);
        B.Array(eggInfo.eggBreakAniPre, "lights", 5);
    }

    /// <summary>The lobby (screen 0): its figure and the level hint panel; it starts after the pet list, whose first pet is shown in the lobby before the lobby shows its level.</summary>
    static void MainScreen(UISceneManager ui)
    {
        MainSenceManager main = B.Script<MainSenceManager>(ui.Sences[0], "Main");
        Figure(main.CharacterPre);
        B.Kids(main.LevelHintPanel, "MaskBG:tk2dSprite", "Panel");
        tk2dUIItem notice = B.Add<tk2dUIItem>(main.transform, "NoticeBtn");
        notice.sendMessageTarget = main.gameObject; // the inspector's "on click" message
        notice.SendMessageOnClickMethodName = "NoticeBtnClick";
        // the buy windows: 1 confirm (btn_1 buy, btn_2 cancel), 2 "too little" (btn_3 to the shop), 3 bought (btn_4 close); hidden until used
        ConfirmManager_ZalviLio confirm = B.Script<ConfirmManager_ZalviLio>(ui.transform, "Confirm");
        B.Kids(confirm.windows_2.transform, "InfoText:TextMesh");
        GameObject[] w = { confirm.windows_1, confirm.windows_1, confirm.windows_2, confirm.windows_3 };
        tk2dUIItem[] btns = { confirm.btn_1, confirm.btn_2, confirm.btn_3, confirm.btn_4 };
        for (int i = 0; i < 4; i++)
        {
            btns[i].transform.parent = w[i].transform;
            w[i].SetActive(false);
        }
    }

    /// <summary>The script on an existing object (a panel, a list), its references filled.</summary>
    static T On<T>(Transform t) where T : MonoBehaviour
    {
        T mb = t.gameObject.AddComponent<T>();
        B.Fill(mb, 0);
        return mb;
    }

    /// <summary>A shown character: shadow and the LWF sprites of body, head, face and hat.</summary>
    static void Figure(CharacterAnimationControl c)
    {
        const string lwf = ":MeshRenderer:LWFPlayerAnimatedSprite:";
        B.Kids(c, "Shadow:MeshRenderer", "BodyAnimatedLWFSprite" + lwf + "CharacterBodySprite", "HeadAnimatedLWFSprite" + lwf + "CharacterHeadSprite",
            "FaceAnimatedLWFSprite" + lwf + "CharacterFaceSprite", "HatAnimatedLwfSprite" + lwf + "CharacterHatSprite");
    }

    /// <summary>Costume list cells (template and default): picture, name, lock.</summary>
    static void Cell(params tk2dUIItem[] items)
    {
        foreach (tk2dUIItem item in items)
        {
            B.Kids(item, "Img:tk2dSprite", "Name:TextMesh", "Lock:tk2dSprite");
        }
    }

    /// <summary>A buy/upgrade button: its button sprite and price.</summary>
    static void Price(tk2dUIItem btn)
    {
        B.Kids(btn, "BtnSprite/Sprite:tk2dSprite", "PriceUnit:tk2dSprite", "PriceUnit/Num:tk2dTextMesh");
    }

    /// <summary>B.Kids under the path dir (":Type" puts the component on dir itself).</summary>
    static void Under(Component c, string dir, params string[] kids)
    {
        foreach (string k in kids)
        {
            B.Kids(c, dir + (k[0] == ':' ? "" : "/") + k);
        }
    }

    static void Renderers(params Component[] cs)
    {
        foreach (Component c in cs)
        {
            c.gameObject.AddComponent<MeshRenderer>();
        }
    }
}
