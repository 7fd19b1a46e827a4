/*
 * On Start, runs a coroutine that waits one frame in the editor or 0.1 s in a player build, sets
 * GlobalData's mode, stage and target level, then begins loading PVELoadingScene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class VedioPlay : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
        // The coroutine is started by its name as a string, so renaming playMovice breaks this
        // call without a compile error.
        StartCoroutine("playMovice");
	}


    IEnumerator playMovice() {
        if (Application.isEditor)
        {
            yield return 0;
            GlobalData.gameModeType = GameModeType.None;
            GlobalData.stageID = MapTheme.Forest;
            GlobalData.TargetLoadLevelName = "GameScene";
            Application.LoadLevelAsync("PVELoadingScene");
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
            GlobalData.gameModeType = GameModeType.None;
            GlobalData.stageID = MapTheme.Forest;
            GlobalData.TargetLoadLevelName = "GameScene";
            Application.LoadLevelAsync("PVELoadingScene");
            yield return 0;
        }

        
    }
	
	void OnGUI () {
	
	}
}
