/*
 * Drives eye direction by shifting and scaling the main texture of two eye materials rather than
 * by rotating geometry. Each LateUpdate measures yaw and pitch from a head bone to either a
 * look-at target or two animated eye-target bones, and clamps them to configured limits. It then
 * blends per-eye UV rectangles from a default toward outer, inner, upper or lower extremes. The
 * horizontal and vertical results are averaged, scaled by a dilation value that the eyeDilation
 * setter animates over time, and eased onto the materials. Start must run first to cache the
 * materials and bones, and no work is done beyond LoDDistance from the main camera.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Miscellaneous/Eye Solver")]
public class EyeSolver : MonoBehaviour
{
    /// <summary>
    /// Indices into the renderer's materials array; Start reads both, so the renderer needs more
    /// entries than the larger index.
    /// </summary>
    [SerializeField]
    int rightMatIndex = 1;
    [SerializeField]
    int leftMatIndex = 2;
    [SerializeField]
    Renderer _renderer;
    /// <summary>
    /// Multiplied by Time.deltaTime to get the per-frame easing factor for texture offset and
    /// scale; larger values track the target faster.
    /// </summary>
    [SerializeField]
    float looksmooth = 5f;
    public float LoDDistance = 80f;
    /// <summary>
    /// Current, start and end dilation; LateUpdate recomputes the current value from the other two
    /// and _startTime each frame.
    /// </summary>
    private float _cDilation = 1f;
    private float _startDilation = 1f;
    private float _endDilation = 1f;
    public float eyeDilationSpeed = 0.5f;
    private float _startTime = 0f;

    /// <summary>
    /// Write-only: it starts a new dilation transition from the current value, so a change made
    /// mid-transition continues smoothly instead of jumping back.
    /// </summary>
    public float eyeDilation
    {
        set
        {
            _startDilation = _cDilation;
            _endDilation = value;
            _startTime = Time.time;
        }
    }

    public Transform LookAtTarget;
    Transform EyeAnimatorLeft;
    Transform EyeAnimatorRight;
    [SerializeField]
    Transform EyeForwardBone;
    public Transform EyeLookBone { get { return EyeForwardBone; } }
    /// <summary>
    /// Forward of the temporarily rotated head bone, refreshed only on frames that have a non-zero
    /// look target.
    /// </summary>
    private Vector3 _lookForward;
    public Vector3 EyeLookForward { get { return _lookForward; } }
    [SerializeField]
    Vector3 forwardOffset; //where the eyes look when the player doesn't set a look at point

    //material stuff
    [SerializeField]
    UVOffset rightDefault = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset rightOuterMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset rightUpperMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset rightLowerMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset rightInnerMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset leftDefault = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset leftOuterMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset leftUpperMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset leftLowerMax = new UVOffset(Vector2.zero, Vector2.one);
    [SerializeField]
    UVOffset leftInnerMax = new UVOffset(Vector2.zero, Vector2.one);

    /// <summary>
    /// Cached by Start from the renderer's materials; every texture change goes through these two.
    /// </summary>
    Material lmat;
    Material rmat;

    //values where the uvs change
    [SerializeField]
    float maxUpAngle = 45;
    /// <summary>
    /// Pitch limits in degrees: positive pitch is divided by maxUpAngle and negative pitch by
    /// maxDownAngle, so after clamping both fractions stay within 0..1.
    /// </summary>
    [SerializeField]
    float maxDownAngle = -30;
    /// <summary>
    /// Yaw limits per eye; the left pair clamps the negated yaw, the right pair clamps the right
    /// eye's own yaw, and each sign uses its own limit as the divisor.
    /// </summary>
    [SerializeField]
    float maxLeftLeftAngle = 82;
    [SerializeField]
    float maxLeftRightAngle = -30;
    [SerializeField]
    float maxRightRightAngle = 82;
    [SerializeField]
    float maxRightLeftAngle = -30;

    /// <summary>
    /// Dot of the normalized eye-target direction with the head's look forward; 1 means aligned,
    /// and it is reset to 1 when there is no look target.
    /// </summary>
    float _animatedLeftEyeDot = 1;
    public float AnimatedLeftEyeDot { get { return _animatedLeftEyeDot; } }

    float _animatedRightEyeDot = 1;
    public float AnimatedRightEyeDot { get { return _animatedRightEyeDot; } }

    /// <summary>
    /// Last frame's raw yaw, clamped pitch and clamped per-eye yaw, exposed for inspection.
    /// </summary>
    public float vxaxis;

    public float vyaxis;

    public float vleftx;

    public float vrightx;

    //end material stuff
    void Start()
    {
        // renderer.materials returns this renderer's own material instances, so the offsets change
        // only these eyes and not a shared asset.
        lmat = _renderer.materials[leftMatIndex];
        rmat = _renderer.materials[rightMatIndex];

        // The eye-target bones are optional: without them, and without LookAtTarget, the eyes stay
        // at their default UVs.
        EyeAnimatorLeft = UEx.TransformX.DeepSearch(transform, "EYETARGET_L");
        if (!EyeAnimatorLeft)
        {
            Debug.Log("could not find left eye");
        }

        EyeAnimatorRight = UEx.TransformX.DeepSearch(transform, "EYETARGET_R");
        if (!EyeAnimatorRight)
        {
            Debug.Log("could not find right eye");
        }

        // The head bone falls back to a search by name; if that also fails, the component disables
        // itself, which stops LateUpdate from running.
        if (!EyeForwardBone)
        {
            EyeForwardBone = UEx.TransformX.DeepSearch(transform, "def_Head");
        }

        if (!EyeForwardBone)
        {
            Debug.LogError("Could not find the eye forward bone, and one was never assigned");
            enabled = false;
        }

    }

    void LateUpdate()
    {
		 // Comparing squared distances avoids a square root; for example, LoDDistance 80 skips
		 // updates once the squared distance exceeds 6400.
		 if((CameraCache.Main.transform.position - EyeForwardBone.position).sqrMagnitude > LoDDistance * LoDDistance) return;

        //vector3 zero because we're in local space and we want to solve eye to head vectors
        Vector3 LookTarget = Vector3.zero;
        Vector3 cLookTarget = Vector3.zero;

        // Solve the vectors from eyebone to target
        Vector3 cLeft = EyeAnimatorLeft ? EyeAnimatorLeft.position - EyeForwardBone.position : Vector3.zero;
        Vector3 cRight = EyeAnimatorRight ? EyeAnimatorRight.position - EyeForwardBone.position : Vector3.zero;
        // A look-at target gives both eyes the same vector; otherwise both animated bones must
        // exist, and each eye follows its own bone.
        if (LookAtTarget)
        {
            LookTarget = (LookAtTarget.position - EyeForwardBone.position);
            cLookTarget = LookAtTarget.position - EyeForwardBone.position;
        }
        else if (EyeAnimatorLeft && EyeAnimatorRight)
        {
            LookTarget = cLeft;
            cLookTarget = cRight;
        }



        float eyeYaw = 0f;
        float eyePitch = 0f;
        float lookAngleLeft = 0f;
        float lookAngleRight = 0f;
        float rightEyePitch = 0;

        // Zero means there is neither a target nor both eye bones, so all angles stay 0 and the
        // UVs fall back to the defaults.
        if (LookTarget != Vector3.zero)
        {
            // The bone is rotated so that its forward axis points along the look direction,
            // measured, and then restored from rot before anything else sees it.
            Quaternion rot = EyeForwardBone.rotation;
            EyeForwardBone.Rotate(Vector3.up, -90, Space.Self);
            EyeForwardBone.Rotate(Vector3.forward, -90, Space.Self);

            _lookForward = EyeForwardBone.forward;

            Debug.DrawRay(EyeForwardBone.position, EyeForwardBone.forward);
            Debug.DrawRay(EyeForwardBone.position, LookTarget, Color.red);
            Debug.DrawRay(EyeForwardBone.position, cLookTarget, Color.blue);

            _animatedLeftEyeDot = Vector3.Dot(UEx.Vector3X.FastNormalized(cLeft), EyeForwardBone.forward);
            _animatedRightEyeDot = Vector3.Dot(UEx.Vector3X.FastNormalized(cRight), EyeForwardBone.forward);

            // Yaw is measured around the bone's up and pitch around its negative right, both in
            // degrees from the rotated forward.
            eyeYaw = UEx.Vector3X.AngleAroundAxis(EyeForwardBone.forward, LookTarget, EyeForwardBone.up);
            lookAngleRight = UEx.Vector3X.AngleAroundAxis(EyeForwardBone.forward, cLookTarget, EyeForwardBone.up);
            eyePitch = UEx.Vector3X.AngleAroundAxis(EyeForwardBone.forward, LookTarget, -EyeForwardBone.right);
            rightEyePitch = UEx.Vector3X.AngleAroundAxis(EyeForwardBone.forward, cLookTarget, -EyeForwardBone.right);
            //cleanup orientation
            EyeForwardBone.rotation = rot;




            // The left yaw is negated so that positive values of both eyes map to their OuterMax
            // offsets below; for example, eyeYaw -100 becomes 100 and clamps to 82.
            lookAngleLeft = Mathf.Clamp(-eyeYaw, maxLeftRightAngle, maxLeftLeftAngle);
            lookAngleRight = Mathf.Clamp(lookAngleRight, maxRightLeftAngle, maxRightRightAngle);

            eyePitch = Mathf.Clamp(eyePitch, maxDownAngle, maxUpAngle);
            rightEyePitch = Mathf.Clamp(rightEyePitch, maxDownAngle, maxUpAngle);
        }
        else
        {
            _animatedLeftEyeDot = 1f;
            _animatedRightEyeDot = 1f;
        }

        //interpolate between offsets then solve uvs

        vxaxis = eyeYaw;
        vyaxis = eyePitch;
        vleftx = lookAngleLeft;
        vrightx = lookAngleRight;
        UVOffset lx = UVOffset.zero;
        // The clamping above keeps each fraction in 0..1: 41 of 82 degrees blends halfway to
        // leftOuterMax, and -15 of -30 blends halfway to leftInnerMax.
        if (lookAngleLeft > 0)
            lx = UVOffset.Lerp(leftDefault, leftOuterMax, Mathf.Abs(lookAngleLeft / maxLeftLeftAngle));
        else
            lx = UVOffset.Lerp(leftDefault, leftInnerMax, Mathf.Abs(lookAngleLeft / maxLeftRightAngle));

        UVOffset rx = UVOffset.zero;
        if (lookAngleRight > 0)
            rx = UVOffset.Lerp(rightDefault, rightOuterMax, Mathf.Abs(lookAngleRight / maxRightRightAngle));
        else
            rx = UVOffset.Lerp(rightDefault, rightInnerMax, Mathf.Abs(lookAngleRight / maxRightLeftAngle));

        UVOffset ly = UVOffset.zero;
        UVOffset ry = UVOffset.zero;
        if (eyePitch > 0)
        {
            float lfrac = Mathf.Abs(eyePitch / maxUpAngle);
            ly = UVOffset.Lerp(leftDefault, leftUpperMax, lfrac);
        }
        else
        {
            float lfrac = Mathf.Abs(eyePitch / maxDownAngle);
            ly = UVOffset.Lerp(leftDefault, leftLowerMax, lfrac);
        }
        if (rightEyePitch > 0)
        {
            float rfrac = Mathf.Abs(rightEyePitch / maxUpAngle);
            ry = UVOffset.Lerp(rightDefault, rightUpperMax, rfrac);
        }
        else
        {
            float rfrac = Mathf.Abs(rightEyePitch / maxDownAngle);
            ry = UVOffset.Lerp(rightDefault, rightLowerMax, rfrac);
        }


        // Each eye averages its vertical and horizontal results; since both start from the
        // default, full outer yaw with zero pitch lands halfway between the default and the outer
        // maximum.
        UVOffset l = UVOffset.Lerp(ly, lx, 0.5f);
        UVOffset r = UVOffset.Lerp(ry, rx, 0.5f);

        // Mathf.Lerp clamps its factor, so with eyeDilationSpeed 0.5 the value is halfway 0.25
        // seconds after a set and holds at the end value from 0.5 seconds on.
        _cDilation = Mathf.Lerp(_startDilation, _endDilation, (Time.time - _startTime) / eyeDilationSpeed);

        float leftScale = _cDilation;
        // The eye bones' local z scale multiplies the dilation, so scaling those bones also
        // changes the texture scale.
        if (EyeAnimatorLeft != null)
            leftScale *= EyeAnimatorLeft.localScale.z;

        float rightScale = _cDilation;
        if (EyeAnimatorRight != null)
            rightScale *= EyeAnimatorRight.localScale.z;

        // Scales the offset and shifts it by 1 - 1/scale; scale 1 leaves the offset unchanged,
        // while scale 2 with offset 0 gives -0.5.
        Vector2 voffset = new Vector2((l.offset.x * leftScale) - (1 - (1 / leftScale)), (l.offset.y * leftScale) - (1 - (1 / leftScale)));

        Vector2 rvoffset = new Vector2((r.offset.x * rightScale) - (1 - (1 / rightScale)), (r.offset.y * rightScale) - (1 - (1 / rightScale)));

        // Vector2.Lerp clamps t at 1, so a low frame rate or a large looksmooth snaps straight to
        // the target.
        float t = Time.deltaTime * looksmooth;

        lmat.mainTextureOffset = Vector2.Lerp(lmat.mainTextureOffset, voffset, t);
        lmat.mainTextureScale = Vector2.Lerp(lmat.mainTextureScale, l.scale * leftScale, t);

        rmat.mainTextureOffset = Vector2.Lerp(rmat.mainTextureOffset, rvoffset, t);
        rmat.mainTextureScale = Vector2.Lerp(rmat.mainTextureScale, r.scale * rightScale, t);
    }

    /// <summary>
    /// Editor preview: calls Start to recache the materials, shows the default, inner, outer, upper
    /// and lower offsets for half a second each, then restores the left material's saved offset and
    /// scale.
    /// </summary>
    [ContextMenu("Cycle Through Offsets")]
    IEnumerator ShowAllOffsets()
    {
        Start();
        Vector2 oldLeftOffset = lmat.mainTextureOffset;
        Vector2 oldLeftScale = lmat.mainTextureScale;

        lmat.mainTextureOffset = leftDefault.offset;
        lmat.mainTextureScale = leftDefault.scale;

        rmat.mainTextureOffset = rightDefault.offset;
        rmat.mainTextureScale = rightDefault.scale;

        yield return new WaitForSeconds(0.5f);

        lmat.mainTextureOffset = leftInnerMax.offset;
        lmat.mainTextureScale = leftInnerMax.scale;

        rmat.mainTextureOffset = rightInnerMax.offset;
        rmat.mainTextureScale = rightInnerMax.scale;

        yield return new WaitForSeconds(0.5f);

        lmat.mainTextureOffset = leftOuterMax.offset;
        lmat.mainTextureScale = leftOuterMax.scale;

        rmat.mainTextureOffset = rightOuterMax.offset;
        rmat.mainTextureScale = rightOuterMax.scale;

        yield return new WaitForSeconds(0.5f);

        lmat.mainTextureOffset = leftUpperMax.offset;
        lmat.mainTextureScale = leftUpperMax.scale;

        rmat.mainTextureOffset = rightUpperMax.offset;
        rmat.mainTextureScale = rightUpperMax.scale;

        yield return new WaitForSeconds(0.5f);

        lmat.mainTextureOffset = leftLowerMax.offset;
        lmat.mainTextureScale = leftLowerMax.scale;

        rmat.mainTextureOffset = rightLowerMax.offset;
        rmat.mainTextureScale = rightLowerMax.scale;

        yield return new WaitForSeconds(0.5f);

        lmat.mainTextureOffset = oldLeftOffset;
        lmat.mainTextureScale = oldLeftScale;
    }
}
