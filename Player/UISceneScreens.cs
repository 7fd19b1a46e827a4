// The start: UIScene's task (2), settings (3), shop (4), chapter (5) and level-ready (6) screens and the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    static void OtherScreens(UISceneManager ui)
    {
        B.Script<TaskSenceManager>(ui.Sences[2], "Task");
        B.Script<GrowthTaskManager>(ui.Sences[2], "Task/Growth");
        B.Script<DailyActiveManager>(ui.Sences[2], "Task/Daily");
        B.Script<SettingSenceManager>(ui.Sences[3], "Setting");
        B.Script<ShopSenceManager>(ui.Sences[4], "Shop");
        B.Script<ChapterLevelManager>(ui.Sences[5], "Chapter");
        B.Script<LevelReadyManager>(ui.Sences[6], "LevelReady");
    }
}
