/*
 * Base component that caches its own Transform, GameObject, Rigidbody and Collider the first time
 * each property is read and returns the stored reference afterwards, so subclasses avoid repeating
 * the engine lookup on every access.
 */
using UnityEngine;
/// <summary>
/// 增加节省资源类
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    #region transform
    private Transform mTransform;

    /// <summary>
    /// 缓存transform
    /// </summary>
    public Transform CacheTransform
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed object as null, so a missing
            // or destroyed reference is looked up again on the next read.
            if (mTransform == null)
            {
                mTransform = transform;
            }
            return mTransform;
        }
    }
    #endregion

    #region gameObject
    private GameObject mGameObject;
    /// <summary>
    /// 缓存gameObject
    /// </summary>
    public GameObject CacheGameObject
    {
        get
        {
            if (mGameObject == null)
            {
                mGameObject = gameObject;
            }
            return mGameObject;
        }
    }
    #endregion

    #region rigidbody
    private Rigidbody mRigidbody;
    /// <summary>
    /// 缓存rigidbody
    /// </summary>
    public Rigidbody CacheRigidbody
    {
        get
        {
            if (mRigidbody == null)
            {
                // If no Rigidbody is attached the lookup yields null, the cache stays empty, and
                // every read repeats the lookup.
                mRigidbody = rigidbody;
            }
            return mRigidbody;
        }
    }
    #endregion

    #region collider
    private Collider mCollider;
    /// <summary>
    /// 缓存collider
    /// </summary>
    public Collider CacheCollider
    {
        get
        {
            if (mCollider == null)
            {
                mCollider = collider;
            }
            return mCollider;
        }
    }
    #endregion
}
