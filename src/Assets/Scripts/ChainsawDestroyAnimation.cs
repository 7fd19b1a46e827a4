/*
 * Flings a detached object along a falling arc while spinning it about z, and destroys it after
 * five seconds.
 */
using UnityEngine;

public class ChainsawDestroyAnimation : MonoBehaviour
{
    private Transform mTransform;
    private float destroyTimer = 5f;
    private float gravity = -30.0f;
    private float rotationSpeed = 200f;
    private float velocityX = 10.5f;
    private float velocityY = 3.5f;
    
    private void Start()
    {
        tk2dAnimatedSprite animSprite = GetComponentInChildren<tk2dAnimatedSprite>();
        if (animSprite != null)
        {
            // Freezes any child tk2d animation on its current frame during the fall.
            animSprite.Pause();
        }
        mTransform = transform;
    }
    
    private void Update()
    {
        // update position
        Vector3 position = mTransform.position;
        // Velocity changes before position each frame. At 60 fps the first frame gives velocityY
        // 3.5 - 0.5 = 3.0 and a rise of 0.05, and the arc peaks after 3.5 / 30 ≈ 0.12 s.
        velocityY += gravity * Time.deltaTime;
        position.y += velocityY * Time.deltaTime;
        position.x += velocityX * Time.deltaTime;
        mTransform.position = position;
        
        // update rotation
        Vector3 direction = mTransform.rotation.eulerAngles;
        direction.z += rotationSpeed * Time.deltaTime;
        mTransform.rotation = Quaternion.Euler(direction);
        
        // destroy once the timer runs out
        destroyTimer -= Time.deltaTime;
        if (destroyTimer < 0f)
        {
            Destroy(gameObject);
        }
    }
}
