/*
 * Colors a body renderer's materials by index: body, cutie mark, eyes and extras take the body
 * color, and the body and cutie materials also get a darker outline. Start reads body color, eye
 * color and eye shape from the root's NetworkCharacterController, and does nothing if there is
 * none.
 */
using UnityEngine;
using LoE.Shared;
using UEx;

[AddComponentMenu("Rendering/BodyColorer")]
public class BodyColorer : HairColorer
{
	[SerializeField]
	private int mainMatIndex	= 0,
				cutieMatIndex	= 3,
				lEyeIndex		= 1,
				rEyeIndex		= 2;
				
	
	
	[SerializeField]
	private int[] extraMats		= new int[0];
				
	[SerializeField]
	private string cutieMatColor = "_Color";
	
	void Start()
	{
		var ncc = transform.root.GetComponent<NetworkCharacterController>();
		if (!ncc)
			return;
		var p = ncc.ponyData;
		
		SetColor((Color)p.bodyColor);
		SetEyeColor((Color)p.eyeColor);
		SetEyeShape(CharacterPropertiesLookupTables.GetEyeShape(p.Eye));
	}
	
	public override void SetColor(Color newColor)
	{
		SetColor(newColor, mainMatIndex, "_Color");
		SetColor(newColor, cutieMatIndex, cutieMatColor);
		
		// The eye materials also take the body color on _Color; the iris color is set on
		// _IrisColor by SetEyeColor.
		SetColor(newColor, lEyeIndex);
		SetColor(newColor, rEyeIndex);
		
		for (int i = 0; i < extraMats.Length; i++)
		{
			SetColor(newColor, extraMats[i]);
		}
		
		UEx.ColorSpace.HSV hsv = ColorX.GetHSV(newColor);
		// The outline drops HSV value by 0.1, so a color with value 0.8 gets an outline at 0.7.
		hsv.Value -= .1f;
		var outlineColor = hsv.GetColor();
		
		SetColor(outlineColor, mainMatIndex, "_OutlineColor");
		SetColor(outlineColor, cutieMatIndex, "_OutlineColor");
	}
	
	/// <summary>
	/// Sets the eye shape.
	/// location looks something like "Eyes/EyeShape_Default_Iris"
	/// </summary>
	/// <param name="location">Location.</param>
	public void SetEyeShape(string location)
	{
		// The loaded path is "Eyes/" plus the argument, and a missing texture leaves the eyes
		// unchanged.
		Texture tex = UEx.Resources.Load<Texture>("Eyes/" + location);

		if (tex == null)
			return;

		// The check is > 0, so an eye placed on material 0 never gets the shape texture, unlike
		// SetColor, which accepts index 0.
		if (lEyeIndex < hairRenderer.materials.Length && lEyeIndex > 0)
			hairRenderer.materials[lEyeIndex].SetTexture("_EyeShape", tex);
		if (rEyeIndex < hairRenderer.materials.Length && rEyeIndex > 0)
		hairRenderer.materials[rEyeIndex].SetTexture("_EyeShape", tex);
	}

	/// <summary>
	/// Sets the color of the eyes.
	/// </summary>
	/// <param name="newColor">New color.</param>
	public void SetEyeColor(Color newColor)
	{
		SetColor(newColor, lEyeIndex, "_IrisColor");
		SetColor(newColor, rEyeIndex, "_IrisColor");
	}
}
