// The start: UIScene's task (2), settings (3), shop (4), chapter (5) and level-ready (6) screens and the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    static void OtherScreens(UISceneManager ui)
    {
        // 2: tab 0 daily, tab 1 growth; a task bar per task
        TaskSenceManager task = B.Script<TaskSenceManager>(ui.Sences[2], "Task");
        B.Array(task, "TaskBtnHeads", 2);
        B.Array(task, "TaskContents", 2);
        foreach (tk2dUIItem head in task.TaskBtnHeads)
        {
            head.gameObject.AddComponent<tk2dSprite>();
        }
        B.Kids(task.taskBarPre, "Explain:TextMesh", "Schedule:TextMesh", "Award:TextMesh", "GetBtn:tk2dUIItem");
        B.Script<GrowthTaskManager>(ui.Sences[2], "Task/Growth");
        B.Script<DailyActiveManager>(ui.Sences[2], "Task/Daily");

        // 3: on the screen itself, so that its parent's AudioSource is the BGM it sets
        SettingSenceManager setting = B.Script<SettingSenceManager>(ui.transform, "Sences_3");
        foreach (tk2dUIScrollbar s in new[] { setting.MusicSlider, setting.SoundSlider })
        {
            s.barUIItem = B.Add<tk2dUIItem>(s.transform, "Bar");
            s.thumbBtn = B.Add<tk2dUIItem>(s.transform, "Thumb");
            s.SendMessageTarget = setting.gameObject; // the inspector's "on scroll" message
            s.SendMessageOnScrollMethodName = "SetSliderVolume";
        }
        B.Kids(setting.MusicCheckBtn, "Check:tk2dSprite");
        B.Kids(setting.SoundCheckBtn, "Check:tk2dSprite");
        B.Kids(setting.QualityLeftBtn, "Arrow:tk2dSprite");
        B.Kids(setting.QualityRightBtn, "Arrow:tk2dSprite");
        B.Kids(setting.PushMsgBtn, "DotSprite:tk2dSprite", "Text:tk2dSprite");
        setting.PushMsgBtn.gameObject.AddComponent<tk2dSprite>();
        setting.AboutUsPanelBtn.transform.parent = setting.AboutUsPanel.transform;
        setting.AboutUsPanel.SetActive(false);
        B.Script<UISoundMgr>(ui.transform, "UISound"); // the button sounds, played at the settings' sound volume

        // 4: pages diamond, coin, energy (the first shown), each with its item content
        ShopSenceManager shop = B.Script<ShopSenceManager>(ui.Sences[4], "Shop");
        B.Array(shop, "ShopPages", 3);
        B.Array(shop, "ShopContents", 3);
        B.Array(shop, "ShopMenuBtns", 3);
        for (int i = 0; i < 3; i++)
        {
            shop.ShopContents[i].parent = shop.ShopPages[i].transform;
            shop.ShopPages[i].SetActive(i == 0);
            shop.ShopMenuBtns[i].gameObject.AddComponent<tk2dSprite>();
        }
        shop.shopItemPre.gameObject.AddComponent<tk2dUIItem>();
        shop.shopItemPre.firstBuySprite.gameObject.AddComponent<tk2dSprite>();
        B.Kids(shop.shopItemPre.priceText, "Sprite:tk2dSprite");

        // 5: 3 difficulties × 5 chapters of level buttons, the chapter dots, the 3 difficulty buttons
        ChapterLevelManager chapter = B.Script<ChapterLevelManager>(ui.Sences[5], "Chapter");
        B.Array(B.Script<ChapterLevelSrollView>(ui.Sences[5], "Chapter"), "BothArrowBtns", 2);
        for (int i = 0; i < 5; i++)
        {
            B.Kids(chapter, "ChapterNumDot/Dot_" + i + ":tk2dSprite", "ModeContent/ModeContent_0/Chapter_" + i, "ModeContent/ModeContent_1/Chapter_" + i, "ModeContent/ModeContent_2/Chapter_" + i);
        }
        for (int i = 0; i < 3; i++)
        {
            string m = "ModeBtn_" + i;
            B.Kids(chapter.ModeSelectButtonObj, m + ":tk2dUIItem:tk2dSprite", m + "/BtnText:tk2dSprite", m + "/LockSprite:tk2dSprite");
        }
        B.Kids(chapter.LevelPrefab, "LevelMode:TextMesh", "levelRoleNum:TextMesh", "LevelName:TextMesh", "MapLength:TextMesh", "LevelModeSprite:tk2dSprite", "MaskSprite:tk2dSprite", "LockSprite:tk2dSprite", "BossSprite:tk2dSprite", "Stars/Star_0:tk2dSprite", "Stars/Star_1:tk2dSprite", "Stars/Star_2:tk2dSprite");

        // 6: the energy effect is a prefab, beside the level template under the inactive prefab root
        LevelReadyManager ready = B.Add<LevelReadyManager>(ui.Sences[6], "LevelReady");
        ready.SubtractManualEffect = B.Add<SubtractManualEffect>(chapter.LevelPrefab.transform.parent, "SubtractManualEffect").gameObject;
        B.Fill(ready, 0);
        B.Array(ready, "taskTexts", 3);
        B.Array(ready, "LevelRecordStars", 3);
        B.Kids(ui.GetComponentInChildren<UpBarManager>().BuyManualBtn, "Sprite"); // the effect flies from the buy-energy button's sprite to StartBtn
    }
}
