/*
 * Fires a one-shot ground hit each time a tracked transform swings across a pair of planes set in
 * this object's local space. Each TransformLatch keeps its own armed flag: reaching the reset
 * plane's side arms it, and reaching the trigger plane's side then fires once and disarms. On a
 * firing, LateUpdate casts a short ray and passes the hit to the sound and particle receivers.
 * Start fills any receiver left unassigned from the root object.
 */
using System;
using UnityEngine;
using UEx;

public class AnimationAudioLatch : MonoBehaviour
{
	#region inner classes
	[Serializable]
	private class TransformLatch
	{
		public Transform Transform;

		/// <summary>
		/// Stored in this object's local space and moved into world space on every Check, so the
		/// planes follow the object as it animates.
		/// </summary>
		public Plane TriggerPlane;
		public Plane ResetPlane;

		/// <summary>
		/// Starts false, so a latch must reach the reset side before its first firing.
		/// </summary>
		private bool _isTriggerable;

		public bool Check(Transform rootTransform)
		{
			// TransformPoint applies position, rotation and scale, while TransformDirection
			// applies rotation only, so the normal keeps its length.
			var tri = new Plane()
			{
				Position = rootTransform.TransformPoint(TriggerPlane.Position),
				Normal = rootTransform.TransformDirection(TriggerPlane.Normal)
			};

			var res = new Plane()
			{
				Position = rootTransform.TransformPoint(ResetPlane.Position),
				Normal = rootTransform.TransformDirection(ResetPlane.Normal)
			};
			// Only the plane matching the current state is tested, so staying on the trigger side
			// yields true once, not on every frame.
			if (_isTriggerable)
			{

				if (tri.GetSide(Transform.position))
				{
					_isTriggerable = false;
					return true;
				}
			}
			else
			{
				if (res.GetSide(Transform.position))
				{
					_isTriggerable = true;
				}
			}
			return false;
		}
	}

	[Serializable]
	public sealed class Plane
	{
		public Vector3 Position = Vector3.zero;
		public Vector3 Normal = Vector3.up;

		/// <summary>
		/// Returns true on the normal's side and on the plane itself, since a dot of exactly 0
		/// passes; e.g. Position (0,0,0), Normal up, point (0,-0.1,0) gives dot -0.1, so false.
		/// </summary>
		public bool GetSide(Vector3 position)
		{
			var heading = position - Position;

			// dot is how close we are to the normal
			float dot = Vector3.Dot(heading, Normal);

			// if dot is above 0, we are in the direction of the normal
			return dot >= 0;
		}
	}
	#endregion

	[SerializeField]
	private TransformLatch[] _latches;

	private Transform _trans;
	private IRayHitEvent[] _receivers;

	[SerializeField]
	private SoundSurfacePlayer _rootReceiver;

	[SerializeField]
	private StepParticle _particleReceiver;

	void Start()
	{
		_trans = transform;
		if (!_rootReceiver)
		{
			_rootReceiver = transform.root.gameObject.GetComponent<SoundSurfacePlayer>();
		}
		if (!_particleReceiver)
		{
			_particleReceiver = transform.root.gameObject.GetComponent<StepParticle>();
		}
	}

	void LateUpdate()
	{
		for (int i = 0; i < _latches.Length; i++)
		{
			var latch = _latches[i];
			if (latch.Check(_trans))
			{
                // The origin adds the reset plane's local offset, untransformed, to the latch's
                // world position; the ray runs down this object's local up and reaches at most 1
                // unit.
                Ray ray = new Ray(latch.Transform.position + latch.ResetPlane.Position, -_trans.up);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 1f))
				{
					if (_rootReceiver)
					{
						_rootReceiver.OnCollision(hit);
					}
					if (_particleReceiver)
					{
						_particleReceiver.OnCollision(hit);
					}
				}
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		for (int i = 0; i < _latches.Length; i++)
		{
			TransformLatch latch = _latches[i];

			Vector3 position = transform.TransformPoint(latch.TriggerPlane.Position);
			Vector3 normal = transform.TransformDirection(latch.TriggerPlane.Normal);
			// LookRotation points forward along the normal, so the rotated right and up axes lie
			// in the plane and form the drawn square.
			Quaternion rot = Quaternion.LookRotation(normal);

			Vector3 a = RotatePoint(rot, Vector3.right) + position;
			Vector3 b = RotatePoint(rot, Vector3.up) + position;
			Vector3 c = RotatePoint(rot, -Vector3.right) + position;
			Vector3 d = RotatePoint(rot, -Vector3.up) + position;
			Vector3 n = RotatePoint(rot, Vector3.forward) + position;

			// Trigger planes are drawn in red, reset planes in green, and both normals in blue.
			Gizmos.color = Color.red;
			Gizmos.DrawLine(a, b);
			Gizmos.DrawLine(a, d);
			Gizmos.DrawLine(d, c);
			Gizmos.DrawLine(b, c);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(position, n);

			position = transform.TransformPoint(latch.ResetPlane.Position);
			normal = transform.TransformDirection(latch.ResetPlane.Normal);
			rot = Quaternion.LookRotation(normal);

			a = RotatePoint(rot, Vector3.right) + position;
			b = RotatePoint(rot, Vector3.up) + position;
			c = RotatePoint(rot, -Vector3.right) + position;
			d = RotatePoint(rot, -Vector3.up) + position;
			n = RotatePoint(rot, Vector3.forward) + position;

			Gizmos.color = Color.green;
			Gizmos.DrawLine(a, b);
			Gizmos.DrawLine(a, d);
			Gizmos.DrawLine(d, c);
			Gizmos.DrawLine(b, c);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(position, n);
		}
	}

	/// <summary>
	/// Scales the axis, then rotates it; with the default 0.25, Vector3.right becomes a corner 0.25
	/// from the plane's center.
	/// </summary>
	private static Vector3 RotatePoint(Quaternion rotation, Vector3 direction, float scale = .25f)
	{
		return rotation * (direction * scale);
	}
}
