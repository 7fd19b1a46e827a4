/*
 * Moves an object relative to the camera by per-axis factors to create a parallax effect.
 * PrecalculateParallax shifts it once by its distance to a camera position. updateCameraMove adds
 * each camera displacement, scaled per axis. updateCameraScale moves the pivot onto the camera
 * while keeping children in place, then grows the x and y scale.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour {
	
	//makes all the layers of this object all move in concert on the x and y axis when it changes position
	public float parallaxAmountX = 1;
	public float parallaxAmountY = 1;
	public float parallaxAmountScale = 1;
	public bool parallaxX = true;
	public bool parallaxY = true;
    public bool enablePrecalcualtion = true;
	
    public void PrecalculateParallax(Vector3 cameraPosition)
    {
        if (enablePrecalcualtion)
        {
            // For example, with camera x 10, object x 4 and a factor of 0.5, diff.x is 3, which
            // moves the object to x 7.
            Vector3 diff = cameraPosition - transform.position;
            diff.x *= parallaxAmountX;
            diff.y *= parallaxAmountY;
            diff.z = 0;
            if (!parallaxX)
                diff.x = 0;
            if (!parallaxY)
                diff.y = 0;

            transform.position += diff;

        }
    }
	
	public void updateCameraMove(Vector3 cameraDisplacement)
    {
       
        if(!parallaxX)
        cameraDisplacement.x = 0;
        if(!parallaxY)
        cameraDisplacement.y = 0;
        cameraDisplacement.z = 0;
        if(this != null && transform!=null) {
            cameraDisplacement.x *= parallaxAmountX;
            cameraDisplacement.y *= parallaxAmountY;
            transform.position += cameraDisplacement;
        }

	}
	public void updateCameraScale(float scaleDelta, Vector3 cameraPos)
    {
       
		Vector3 diff = transform.position - cameraPos;
		transform.position = cameraPos;
		for(int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i).transform;
			// Subtracting -diff adds diff, which cancels the shift the parent move just gave each
			// child, so children stay put.
			t.position -= -diff;
		}
		// Scale grows only in x and y, by scaleDelta*parallaxAmountScale, around the
		// camera-positioned pivot; z is left unchanged.
		transform.localScale += new Vector3(1, 1, 0) * scaleDelta * parallaxAmountScale; 
	}
}
