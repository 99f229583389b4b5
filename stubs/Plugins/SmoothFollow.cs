// Stand-in for the standard asset SmoothFollow (camera script), with the game's extra clipNear flag:
// in LateUpdate the transform moves behind and above the target, damped, and looks at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    public bool clipNear;   // stored only (the near clip plane of a camera that renders nothing)

    void LateUpdate()
    {
        if (!target) return;
        Vector3 goal = target.position;
        float wantedYaw = target.eulerAngles.y;
        float wantedHeight = goal.y + height;

        float yaw = Mathf.LerpAngle(transform.eulerAngles.y, wantedYaw, rotationDamping * Time.deltaTime);
        float h = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);

        Vector3 pos = goal - Quaternion.Euler(0, yaw, 0) * Vector3.forward * distance;
        pos.y = h;
        transform.position = pos;
        transform.LookAt(target);
    }
}
