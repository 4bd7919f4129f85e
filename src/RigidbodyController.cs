using UnityEngine;
using UEx;

/// <summary>
/// Uses Unity's rigidbody for legacy physics.
/// </summary>
[RequireComponent( typeof( CapsuleCollider ), typeof( Rigidbody ) )]
[AddComponentMenu( "Physics/Rigidbody Controller" )]
public class RigidbodyController : MonoBehaviour
{
    // References
    /// <summary>
    /// Reference to the transform that is cached for performance.
    /// </summary>
	private Transform _trans;
    /// <summary>
    /// Reference to the collider that is cached for performance.
    /// </summary>
    private CapsuleCollider _coll;
    /// <summary>
    /// Reference to the collision flags of the trigger and rigidbody.
    /// Used for checking the collision status of the current physics components.
    /// </summary>
    private CollisionFlags _collFlags;
    /// <summary>
    /// Reference to the rigidbody that is cached for performance.
    /// </summary>
    private Rigidbody _body;

    // Settings
    [SerializeField]
    private float _antiBumpFactor = 0.75f;

    private bool _hasUsedMove = true;
    private Vector3 _lastMoveDirection = Vector3.zero;

    /// <summary>
    /// The collision flags gathered from the latest collisions.
    /// </summary>
    public CollisionFlags CollisionFlags
    {
        get
        {
            return _collFlags;
        }
    }

    public bool IsGrounded
    {
        get;
        private set;
    }

    public Vector3 Velocity
    {
        get
        {
            return _body.velocity;
        }
    }

    /// <summary>
    /// Physics and collision handling
    /// </summary>
    void FixedUpdate()
    {
        if ( IsGrounded )
        {
            // While grounded, a small downward velocity change each physics step keeps the body on
            // the slope instead of bouncing off bumps.
            _body.AddForce(-_trans.up * _antiBumpFactor, ForceMode.VelocityChange );
        }
        // The contacts of the coming physics step set the flags afresh.
        _collFlags = CollisionFlags.None;
        IsGrounded = false;

        // Sets the velocity directly to the requested one in a single step, so a Move call fully
        // sets the velocity, gravity included.
        Vector3 velocityChange = (_lastMoveDirection - _body.velocity);
        _body.AddForce( velocityChange, ForceMode.VelocityChange );
        // If no new Move call comes before LateUpdate, the stored direction is cleared, so a frame
        // without Move stops the body.
        _hasUsedMove = true;
    }

    void Awake()
    {
        _trans = this.transform;
        _coll = this.GetComponent<CapsuleCollider>();
        _body = this.rigidbody;
    }

    public void Move( Vector3 direction )
    {
        // Move takes a per-frame offset like CharacterController.Move; dividing by deltaTime turns
        // it into a velocity, e.g. 0.1 at 50 fps gives 5 units/s.
        _lastMoveDirection = direction * (1f / Time.deltaTime);
        _hasUsedMove = false;
    }

    void LateUpdate()
    {
        if ( _hasUsedMove )
            _lastMoveDirection = Vector3.zero;
    }

    /// <summary>
    /// Physics and collision handling
    /// </summary>
    void OnCollisionEnter( Collision collInfo )
    {
        OnCollisionStay( collInfo );
    }

    void OnCollisionStay( Collision collInfo )
    {
        // Flags are OR-ed in over the step's contacts; FixedUpdate clears them before the next
        // step, so IsGrounded holds only while a bottom contact lasts.
        IsGrounded = false;

        Vector3 coordA;
        Vector3 coordB;

        {
            Vector3 center = _coll.bounds.center;
            // coordA and coordB are the centres of the capsule's end spheres; a contact nearest
            // one end counts as below or above, otherwise as a side.
            Vector3 axisOffset = _trans.up * ( _coll.height - _coll.radius * 2f ) * 0.5f;
            axisOffset = Vector3.Scale( axisOffset, _trans.localScale );
            coordA = center - axisOffset;
            coordB = center + axisOffset;
        }

        Debug.DrawLine( coordA, coordB, Color.green );

        const CollisionFlags bottom = CollisionFlags.CollidedBelow;
        const CollisionFlags top = CollisionFlags.CollidedAbove;
        const CollisionFlags side = CollisionFlags.CollidedSides;

        foreach ( ContactPoint contactPoint in collInfo.contacts )
        {
            Debug.DrawLine( contactPoint.thisCollider.bounds.center, contactPoint.point, Color.red );

            int nearWhich = 0;
            Vector3X.SqrLineDistance( coordA, coordB, contactPoint.point, ref nearWhich );

            if ( nearWhich == 1 )
                _collFlags |= bottom;
            else if ( nearWhich == 2 )
                _collFlags |= top;
            else
                _collFlags |= side;
        }

        IsGrounded = ( _collFlags & bottom ) > 0;
    }
}
