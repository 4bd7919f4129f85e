/*
 * Draws an editor sphere of radius 0.5 sitting on the object's position, plus an icon when one is
 * named.
 */
using UnityEngine;

public class CharacterSizedGizmo : MonoBehaviour
{
	private const float radius = 0.5f;
	public string icon = string.Empty;
	
	private static Vector3 offset = new Vector3(0f, radius, 0f);
	
	private void OnDrawGizmos()
	{
		var newPos = transform.position + offset;
		Gizmos.DrawSphere(newPos, radius);
		
		if (icon != string.Empty)
		{
			Gizmos.DrawIcon(newPos, icon);
		}
	}
}
