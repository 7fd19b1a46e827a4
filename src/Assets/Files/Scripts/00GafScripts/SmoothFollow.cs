using UnityEngine;

public class SmoothFollow : MonoBehaviour {
  public Transform target;
  public float distance = 9.0f;
  public float height = 9.0f;
  public float heightDamping = 2.0f;
  public float rotationDamping = 3.0f;

  void LateUpdate () {
    if (!target) {
      return;
    }

    // Calculate the current rotation angles
    var wantedRotationAngle = target.eulerAngles.y;
    var wantedHeight = target.position.y + height;
    var currentRotationAngle = transform.eulerAngles.y;
    // The Lerp factors below are per frame. For example, damping 3 at 60 fps closes 3/60 = 5% of
    // the remaining gap each frame.
    var currentHeight = transform.position.y;

    // Damp the rotation around the y-axis
    currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

    // Damp the height
    currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

    // Convert the angle into a rotation
    var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

    // Set the position of the camera on the x-z plane to:
    // distance meters behind the target
    transform.position = target.position + new Vector3(1, 1, 0);
    // Pulls back distance units along the damped facing direction.
    transform.position -= currentRotation * Vector3.forward * distance;
  }
}
