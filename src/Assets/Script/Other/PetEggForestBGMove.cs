/*
 * Each frame, moves the background's x opposite to the camera's x movement since the last frame,
 * scaled by MoveSpeedX. For example, if the camera moves 2 right with MoveSpeedX 0.5, the
 * background moves 1 left.
 */
using UnityEngine;

public class PetEggForestBGMove : MonoBehaviour
{

    public float MoveSpeedX;

    Transform MainCamera;
    Vector3 BGPos;
    Vector3 LastMainCameraPos;
    Vector3 ThisMainCameraPos;
    Vector3 OffsetPos;

    void Start()
    {
        MainCamera = Camera.main.transform;
        BGPos = transform.position;
        LastMainCameraPos = MainCamera.position;
        ThisMainCameraPos = MainCamera.position;
    }

    void Update()
    {
        LastMainCameraPos = ThisMainCameraPos;
        ThisMainCameraPos = MainCamera.position;
        OffsetPos = ThisMainCameraPos - LastMainCameraPos;
        BGPos.x -= OffsetPos.x * MoveSpeedX;
        transform.position = BGPos;
    }
}
