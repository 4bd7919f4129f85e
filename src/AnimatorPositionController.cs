/*
 * Feeds an Animator three float parameters each frame from the AlignmentTracker's smoothed
 * velocity, expressed along this object's own axes. The component then runs the tracker's late
 * update itself, after Update has read that frame's velocity. The parameter hashes are computed on
 * first use and cached in nullable static fields, so each name is hashed only once per run.
 */
using UnityEngine;
using UEx;

[RequireComponent(typeof(AlignmentTracker))]
public class AnimatorPositionController : MonoBehaviour
{
    /// <summary>
    /// The null-coalescing assignment hashes the name only while the cached field is null, and
    /// returns the stored value on every later call.
    /// </summary>
    public static int SpeedX { get { return (_spdX ?? (_spdX = Animator.StringToHash("SpeedX"))).Value; } }
    public static int SpeedY { get { return (_spdY ?? (_spdY = Animator.StringToHash("SpeedY"))).Value; } }
    public static int SpeedZ { get { return (_spdZ ?? (_spdZ = Animator.StringToHash("SpeedZ"))).Value; } }

    [SerializeField]
    Animator _anim;

    AlignmentTracker _tracker;
    Transform _trans;

    static int? _spdZ;
    static int? _spdY;
    static int? _spdX;

    void Awake() {
        if(_anim == null) {
            _anim = GetComponent<Animator>();
        }
        this.Assert(_anim != null, "disabling due to lack of set Animator");

        _tracker = GetComponent<AlignmentTracker>();
        _trans = transform;
    }

    void Update() {
        // Subtracting the transformed origin cancels this object's position, so only its rotation
        // and scale act on the velocity; for example, a world velocity along the object's forward
        // axis ends up in v.z.
        var v = _trans.InverseTransformPoint(_tracker.velocitySmoothed)
              - _trans.InverseTransformPoint(Vector3.zero);

        _anim.SetFloat(SpeedZ, v.z);
        _anim.SetFloat(SpeedX, v.x);
        _anim.SetFloat(SpeedY, v.y);
    }

    void LateUpdate() {
        // The tracker is advanced here rather than in its own callback, so the velocity read in
        // Update comes from before this step.
        _tracker.ControlledLateUpdate();
    }
}
