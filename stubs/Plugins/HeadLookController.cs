// Replacement of the HeadLookController script (third-party, see README): turns the head bone to
// look along headLookVector (world space) after the animation has posed it.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
    public Transform head;
    public Vector3 headLookVector;
    public float turnSpeed = 10f;

    void LateUpdate()
    {
        if (head == null || headLookVector.sqrMagnitude < 1e-6f) return;
        head.rotation = Quaternion.Slerp(head.rotation, Quaternion.LookRotation(headLookVector), Mathf.Clamp01(Time.deltaTime * turnSpeed));
    }
}
