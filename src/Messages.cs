/*
 * Keeps the OnControllerColliderHit name as one compile-time string constant.
 */
using UnityEngine;
public static class Messages
{
	public const string OnControllerColliderHit = "OnControllerColliderHit";
}
