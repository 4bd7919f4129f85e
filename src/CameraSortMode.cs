/*
 * Sets this object's camera, if any, to the serialized transparency sort mode.
 */
using UnityEngine;

public class CameraSortMode : MonoBehaviour
{
	[SerializeField] private TransparencySortMode _sortMode;
	
	private void Awake()
	{
		var cam = camera;
		
		if (cam)
			cam.transparencySortMode = _sortMode;
	}
}
