/*
 * Delegate type taking one RaycastHit and returning nothing.
 */
using UnityEngine;

public delegate void OnRaycastCollision( RaycastHit hitInfo );
