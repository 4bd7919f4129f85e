/*
 * Sets shader colors on a renderer's materials by index and property name. Every overload passes
 * through the virtual three-argument SetColor, which BodyColorer builds on.
 */
using UnityEngine;
using UEx;

/// <summary>
/// 
/// http://stackoverflow.com/questions/4633650/how-to-control-shader-properties-by-script-in-unity-3d
/// </summary>
[AddComponentMenu("Rendering/HairColorer")]
public class HairColorer : MonoBehaviour 
{
	[SerializeField]
	protected Renderer hairRenderer;
	public virtual void SetColor(Color newColor, int materialIndex, string shaderFieldName)
	{
		// Indices outside the material array are ignored without error.
		if (materialIndex >= hairRenderer.materials.Length || materialIndex < 0)
			return;
		hairRenderer.materials[materialIndex].SetColor(shaderFieldName, newColor);
	}
	
	public virtual void SetColor(Color newColor)
	{
		SetColor(newColor, 0, "_Color");
	}
	
	public void SetColor(Color newColor, int materialIndex)
	{
		SetColor(newColor, materialIndex, "_Color");
	}
	public void SetColor(Color newColor, string shaderFieldName)
	{
		SetColor(newColor, 0, shaderFieldName);
	}
	
	public void SetRenderState(bool state)
	{
		if (hairRenderer)
			hairRenderer.enabled = state;
	}
}
