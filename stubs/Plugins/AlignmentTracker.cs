// Replacement of the AlignmentTracker locomotion script (third-party, see README): measures the
// object's velocity and turn rate from its movement each frame, with smoothed copies.
using UnityEngine;

public class AlignmentTracker : MonoBehaviour
{
    public float smoothing = 10f;

    public Vector3 velocity { get; private set; }
    public Vector3 velocitySmoothed { get; private set; }
    public Vector3 angularVelocitySmoothed { get; private set; }

    Vector3 lastPosition;
    Quaternion lastRotation;
    int lastFrame = -1;

    void Awake()
    {
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }

    void LateUpdate() { ControlledLateUpdate(); }

    /// <summary>Takes this frame's measurement; an owner that must run first calls it from its own LateUpdate.</summary>
    public void ControlledLateUpdate()
    {
        if (lastFrame == Time.frameCount || Time.deltaTime <= 0f) return;
        lastFrame = Time.frameCount;
        float dt = Time.deltaTime, t = Mathf.Clamp01(dt * smoothing);
        velocity = (transform.position - lastPosition) / dt;
        velocitySmoothed = Vector3.Lerp(velocitySmoothed, velocity, t);
        var turn = (transform.rotation * Quaternion.Inverse(lastRotation)).eulerAngles;
        var angular = new Vector3(Mathf.DeltaAngle(0f, turn.x), Mathf.DeltaAngle(0f, turn.y), Mathf.DeltaAngle(0f, turn.z)) / dt;
        angularVelocitySmoothed = Vector3.Lerp(angularVelocitySmoothed, angular, t);
        lastPosition = transform.position;
        lastRotation = transform.rotation;
    }
}
