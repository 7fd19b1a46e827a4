// The start: GameScene (the race, PVE, PVP and the tutorial) and PVPLoadingScene, with the references their scripts dereference.
using UnityEngine;
using B = SceneBuilder;

public static partial class SceneSetups
{
    static void GameScene()
    {
        B.Begin();
    }

    static void PVPLoadingScene()
    {
        B.Begin();
    }
}
