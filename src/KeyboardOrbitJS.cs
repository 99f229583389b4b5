/*
 * Orbits a camera around a target using the horizontal and vertical input axes, with the scroll
 * wheel zooming between minDistance and the starting distance. Start seeds yaw and pitch from the
 * camera's rotation, and LateUpdate rebuilds both each frame after the target has moved.
 */
using UnityEngine;

[System.Serializable]
public class KeyboardOrbitJS : MonoBehaviour {

    public Transform target;
    public float distance = 20.0f;
    public float minDistance = 3.0f;
    public float zoomSpd =2.0f;
    public float xSpeed = 240.0f;
    public float ySpeed = 123.0f;

    public int yMinLimit = -5;
    public int yMaxLimit = 60;
    
    public float sensitivityX = 5.0f;
    public float sensitivityY = 5.0f;
    
    float x = 0.0f;
    float y = 0.0f;

    float maxDistance = 0.0f;

    bool invertX = false;
    bool invertY = false;
    

    public void Start () {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        // The inspector distance becomes the zoom-out limit, so the camera can only zoom in from
        // where it starts.
        maxDistance = distance;

        //Put & Keep the current rotation with the Camera

        if (rigidbody)
            rigidbody.freezeRotation = true;
      
    }

    public void LateUpdate () {
        if (target) {
            // The fixed 0.02 step is not scaled by deltaTime, so orbit speed follows the frame
            // rate.
            x -= Input.GetAxis("Horizontal") * xSpeed * 0.02f;
            y += Input.GetAxis("Vertical") * ySpeed * 0.02f;

            y = ClampAngle(y, yMinLimit, yMaxLimit);

            distance -= Input.GetAxisRaw("Mouse ScrollWheel")*zoomSpd;
            if(distance >= maxDistance)
                distance = maxDistance;
            else if(distance <= minDistance)
                distance = minDistance;

            
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // Puts the camera distance units back along the rotated -z axis, so yaw 0, pitch 0 and
            // distance 20 place it 20 units behind the target on z.
            Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
            
            transform.rotation = rotation;
            transform.position = position;
        }
    }

    /// <summary>
    /// Wraps an angle just past -360 or over 180 once, so 350 reads as -10, then clamps it, so
    /// with the defaults the result stays within -5 to 60.
    /// </summary>
    public static float ClampAngle (float angle, float min, float max) {
        if (angle < -360)
            angle += 360;
        if (angle > 180)
            angle -= 360;
        return Mathf.Clamp (angle, min, max);
    }
}
