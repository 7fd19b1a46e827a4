/*
 * Scrolls a background horizontally against the main camera's movement, scaled by Speed. Once its
 * x drops to backPosX or below, it shifts the background and its base position forward by twice
 * offset, so repeated tiles can wrap around.
 */
using UnityEngine;


public class BGMove : MonoBehaviour {

    [Range(0.0f, 0.5f)]
    public float Speed;
    public float backPosX = -5;
    public Vector3 offset = Vector3.right * 10;
    private Transform cameraTrans;
    private Vector3 cameraInitPos;
    private Vector3 bgInitPos;
    void Start ()
    {
        cameraTrans = Camera.main.transform ;
        cameraInitPos = cameraTrans.localPosition;
        bgInitPos = transform.localPosition;
    }
	
	void Update ()
    {
        if (transform.localPosition.x > backPosX)
        {
             transform.localPosition = bgInitPos + Vector3.right * (cameraInitPos.x - cameraTrans.transform.localPosition.x) * Speed;
        }
        else
        {
            transform.localPosition += 2 * offset;
            bgInitPos += 2 * offset;

        }
	}
}
