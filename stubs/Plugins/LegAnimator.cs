// Replacement of the LegAnimator locomotion script (third-party, see README): steps the feet as the
// character travels; at each foot strike it casts a ray down under that foot and hands the hit to
// the registered receivers (IRayHitEvent.OnCollision).
using System.Collections.Generic;
using UnityEngine;

public class LegAnimator : MonoBehaviour
{
    /// <summary>The feet, struck in turn; with none, the object itself strikes.</summary>
    public Transform[] feet = new Transform[0];
    public float stepLength = 0.6f;
    public float rayLength = 1f;
    public bool UseIK = true;
    public bool enableLegParking = true;

    readonly List<IRayHitEvent> receivers = new List<IRayHitEvent>();
    Vector3 lastPosition;
    float travelled;
    int nextFoot;

    public void RegisterFootStrikeReciever(IRayHitEvent receiver)
    {
        if (!receivers.Contains(receiver)) receivers.Add(receiver);
    }

    void Start() { lastPosition = transform.position; }

    void Update()
    {
        var moved = transform.position - lastPosition;
        lastPosition = transform.position;
        travelled += new Vector3(moved.x, 0f, moved.z).magnitude;
        if (travelled < stepLength) return;
        travelled %= stepLength;
        var foot = feet.Length > 0 ? feet[nextFoot++ % feet.Length] : transform;
        RaycastHit hit;
        if (foot != null && Physics.Raycast(foot.position + Vector3.up * 0.1f, Vector3.down, out hit, rayLength + 0.1f))
            foreach (var receiver in receivers.ToArray()) receiver.OnCollision(hit);
    }
}
