/*
 * Slide-in effect for a UI module. Awake records each object's local position. Move snaps every
 * object to that position plus moveOffset, then asks Util_zh.DoTweenHandle to move it back over
 * 0.35 s with an OutBack ease.
 */
using UnityEngine;
using DG.Tweening;

//UIScene 的一个界面：Move 时 moveObjs 从偏移处滑回原位；isShowOn 表示当前是否显示
public class SenceModuleMove : MonoBehaviour
{
    public bool isShowOn;
    public Transform[] moveObjs = new Transform[0];
    public Vector3 moveOffset = Vector3.down * 5f;
    private Vector3[] initPos;

    void Awake()
    {
        // moveObjs must be filled before Awake, because Move indexes initPos by the same
        // positions.
        initPos = new Vector3[moveObjs.Length];
        for (int i = 0; i < moveObjs.Length; i++)
        {
            initPos[i] = moveObjs[i].localPosition;
        }
    }

    public void Move()
    {
        for (int i = 0; i < moveObjs.Length; i++)
        {
            moveObjs[i].localPosition = initPos[i] + moveOffset;
            Util_zh.DoTweenHandle(mITweenType.MoveTo, Ease.OutBack, 0.35f, initPos[i], moveObjs[i].gameObject, true);
        }
    }
}
