/*
 * Shows a temporary picture-in-picture view that follows a target, drawn from a render texture
 * into a square in the screen's top-right corner. ShowMinCamera starts it only for targets more
 * than 3 units horizontally from the main camera; a coroutine keeps it shown for two seconds, then
 * lets OnGUI slide it off to the right before hiding it two seconds later. While shown, Update
 * keeps the camera at a fixed offset from the target.
 */
using UnityEngine;
using System.Collections;

public class MinCamera_zh : MonoBehaviour
{
    private Vector3 offsetPos = new Vector3(0, 0, -8.7f);

    public RenderTexture minmap_texture;
    public Material minmap_material;

    private Camera MinMapCamera;
    private float DrawArea;
    private Rect DrawFrame;
    private int DrawFrameX;
    public float CameraSize;

    private bool isShowMinCamera = false;
    public Transform target;
    private bool isMoveOut = false;

    private Transform LastTarget;
    private Transform ThisTarget;

    public float offset = 10;
    private Camera MainCamera;
    private Transform CameraBG;
    private Transform CameraFrame;

    public static MinCamera_zh Instance;

    int CamearMoveSpeed = 15;


    void Awake()
    {
        Instance = this;

        MainCamera = Camera.main;
        CameraBG = transform.FindChild("CameraBG");
        CameraFrame = transform.FindChild("CameraFrame");
    }

    void Start()
    {
        // 计算并赋值画出区域
        DrawArea = Screen.width * 0.18f;
        MinMapCamera = GetComponent<Camera>();

        MinMapCamera.orthographicSize = 2;

        // The square's side is 18% of the screen width and it sits offset pixels from the right
        // and top edges, since GUI coordinates start at the top left.
        DrawFrame = new Rect(Screen.width - DrawArea - offset, offset, DrawArea, DrawArea);
        DrawFrameX = 0;
    }


    void InitCamera()
    {
        DrawFrameX = 0;
    }

    public void ShowMinCamera(Transform TargetTrans)
    {
        if(Mathf.Abs(TargetTrans.position.x - MainCamera.transform.position.x) > 3)
        {
            StartCoroutine(showMinCamera(TargetTrans,2));
        }
    }
    IEnumerator showMinCamera(Transform TargetTrans,float time)
    {
        // A call while a view is already showing does nothing, so the current target is kept.
        if (!isShowMinCamera)
        {
            MinMapCamera.enabled = true;
            CameraBG.renderer.enabled = true;
            CameraFrame.renderer.enabled = true;

            target = TargetTrans;
            isShowMinCamera = true;

            isMoveOut = true;   //开启移入效果

            yield return new WaitForSeconds(time);

            isMoveOut = false;   //结束移入效果

            yield return new WaitForSeconds(2);

            isShowMinCamera = false;
            CameraBG.renderer.enabled = false;
            CameraFrame.renderer.enabled = false;
            MinMapCamera.enabled = false;
        }
        
    }

    void Update()
    {
        if(isShowMinCamera)
        {
            // Keeps the camera 8.7 units toward the viewer from the target.
            transform.position = target.position + offsetPos;
        }       
    }

    void OnGUI()
    {
        if (isShowMinCamera)
        {
            if (isMoveOut)
            {
                if (DrawFrameX < DrawArea)
                {
                    // The slide-in finishes at once: the frame jumps straight to its resting x.
                    DrawFrameX = (int)DrawArea;
                    DrawFrame.x = Screen.width - offset - DrawFrameX;
                }
                Graphics.DrawTexture(DrawFrame, minmap_texture, minmap_material);   
            }
            else
            {
                if (DrawFrameX > -CamearMoveSpeed)
                {
                    // Each OnGUI call slides the frame 15 pixels right; with a 1000-pixel screen
                    // the 180-pixel square starting at x 810 stops drawing after 13 steps, at x
                    // 1005, fully off screen.
                    DrawFrameX -= CamearMoveSpeed;
                    DrawFrame.x = Screen.width - offset - DrawFrameX;
                    Graphics.DrawTexture(DrawFrame, minmap_texture, minmap_material);   
                }
            }
        }           
    }
}
