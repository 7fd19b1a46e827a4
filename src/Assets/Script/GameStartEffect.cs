/*
 * Shows the level start effect for showTime seconds: Level activates it and schedules HideEffect
 * through Invoke.
 */
using UnityEngine;

//首领关（第 3、6 关）开跑时的开场特效
public class GameStartEffect : MonoBehaviour
{
    public GameObject levelEffect;
    public float showTime = 2f;
    public static GameStartEffect instance;

    void Awake()
    {
        instance = this;
    }

    public void Level()
    {
        levelEffect.SetActive(true);
        // Calling Level again before the hide adds a second Invoke; the first one still fires on
        // time.
        Invoke("HideEffect", showTime);
    }

    void HideEffect()
    {
        levelEffect.SetActive(false);
    }
}
