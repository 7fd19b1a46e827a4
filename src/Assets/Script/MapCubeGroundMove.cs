/*
 * Moves a platform back and forth, or around a square, with repeated tweens once the game manager
 * raises ReadyRun. Start subscribes cubeMove to that event and OnDestroy unsubscribes it. Each
 * raise starts a new CubeMove coroutine, which waits DelayTime and then loops forever. Each step
 * issues one relative MoveAdd tween, then waits MoveTime plus WaitTime before the next.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MapCubeGroundMove : MonoBehaviour
{
    public enum MoveType
    {
        Move_X,
        Move_Y,
        Move_XY,
    }
    public MoveType cubeMoveType;
    public float Offset_X = 4f;
    public float Offset_Y = 4f;
    public float MoveTime = 0.8f;
    public float WaitTime = 1.5f;
    public int Move_XY_InitPos = 0; // 0--->right  1--->down  2--->left  3--->up 
    public float DelayTime = 0f;

    void Start()
    {
        GameManager.intance.ReadyRun += cubeMove;
    }

    void OnDestroy()
    {
        GameManager.intance.ReadyRun -= cubeMove;
    }

    void cubeMove()
    {
        StartCoroutine(CubeMove(cubeMoveType));
    }

    IEnumerator CubeMove(MoveType moveType)
    {
        yield return new WaitForSeconds(DelayTime);
        if (moveType == MoveType.Move_Y)
        {
            while (true)
            {
                // Flipping the sign before each tween makes the first move go the negative way and
                // the next undo it, so with Offset_Y 4 the cube goes down 4, then up 4; the field
                // itself alternates sign at runtime.
                Offset_Y = -Offset_Y;
                Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, MoveTime, Vector3.up * Offset_Y, gameObject);
                // The wait covers the tween plus the pause: 0.8 + 1.5 = 2.3 s per step with the
                // defaults.
                yield return new WaitForSeconds(MoveTime + WaitTime);
            }
        }
        else if (moveType == MoveType.Move_X)
        {
            while (true)
            {
                Offset_X = -Offset_X;
                Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, MoveTime, Vector3.right * Offset_X, gameObject);
                yield return new WaitForSeconds(MoveTime + WaitTime);
            }
        }
        else if (moveType == MoveType.Move_XY)
        {
            while (true)
            {
                if (Move_XY_InitPos == 0)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, MoveTime, Vector3.right * Offset_X, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                }
                else if (Move_XY_InitPos == 1)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, MoveTime, Vector3.down * Offset_Y, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                }
                else if (Move_XY_InitPos == 2)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, MoveTime, Vector3.left * Offset_X, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                }
                else if (Move_XY_InitPos == 3)
                {
                    Util_zh.DoTweenHandle(mITweenType.MoveAdd, Ease.Linear, MoveTime, Vector3.up * Offset_Y, gameObject);
                    yield return new WaitForSeconds(MoveTime + WaitTime);
                }
                // Advancing and wrapping 3 back to 0 walks right, down, left, up in turn from the
                // starting side. A value outside 0 to 3 moves nothing and steps on without waiting
                // until it lands on 0.
                Move_XY_InitPos++;

                if (Move_XY_InitPos > 3)
                {
                    Move_XY_InitPos = 0;
                }
            }
        }
    }
}
