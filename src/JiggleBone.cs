/*
 * Simulates a springy bone: each LateUpdate, a point chases a target placed targetDistance along
 * boneAxis, under stiffness, mass, damping and downward gravity. The bone then turns with LookAt
 * to face that point. The point is kept within MaximumMovement of the target, and the bone's local
 * scale can stretch along its axis and squash across it by the lag distance. No work is done when
 * the main camera is beyond EnableDistance.
 */
using UnityEngine;

public class JiggleBone : MonoBehaviour
{
    public float EnableDistance = 20f;
    [SerializeField]
    bool _useOriginalRotation;
    Quaternion _originalRotation;
    public Vector3 boneAxis = new Vector3(0.0f, 0.0f, 1.0f);
    public float MaximumMovement;
    Vector3 dynamicPos = new Vector3();
    public Vector3 UpVector = new Vector3(0.0f, 1.0f, 0.0f);
    public Vector3 PostRotation = new Vector3(0.0f,0.0f,0.0f);
    public float targetDistance = 2.0f;
    [SerializeField]
    Vector3 _stiffness = new Vector3(0.1f, 0.1f, 0.1f);
    public float bMass = 0.9f;
    public float bDamping = 0.75f;
    public float bGravity = 0.75f;
    Vector3 force = new Vector3();
    Vector3 acc = new Vector3();
    Vector3 vel = new Vector3();
    public bool SquashAndStretch = true;
    public float sideStretch = 0.15f;
    public float frontStretch = 0.2f;
    Transform _trans; //cache the transform here to avoid slow calls

    void Awake()
    {
        _trans = transform;
        // Seeds the dynamic point at the rest target so that the first frame starts with no spring
        // offset.
        Vector3 targetPos = _trans.position + _trans.TransformDirection(new Vector3(
                    boneAxis.x * targetDistance,
                    boneAxis.y * targetDistance,
                    boneAxis.z * targetDistance));
        dynamicPos = targetPos;
        _originalRotation = _trans.localRotation;
    }

    [ContextMenu("Figure Up Vector")]
    void FigureUpVector()
    {
        // Results in world up minus this transform's forward, stored as the up hint used with
        // LookAt.
        UpVector = transform.position + Vector3.up - transform.position - transform.forward;
    }

    void LateUpdate()
    {
        if((CameraCache.Main.transform.position - _trans.position).sqrMagnitude > EnableDistance*EnableDistance) return;
        
        // Resetting the local rotation first keeps the last frame's LookAt and PostRotation out of
        // the target computed below.
        _trans.localRotation = _useOriginalRotation ? _originalRotation : new Quaternion();
        Vector3 fwd = _trans.TransformDirection(new Vector3(
                    boneAxis.x * targetDistance,
                    boneAxis.y * targetDistance,
                    boneAxis.z * targetDistance));
        Vector3 up = _trans.TransformDirection(UpVector);
        Vector3 targetPos = _trans.position + _trans.TransformDirection(new Vector3(
                    boneAxis.x * targetDistance,
                    boneAxis.y * targetDistance,
                    boneAxis.z * targetDistance));
        

        // Runs per axis once per call, with no time scaling: a 1 unit lag with stiffness 0.1, mass
        // 0.9 and damping 0.75 gives force 0.1 and adds about 0.028 to the velocity.
        force.x = (targetPos.x - dynamicPos.x) * _stiffness.x;
        acc.x = force.x / bMass;
        vel.x += acc.x * (1.0f - bDamping);

        force.y = (targetPos.y - dynamicPos.y) * _stiffness.y;
        // Gravity acts on the world y axis only, at a tenth of bGravity.
        force.y -= bGravity / 10;
        acc.y = force.y / bMass;
        vel.y += acc.y * (1.0f - bDamping);

        force.z = (targetPos.z - dynamicPos.z) * _stiffness.z;

        acc.z = force.z / bMass;
        vel.z += acc.z * (1.0f - bDamping);

        // The point moves by the accumulated velocity plus this frame's force.
        dynamicPos += (vel + force);





        Vector3 dif = (dynamicPos - targetPos);
        // A MaximumMovement of 0 clamps the offset to zero, which pins the point to the target.
        dif = Vector3.ClampMagnitude(dif, MaximumMovement);
        //Assign MaximumMovementAdjustment

        dynamicPos = dif + targetPos;

        _trans.LookAt(dynamicPos, up);

        if (SquashAndStretch)
        {
            Vector3 squashEval = (dynamicPos - targetPos);
            // Axes where boneAxis is 0 shrink and the others grow; a 0.5 lag gives 1 - 0.5*0.15 =
            // 0.925 sideways and 1 + 0.5*0.2 = 1.1 along the bone.
            float distFactor = squashEval.magnitude;
            float stretchFactorX;
            if (boneAxis.x == 0)
            {
                stretchFactorX = 1.0f + ((-distFactor) * sideStretch);
            }
            else
            {
                stretchFactorX = 1.0f + ((distFactor) * frontStretch);
            }
            float stretchFactorY;
            if (boneAxis.y == 0)
            {
                stretchFactorY = 1.0f + ((-distFactor) * sideStretch);
            }
            else
            {
                stretchFactorY = 1.0f + ((distFactor) * frontStretch);
            }
            float stretchFactorZ;
            if (boneAxis.z == 0)
            {
                stretchFactorZ = 1.0f + ((-distFactor) * sideStretch);

            }
            else
            {
                stretchFactorZ = 1.0f + ((distFactor) * frontStretch);
            }

            // The scale is set outright rather than multiplied, so any scale authored on this bone
            // is replaced.
            _trans.localScale = new Vector3(stretchFactorX, stretchFactorY, stretchFactorZ);
           
        }
        // Applied after LookAt as a local Euler rotation in degrees.
        _trans.Rotate(PostRotation,Space.Self);
    }

    void OnDrawGizmos()
    {
    }

    void OnDrawGizmosSelected()
    {
    }
}
