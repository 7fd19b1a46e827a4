/*
 * Loads the scene named in GlobalData.TargetLoadLevelName asynchronously. When the target is
 * GameScene and a game mode is set, it first calls TemporaryData.GetBouns.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// PVE 加载场景：加载 GlobalData.TargetLoadLevelName（主界面或关卡）
/// </summary>
public class PVELoading_zh : MonoBehaviour {

    private AsyncOperation async = null;

	void Start () 
	{
        if (GlobalData.TargetLoadLevelName == "GameScene" && GlobalData.gameModeType != GameModeType.None)
        {
            TemporaryData.GetInstance().GetBouns();
        }
        StartCoroutine(loadScene());
	}

    IEnumerator loadScene()
    {
        async = Application.LoadLevelAsync(GlobalData.TargetLoadLevelName);
        yield return async;
    }
}
