/*
 * Keeps a remote object's Transform in step with its owner. The owner's OnSerializeStream writes a
 * timestamp, a position and one or three rotation angles each network tick, and on other clients
 * OnDeserializeStream turns each message into a State in a time-sorted queue. Update runs only on
 * non-owners. It renders the object a short delay behind the present, blending between the two
 * states around that moment, or projecting past the newest state when data is late. Teleport
 * empties the queue so that stale states are not blended across a jump.
 */
using LoE.Shared;
using PNetU;

using UEx;

using UnityEngine;

/// <summary>
/// Position/Rotation information synchronization
/// Runs on-top of the PNet network library/tick rate
/// Interpolates between positions and extrapolates when data runs out
/// </summary>
public class PositionRotationSynchronization : MonoBehaviour
{
    /// <summary>
    /// Set in QueueState by each Update: blending two states, projecting past the newest one, or
    /// holding because there is too little or too old data.
    /// </summary>
    public enum EnqueueStatus
    {
        Interpolate,
        Extrapolate,
        RanOut
    }

    public sealed class State
    {
        public Vector3 Position;

        public Quaternion Rotation;

        public float Time;

        public State(Vector3 position, Quaternion rotation, float time)
        {
            Position = position;
            Rotation = rotation;
            Time = time;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", Position, Rotation, Time);
        }
    }

    /// <summary>
    /// Update treats the front of this queue as the earliest state it has not yet passed.
    /// </summary>
    private SortedQueue<PositionRotationSynchronization.State> states = new SortedQueue<PositionRotationSynchronization.State>((PositionRotationSynchronization.State a, PositionRotationSynchronization.State b) => b.Time.CompareTo(a.Time));
    /// <summary>
    /// 2π; angles are packed into 8 bits over the range −2π to 2π, so each step is about 0.049 rad.
    /// </summary>
    private const float PI_2 = 6.2831855f;

    [SerializeField]
    private float netInterp = 0.09f;

    [SerializeField]
    private float pingMult = 0.7f;

    [SerializeField]
    private float _maxExtrapolationTime = 1f;

    [SerializeField]
    private float _smoothingFactor = 0.25f;

    [SerializeField]
    private bool XZRotationSynchronization = false;

    private Transform _transform;

    private PNetU.NetworkView netview;

    private float _jitter;

    private float _ping;

    private Vector3 _rightHandPos;

    private Vector3 _leftHandPos;

    public static Bounds RoomBounds = LoE.Shared.PonyData.DefaultBounds;

    public SortedQueue<PositionRotationSynchronization.State> States
    {
        get
        {
            return this.states;
        }
    }

    public float Jitter
    {
        get
        {
            return this._jitter;
        }
    }

    public float Ping
    {
        get
        {
            return this._ping;
        }
    }

    public PositionRotationSynchronization.State LeftHandState
    {
        get;
        private set;
    }

    public PositionRotationSynchronization.State RightHandState
    {
        get;
        private set;
    }

    public float Duration
    {
        get;
        private set;
    }

    public float InterpolationTime
    {
        get;
        private set;
    }

    public PositionRotationSynchronization.EnqueueStatus QueueState
    {
        get;
        private set;
    }

    public float TInterp
    {
        get;
        private set;
    }


    private void Awake()
    {
        netview = base.GetComponent<PNetU.NetworkView>();
        _transform = transform;
        netview.OnFinishedCreation += FinishedCreating;
        netview.OnDeserializeStream += OnDeserializeStream;
        netview.SetSerializationMethod(OnSerializeStream, 28);
    }

    private void FinishedCreating()
    {
        // The owner drives its own Transform, so it disables this component to stop Update, while
        // remote copies switch off state synchronization on their view.
        if (netview.IsMine)
        {
            enabled = false;
        }

        if (!netview.IsMine)
        {
            netview.StateSynchronization = NetworkStateSynchronization.Off;
        }
    }

    private void OnDeserializeStream(Lidgren.Network.NetIncomingMessage msg)
    {
        if (netview.IsMine) return;

        // Converts the sender's timestamp into local Time.time: for example, Time.time 100,
        // NetTime.Now 500 and a received time of 499.9 give 99.9.
        float time = (float)(Time.time - Lidgren.Network.NetTime.Now + msg.ReadTime(false));

        Quaternion rotation = new Quaternion();
        Vector3 position, eulerRotation;

        eulerRotation = new Vector3();

        // With at most 72 bits left, the position is in the compact form: three 16-bit values
        // scaled into RoomBounds (48 bits), which leaves room for one or three 8-bit angles.
        // Anything longer is read with Vector3Serializer.
        if (msg.RemainingBits <= 72)
        {
            position = new Vector3(
                msg.ReadRangedSingle(RoomBounds.min.x, RoomBounds.max.x, 16),
                msg.ReadRangedSingle(RoomBounds.min.y, RoomBounds.max.y, 16),
                msg.ReadRangedSingle(RoomBounds.min.z, RoomBounds.max.z, 16));
        }
        else
        {
            Debug.LogWarning("Vector3Serializer used for position deserialization!");
            position = Vector3Serializer.Deserialize(msg);
        }

        // Fewer than 24 bits means only yaw was sent, so pitch and roll stay zero.
        if(msg.RemainingBits < 24)
        {
            eulerRotation.y = msg.ReadRangedSingle(-PI_2, PI_2, 8);
            XZRotationSynchronization = false;
        }
        else
        {
            eulerRotation = new Vector3(
                msg.ReadRangedSingle(-PI_2, PI_2, 8),
                msg.ReadRangedSingle(-PI_2, PI_2, 8),
                msg.ReadRangedSingle(-PI_2, PI_2, 8));
            XZRotationSynchronization = true;
        }

        // A corrupt sample is dropped instead of being queued, so it never reaches the Transform.
        if(Vector3X.IsNaN(position) || Vector3X.IsNaN(eulerRotation))
        {
            Debug.LogError("NaN. position: " + position + " eulerRotation: " + eulerRotation);
            return;
        }

        rotation = RotationHelper.EulToQuat2(eulerRotation);

        states.Enqueue(new PositionRotationSynchronization.State(position, rotation, time), true);
    }

    private void OnSerializeStream(Lidgren.Network.NetOutgoingMessage msg)
    {
        if (!netview.IsMine) return;

        // The field order must match OnDeserializeStream exactly: time first, then position, then
        // the angles.
        msg.WriteTime(false);

        Vector3Serializer position = new Vector3Serializer(_transform.position);
        position.OnSerialize(msg);

        Vector3 rotation = RotationHelper.QuatToEul2(_transform.rotation);

        if (XZRotationSynchronization)
        {
            msg.WriteRangedSingle(rotation.x, -PI_2, PI_2, 8);
            msg.WriteRangedSingle(rotation.y, -PI_2, PI_2, 8);
            msg.WriteRangedSingle(rotation.z, -PI_2, PI_2, 8);
        }
        else
        {
            msg.WriteRangedSingle(rotation.y, -PI_2, PI_2, 8);
        }
    }


    private void Update()
    {
        if(netview.IsMine)
           return;

        // Blending needs at least two states; with fewer, the Transform is left where it is.
        if (states.Count < 2)
        {
            QueueState = PositionRotationSynchronization.EnqueueStatus.RanOut;
        }
        else
        {
            // This is the age of the front state. It is smoothed into _ping, and its drift from
            // _ping into _jitter, at a rate of 0.3 × deltaTime per frame.
            float statetimeQueVsTime = Time.time - states.Peek().Time;

            _jitter = Mathf.Lerp(_jitter, Mathf.Abs(this._ping - statetimeQueVsTime), Time.deltaTime * 0.3f);
            _ping = Mathf.Lerp(_ping, statetimeQueVsTime, Time.deltaTime * 0.3f);

            // With netInterp 0.09, pingMult 0.7 and a ping of 0.2 s, TInterp is 0.09 + 0.14 = 0.23
            // s, so the object is shown 0.23 s in the past.
            TInterp = netInterp + Mathf.Clamp(_ping * pingMult, 0f, 0.99f);
            InterpolationTime = Time.time - TInterp;
            State item = states.Peek();

            // Steps past states older than the render time and keeps the last one passed as
            // LeftHandState. The loop stops with two states left, so a right-hand state always
            // remains.
            if (item.Time < InterpolationTime)
            {
                while (states.Count > 2)
                {
                    LeftHandState = states.Dequeue();
                    item = states.Peek();
                    if (item.Time > InterpolationTime)
                    {
                        break;
                    }
                }
            }

            RightHandState = item;

            // LeftHandState persists across frames; if none was ever set, or it is not earlier
            // than the render time, there is no segment to use.
            if (LeftHandState == null || RightHandState == null || LeftHandState.Time >= InterpolationTime)
            {
                QueueState = PositionRotationSynchronization.EnqueueStatus.RanOut;
            }
            else
            {
                Duration = RightHandState.Time - LeftHandState.Time;

                _rightHandPos = RightHandState.Position;
                _leftHandPos = LeftHandState.Position;

                if (RightHandState.Time >= InterpolationTime)
                {
                    float t = 0.0f;

                    if (Duration > 0.0001f)
                    {
                        // For example, left at 10.0, right at 10.1 and a render time of 10.04 give
                        // t = 0.04 / 0.1 = 0.4.
                        t = (InterpolationTime - LeftHandState.Time) / Duration;
                    }

                    Vector3 setPos = Vector3.Lerp(LeftHandState.Position, RightHandState.Position, t);
                    Quaternion setRot = Quaternion.Slerp(LeftHandState.Rotation, RightHandState.Rotation, t);

                    // Eases toward the target instead of snapping: at 60 fps with a factor of
                    // 0.25, each frame covers about 1/15 of the remaining gap.
                    _transform.position = Vector3.Lerp(_transform.position, setPos, Time.deltaTime * (1 / _smoothingFactor));
                    _transform.rotation = Quaternion.Slerp(_transform.rotation, setRot, Time.deltaTime * (1 / _smoothingFactor));

                    QueueState = PositionRotationSynchronization.EnqueueStatus.Interpolate;
                }
                else
                {
                    float TIntoExtrapolation = InterpolationTime - RightHandState.Time;

                    // Once the render time is _maxExtrapolationTime seconds past the newest state,
                    // projection stops and the object eases back to that state.
                    if (TIntoExtrapolation >= _maxExtrapolationTime)
                    {
                        _transform.position = Vector3.Lerp(_transform.position, RightHandState.Position, Time.deltaTime * _maxExtrapolationTime);
                        _transform.rotation = Quaternion.Slerp(_transform.rotation, RightHandState.Rotation, Time.deltaTime * _maxExtrapolationTime);

                        QueueState = PositionRotationSynchronization.EnqueueStatus.RanOut;
                        return;
                    }

                    //lerp isn't needed here since lerp doesn't go further than 1

                    //divide elapsed time into the extrapolation by the duration of the last segment
                    float percentageComplete = TIntoExtrapolation / Duration;

                    //continue along the direction of the last segment
                    Vector3 combined = RightHandState.Position - LeftHandState.Position;
                    // For example, a last segment of 0.1 s and 0.05 s past its end give 0.5, which
                    // places the target half a segment beyond RightHandState.
                    Vector3 extrapolation = RightHandState.Position + (combined * percentageComplete);

                    // A NaN projection leaves the position unchanged for this frame, while
                    // rotation still eases toward the newest state.
                    if (Vector3X.IsNaN(extrapolation))
                    {
                        Debug.Log("setting a postion with NaN");
                    }
                    else
                    {
                        _transform.position = Vector3.Lerp(_transform.position, extrapolation, Time.deltaTime * (1 / _smoothingFactor));
                    }
                    _transform.rotation = Quaternion.Slerp(_transform.rotation, RightHandState.Rotation, Time.deltaTime * (1 / _smoothingFactor));

                    QueueState = PositionRotationSynchronization.EnqueueStatus.Extrapolate;
                }
            }
        }
    } 


    public void Teleport()
    {
        // Until two new states arrive, Update reports RanOut and leaves the Transform alone.
        states.Clear();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(_rightHandPos, _leftHandPos);
    }
}
