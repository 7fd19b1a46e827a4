/*
 * Holds the race's lifecycle events and fires them. OnReadyRun raises HandOpen and ReadyRun, shows
 * the countdown, then a coroutine beeps three times before raising StartRun. OnEnd, OnForceToEnd
 * and TriggerDeath pass their calls on to the matching events, and the static instance set in
 * Awake lets other scripts subscribe to them.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// 游戏开始触发事件
    /// </summary>
    public event GameEvent StartRun;

    /// <summary>
    /// 游戏结束触发事件
    /// </summary>
    public event GameEvent EndRun;

    /// <summary>
    /// 强制结束游戏
    /// </summary>
    public event GameEvent ForceToEnd;

    /// <summary>
    /// 准备游戏
    /// </summary>
    public event GameEvent ReadyRun;

    /// <summary>
    /// 主角起手阶段（灰色区域）触发事件
    /// </summary>
    public event GameEvent HandOpen;

    /// <summary>
    /// 中断事件
    /// </summary>
    public event CharacterEvent DeathSelf;


    public delegate void GameEvent();
    public delegate void CharacterEvent(Transform value, Vector3 distance, float range, DeathStyle deathStyle, SkillName skillName);

    public static GameManager intance;

    public GameObject sign;

    public LWFPlayerAnimatedSprite timeFont;


    public GameObject mainCamera;


    public CharacterRagdoll[] characterRagdoll;

    void Awake()
    {
        intance = this;
        iTween.MoveAdd(gameObject, iTween.Hash("x", 1, "time", 0.1f));
    }

    public void Setup()
    {
    }

    void Start()
    {
        // Hides the countdown visuals until the ready phase.
        if (timeFont != null && sign != null)
        {
            timeFont.Stop();
            sign.SetActive(false);
        }
    }

    void TriggerReadyRun()
    {

        if (ReadyRun != null)
        {
            ReadyRun();
        }

        // The countdown runs even when timeFont is absent; only the animation and sign depend on
        // it.
        StartCoroutine("WaitStart");

        if (timeFont != null)
        {
            timeFont.transform.position = Vector3.zero + new Vector3(0, 1, 0);
            timeFont.Play();

            // Shows the sign 0.02 seconds after the countdown animation starts.
            Invoke("OnGO", 0.02f);
        }


    }

    void OnGO()
    {
        sign.SetActive(true);
    }


    /// <summary>
    /// 主控角色进入准备状态，触发此事件
    /// </summary>
    public void OnReadyRun()
    {
        if (HandOpen != null)
        {
            HandOpen();
        }
        TriggerReadyRun();

    }



    public void OnEnd()
    {
        if (EndRun != null)
        {
            EndRun();
            // The sign is hidden only when EndRun has subscribers.
            sign.SetActive(false);
        }
    }



    public void OnForceToEnd()
    {
        if (ForceToEnd != null)
        {
            ForceToEnd();
            sign.SetActive(false);
        }
    }



    public void TriggerDeath(Transform value, Vector3 distance, float range, DeathStyle deathStyle, SkillName skillName)
    {
        if (DeathSelf != null)
        {
            DeathSelf(value, distance, range, deathStyle, skillName);
        }
    }



    /// <summary>
    /// Three rounds of a 0.2 s wait, a beep and a 0.75 s wait come to about 2.85 seconds before
    /// StartRun.
    /// </summary>
    private IEnumerator WaitStart()
    {
        int numnber = 3;
        while (numnber > 0)
        {
            numnber--;
            yield return new WaitForSeconds(0.2f);
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["BeepSound"], 0.7f, false);
            yield return new WaitForSeconds(0.75f);

        }
        StartRun();
        yield return new WaitForSeconds(0.2f);
        if (timeFont != null)
        {
            // Destroys the sprite component 0.2 seconds after the start.
            Destroy(timeFont);
        }
    }

    void Updata()
    {
        if (Input.GetKey(KeyCode.Home))
            Application.Quit();
    }

    /// <summary>
    /// Starts the race at once, without the countdown.
    /// </summary>
    public void GameStart()
    {
        StartRun();
    }

}
