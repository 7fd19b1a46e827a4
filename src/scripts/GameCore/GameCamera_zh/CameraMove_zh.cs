/*
 * Drives the gameplay camera for a side-scrolling run, following the character with a vertical
 * dead band, slowly zooming with horizontal movement and easing to a halt at the goal. GameManager
 * events switch between the phases: ReadyRun drifts the camera right, StartRun enables following,
 * and EndRun or ForceToEnd show the end-of-run buttons. Trigger colliders the camera passes
 * through set the zoom direction, move the vertical centre, and mark the finish and the stop
 * point. A screen shake is applied on top of the follow each frame, and kill events award stars
 * through the main player's controller.
 */
using UnityEngine;

public class CameraMove_zh : MonoBehaviour
{
    /// <summary>
    /// Half-height of the vertical dead band around CenterOffset.y; while the character stays
    /// inside it, the camera keeps the centre height instead of tracking its jumps.
    /// </summary>
    public Vector3 UpDownloadOffset = new Vector3(0, 1.5f, 0);                                  // 相机上下抖动偏移量（运行角色不同位置而不会因为ZoomFactor不同导致角色抖动严重）
    public Vector3 CameraOffset = new Vector3(3.5f, 0, -10);                                    // 相机和角色的偏移量
    public Vector3 CenterOffset = new Vector3(0, 0, 0);                                           // 相机中心点

    private Vector3 cameraVelocity = Vector3.zero;
    public float CameraSpeedOverUp_Y = 0.3f;                                                   // 撞到上边界时摄像机的反应速度（越小越快）
    public float CameraSpeedOverDwon_Y = 0.3f;                                                // 撞到下边界时摄像机的反应速度
    public float CameraSpeedSmooth_Y = 0.4f;                                                   // 上下抖动时摄像机的反应速度
    public float CameraSpeed_X = 0.2f;                                                              // 横向移动时摄像机的反应速度
    public float CameraSpeed_ArriveEnd = 3f;                                                     // 到终点时摄像机的反应速度

    /// <summary>
    /// Zoom limits for the far, close and finish states; ScreenAdaptation may shrink all three once
    /// in Awake.
    /// </summary>
    private float FarZoomFactor = 0.8f;
    private float CloseZoomFactor = 1.1f;
    private float FinishZoomFactor = 1.4f;
    private Vector3 cameraDelta = Vector3.zero;
    private Vector3 CameraTargetPos = Vector3.zero;
    public tk2dCamera mainCamera;
    public tk2dCamera BGCamera;
    public Transform character;
    public int GetStarsNumForKill = 10;

    private bool IsFar = false;                                                                         // 摄像机的放大缩小
    private bool IsReadyState = false;                                                             // 进入准备进入游戏状态
    public bool IsStart = false;                                                                        // 进入运行游戏状态
    private bool IsFinish = false;                                                                      // 进入运行到终点状态
    private bool IsArrive = false;                                                                      // 进入摄像机暂定状态
    private Vector3 CameraStopPos;                                                                // 摄像机暂停位置
    private float shakeDecay;
    private float shakeIntensity;
    private Vector3 startShakePosition;
    private bool isShaking = false;
    private Vector3 LastCameraPos;
    public Transform BG;
    private Vector3 CameraTargetPosX = new Vector3(0, 0, 0);
    private Vector3 CameraTargetPosXY;

    /// <summary>
    /// Static handle set in Awake; the most recently awoken instance wins.
    /// </summary>
    public static CameraMove_zh Instance;
    public tk2dUIItem backMenuBtn;
    public GameObject PauseBtn;

    void Awake()
    {
        Instance = this;

        // Only x and y of this vector are rewritten in Update, so the camera's z stays at -10
        // whatever the SmoothDamp result's z is.
        CameraTargetPosXY.z = -10;
        ChangeMapBG();
        ScreenAdaptation();
    }
    void ScreenAdaptation()
    {
        float screenOffset = UISceneManager.screenOffsetScale;
        if (screenOffset < 0)
        {
            // The offset is clamped to -1 and its sign flipped, so each limit is scaled by at most
            // 0.9; for example -0.5 gives FarZoomFactor 0.8 * 0.9 * 0.5 = 0.36.
            if (screenOffset < -1)
            {
                screenOffset = -1f;
            }
            screenOffset = -screenOffset;
            FarZoomFactor *= 0.9f * screenOffset;
            CloseZoomFactor *= 0.9f * screenOffset;
            FinishZoomFactor *= 0.9f * screenOffset;
        }
    }
    void Start()
    {
        backMenuBtn.gameObject.SetActive(false);
        if (GlobalData.gameModeType == GameModeType.Level)
        {
            PauseBtn.SetActive(true);
        }

        // GameManager events are bound for the object's lifetime and released in OnDestroy, while
        // the kill event and back button follow enable and disable.
        GameManager.intance.ReadyRun += ReadyRun;
        GameManager.intance.StartRun += StartRun;
        GameManager.intance.EndRun += OnEnd;
        GameManager.intance.ForceToEnd += OnEnd;
    }
    void OnDestroy()
    {
        GameManager.intance.ReadyRun -= ReadyRun;
        GameManager.intance.StartRun -= StartRun;
        GameManager.intance.EndRun -= OnEnd;
        GameManager.intance.ForceToEnd -= OnEnd;
    }

    void OnEnable()
    {
        CharacterAttributeOfMainPlayer.KillEvent += GetStarForKill;
        backMenuBtn.OnDown += Quit;
    }

    void OnDisable()
    {
        CharacterAttributeOfMainPlayer.KillEvent -= GetStarForKill;
        backMenuBtn.OnDown -= Quit;
    }

    void ChangeMapBG()
    {
        // Loads the stage's background prefab by stageID and parks it 10 units in front of the
        // background camera; it runs in Awake, so the background exists before any Start.
        GameObject bg = Instantiate(Resources.Load("BG/BG_" + GlobalData.stageID)) as GameObject;
        bg.transform.parent = BGCamera.transform;
        bg.transform.localPosition = new Vector3(0, 0, 10);
    }
    public void Quit()
    {
        // Restores normal time in case the game was paused before leaving the scene.
        Time.timeScale = 1;

        KBEngine.Account account= null;
        if (KBEngine.KBEngineApp.app != null)
        {
            account = (KBEngine.Account)KBEngine.KBEngineApp.app.player();
        }


        System.GC.Collect();
        PrefabNeeds.prefab.Clear();
        GlobalData.LoadLevel("PVELoadingScene", "UIScene");
    }

    void Update()
    {
        // During the ready phase the camera drifts right one unit per second, so the road appears
        // to scroll left before control starts.
        if (IsReadyState && GlobalData.gameModeType != GameModeType.None)       // 先让摄像机向右移动，相当于马路在向左移动
        {
            transform.Translate(Vector3.right * Time.deltaTime);
        }

        if (IsStart)
        {
            if (!IsArrive)      // 没到终点
            {
                // Recorded so cameraDelta can measure this frame's follow movement for zoom and
                // shake.
                LastCameraPos = transform.position;

                // Above the band the target is the character lowered by the band half-height, so
                // the character is held at the band's top edge; the lower branch mirrors this.
                if (character.transform.position.y - CenterOffset.y > UpDownloadOffset.y)    // 如果角色到达上边界（上浮y的位置）
                {
                    CameraTargetPosX = Vector3.SmoothDamp(transform.position, character.transform.position - UpDownloadOffset + CameraOffset, ref cameraVelocity, CameraSpeed_X);
                   
                    CameraTargetPosXY.x = CameraTargetPosX.x;
                    CameraTargetPosXY.y = CameraTargetPosX.y;

                    transform.position = CameraTargetPosXY;
                }
                else if (character.transform.position.y - CenterOffset.y < -UpDownloadOffset.y)    //  如果角色到达下边界（上浮y的位置）
                {
                    CameraTargetPosX = Vector3.SmoothDamp(transform.position, character.transform.position + UpDownloadOffset + CameraOffset, ref cameraVelocity, CameraSpeed_X);

                    CameraTargetPosXY.x = CameraTargetPosX.x;
                    CameraTargetPosXY.y = CameraTargetPosX.y;

                    transform.position = CameraTargetPosXY;
                }
                else
                {
                    // Inside the band only x tracks the character and y eases back to the centre
                    // height.
                    CameraTargetPos.x = character.transform.position.x;
                    CameraTargetPos.y = CenterOffset.y;

                    CameraTargetPosX = Vector3.SmoothDamp(transform.position, CameraTargetPos + CameraOffset, ref cameraVelocity, CameraSpeed_X);

                    CameraTargetPosXY.x = CameraTargetPosX.x;
                    CameraTargetPosXY.y = CameraTargetPosX.y;

                    transform.position = CameraTargetPosXY;
                }

                // cameraDelta.x drives the zoom below: moving right by 0.3 in a frame lowers the
                // zoom by 0.02 when far, or raises it by 0.01 when close.
                cameraDelta = transform.position - LastCameraPos;

                if (!IsFinish)
                {
                    if (IsFar)
                    {
                        // The limit is checked before the step, so the zoom can pass the limit by
                        // one frame's change; moving left changes it the other way.
                        if (mainCamera.ZoomFactor >= FarZoomFactor)
                            mainCamera.ZoomFactor -= cameraDelta.x / 15;
                    }
                    else
                    {
                        if (mainCamera.ZoomFactor <= CloseZoomFactor)
                            mainCamera.ZoomFactor += cameraDelta.x / 30;
                    }
                }
                else
                {
                    if (mainCamera.ZoomFactor <= FinishZoomFactor)
                        mainCamera.ZoomFactor += cameraDelta.x / 30;
                }
            }
            else  // 如果到达终点
            {
                // Eases toward the stop point only while still left of it, so once reached the
                // camera stays still.
                if (transform.position.x < CameraStopPos.x)
                {
                    transform.position = Vector3.SmoothDamp(transform.position, CameraStopPos, ref cameraVelocity, CameraSpeed_ArriveEnd);
                }
            }
        }

        if (isShaking)
        {
            // The shake base moves with the follow motion so the shake does not pull the camera
            // back to where it started.
            startShakePosition = startShakePosition + cameraDelta;
            if (shakeIntensity > 0)
            {
                Vector3 pos = startShakePosition + Random.insideUnitSphere * shakeIntensity;
                pos.z = transform.position.z;

                transform.position = pos;

                // Intensity falls by a fixed amount per frame, not per second; intensity 0.5 with
                // decay 0.05 shakes for about ten frames.
                shakeIntensity -= shakeDecay;
            }
            else
            {
                StopShake();
            }
        }
    }

    public void ShakeCamera(float iShakeIntensity, float iShakeDecay)
    {
        // A base is captured only when no shake is running, so calling again mid-shake restarts
        // the strength without adding the current offset into the base.
        if (!isShaking)
        {
            startShakePosition = transform.position;
        }

        shakeIntensity = iShakeIntensity;
        shakeDecay = iShakeDecay;
        isShaking = true;
    }

    public void StopShake()
    {
        isShaking = false;
        // Returns the camera to the shake base, undoing the last random offset.
        transform.position = startShakePosition;
        shakeIntensity = 0;
        shakeDecay = 1;
    }

    void ReadyRun()
    {
        IsReadyState = true;
    }

    void StartRun()
    {
        IsReadyState = false;

        // With mode None the camera never enters the follow state.
        if (GlobalData.gameModeType != GameModeType.None)
            IsStart = true;
    }


    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Far"))     // 抠到Far,镜头变小
        {
            IsFar = true;
        }
        else if (collider.CompareTag("Close"))     //抠到close，镜头变大
        {
            IsFar = false;
        }
        else if (collider.CompareTag("Center"))     // 抠到Center,相机的中心Y坐标改变
        {
            // The dead band is re-centred on the trigger's height.
            CenterOffset = new Vector3(0, collider.transform.position.y, 0);
        }
        else if (collider.CompareTag("Start"))
        {

        }
        else if (collider.CompareTag("Finish"))     // 抠到Finish,进入lose的相机状态
        {
            // Guarded so the rank text is hidden only on the first Finish contact.
            if (!IsFinish)
            {
                IsFinish = true;

                ShowRoleRankInGame.instance.ShowRankText(false);
            }
        }
        else if (collider.CompareTag("FinishJump"))
        {
            IsArrive = true;
            // The stop point is 2.5 units right of the trigger at the current height and depth;
            // setting IsArrive ends following and zoom updates.
            CameraStopPos = new Vector3(collider.transform.position.x + 2.5f, transform.position.y, transform.position.z);
        }
    }

    public void GetStar(Vector3 StarPos)
    {
        // Stars spawn at the character's position relative to the camera.
        UIAddStarEffect.instance.CreateStar(character.transform.position - transform.position);
    }

    private void GetStarForKill(Transform killer, Transform deather)
    {
        // Stars are given only when the main player is the killer.
        if (killer == CharacterAttributeOfMainPlayer.instance.mainPlayer)
        {
            CharacterControlOfMianPlayer.instance.GetStarForKill(GetStarsNumForKill);
        }
    }

    /// <summary>
    /// 按给定数量生成奖励星星
    /// </summary>
    /// <param name="StarNum">星星数量</param>
    public void GetStarNumForKill(int StarNum)
    {
        // Each star starts at the same camera-relative position; zero or a negative count creates
        // none.
        for (int i = 0; i < StarNum; i++)
        {
            UIAddStarEffect.instance.CreateStar(character.transform.position - transform.position);               // 奖励星星
        }
    }

    /// <summary>
    /// 到达终点停止游戏 （结束游戏逻辑）
    /// </summary>
    void OnEnd()
    {
        // Handles both EndRun and ForceToEnd: the back-to-menu button appears only in mode None
        // and the pause button is hidden.
        if (GlobalData.gameModeType == GameModeType.None)
        {
            backMenuBtn.gameObject.SetActive(true);
        }
        if (PauseBtn.activeSelf == true)
        {
            PauseBtn.SetActive(false);
        }
    }

    public bool IsEnd()
    {
        // True once the FinishJump trigger has been hit.
        return IsArrive;
    }

    public void ForceToEnd()
    {
        IsFinish = true;
        // Snaps straight to a point 1 unit right of and 1.5 above the character at z -10, then
        // centres the dead band on that height.
        CameraTargetPos = new Vector3(character.transform.position.x + 1, character.transform.position.y + 1.5f, -10);
        transform.position = CameraTargetPos;
        CenterOffset = Vector3.up * transform.position.y;

        ShowRoleRankInGame.instance.ShowRankText(false);
    }
}
