/*
 * Singleton that holds the point stars fly to. On Awake it builds the star pool, spawns one star
 * at x = -20 and recycles it 0.02 s later.
 */
using UnityEngine;

public class UIAddStarEffect : MonoBehaviour
{

    public Transform TargetPos;

    public static UIAddStarEffect instance;

    public StarCtrl StarPre;
    StarCtrl star;

    Vector3 StarPos;
    void Awake()
    {
        instance = this;
        StarPre.CreatePool();
        StarPos.z = TargetPos.position.z;
        star = StarPre.Spawn(Vector3.left * 20f);
        Invoke("Initial", .02f);

    }
    void Initial()
    {
        star.Recycle();
    }
    public void CreateStar(Vector3 Offset)
    {
    }
}
