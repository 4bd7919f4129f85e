/*
 * A collider volume that notifies the SwimBehavior of objects entering or leaving it, and spawns a
 * splash effect on each entry. Rigidbody collisions and CharacterController hits both go through
 * the same Enter and Leave methods.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[AddComponentMenu("Effects/Liquid Volume")]
public class LiquidVolume : MonoBehaviour
{
	/// Particle effect for splashing.
	[SerializeField]
	public GameObject splashParticleEffect;
	[SerializeField]
	public float splashOffset = 0.85f;

	private void OnCollisionEnter(Collision collision)
	{
		Debug.Log("A collider has entered");
		Enter(collision.gameObject);
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		Enter(hit.controller.gameObject);
	}

	private void OnControllerColliderExit(ControllerColliderHit hit)
	{
		Leave(hit.controller.gameObject);
	}

	private void OnCollisionExit(Collision coll)
	{
		Leave(coll.gameObject);
	}

	private void Enter(GameObject other)
	{
		SwimBehavior swimBehavior = other.GetComponent<SwimBehavior>();
		// Objects without a SwimBehavior are ignored entirely, so they cause no splash.
		if (swimBehavior)
		{
			swimBehavior.OnLiquidVolumeEnter(this);
			Vector3 position = other.transform.position;
			position.y += splashOffset;
			GameObject splash = Object.Instantiate(splashParticleEffect) as GameObject;
			splash.transform.position = position;
			// The spawned splash is destroyed after five seconds whether or not its particles have
			// finished.
			Object.Destroy(splash, 5f);
		}
	}

	private void Leave(GameObject other)
	{
		SwimBehavior swimBehavior = other.GetComponent<SwimBehavior>();
		if (swimBehavior)
		{
			swimBehavior.OnLiquidVolumeExit();
		}
	}
}
