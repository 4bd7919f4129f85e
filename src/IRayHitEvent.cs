/*
 * Implementers receive the RaycastHit of a raycast through OnCollision.
 */
using UnityEngine;


public interface IRayHitEvent
{
	void OnCollision(RaycastHit hitInfo);
}
