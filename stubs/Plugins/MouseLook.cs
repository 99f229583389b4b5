// Stand-in for the standard asset MouseLook: while enabled, turns its transform by the
// "Mouse X" (yaw) and "Mouse Y" (pitch, clamped) input axes.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15f;
    public float sensitivityY = 15f;
    public float minimumY = -60f;
    public float maximumY = 60f;

    float pitch;
    bool hasPitch;

    void Update()
    {
        Vector3 e = transform.rotation.eulerAngles;
        float yaw = e.y;
        if (!hasPitch) { pitch = e.x > 180f ? 360f - e.x : -e.x; hasPitch = true; } // up is positive, as the mouse moves
        if (axes != RotationAxes.MouseY) yaw += Input.GetAxis("Mouse X") * sensitivityX;
        if (axes != RotationAxes.MouseX) pitch = Mathf.Clamp(pitch + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
        transform.rotation = Quaternion.Euler(-pitch, yaw, 0);
    }
}
