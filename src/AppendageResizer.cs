/*
 * Rescales child transforms from one scalar, each along its own weighted axes, relative to the
 * scale recorded in Awake.
 */
using System;
using AI;
using UnityEngine;
using UEx;

public class AppendageResizer : MonoBehaviour
{
	#region Inner Class
	[Serializable]
	private sealed class Appendage
	{
		[SerializeField]
		private Transform _transform;

		private Vector3 _originalSize;

		[SerializeField]
		private Vector3 _scalarAxis = Vector3.one;

		/// <summary>
		/// Must run before SetSize; otherwise the recorded size is still zero.
		/// </summary>
		public void Awake()
		{
			_originalSize = _transform.localScale;
		}

		public void SetSize(float scalar)
		{
			// Equivalent to original + axis*(scalar-1); e.g. original (1,1,1), axis (0,1,0),
			// scalar 2 gives (1,0,1)+(0,2,0) = (1,2,1), and scalar 1 restores the original.
			var original = _originalSize - _scalarAxis;
			var other = _scalarAxis * scalar;
			var sum = original + other;

			_transform.localScale = sum;
		}
	}
	#endregion
	[SerializeField]
	private Appendage[] _appendages;

	void Awake()
	{
		foreach (var appendage in _appendages)
		{
			appendage.Awake();
		}
	}

	public void SetSize(float scalar)
	{
		for (int i = 0; i < _appendages.Length; i++)
		{
			_appendages[i].SetSize(scalar);
		}
	}
}
