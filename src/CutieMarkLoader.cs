/*
 * Puts a cutie mark texture on one material of a renderer, and on a second material if rightIndex
 * is 0 or more. LoadCutieMark stores the path and hands the request to CutieMarkManager, and
 * SetCutieMark applies the texture it receives. On start, the first cutie mark in the root's pony
 * data is loaded unless its ID is 0.
 */
using System;
using UnityEngine;
using LoE.Shared;
using UEx;

public class CutieMarkLoader : MonoBehaviour
{
	[SerializeField]
	private Renderer cutieMarkRenderer;
	
	[SerializeField]
	private int materialIndex;
	private string filepath;
	//glasses use pairs for themselves
	[SerializeField]
	private int rightIndex = -1;
	
	void Start()
	{
		NetworkCharacterController ncc = transform.root.GetComponent<NetworkCharacterController>();
		if (ncc == null)
		{
			return;
		}
		
		var ponyData = ncc.ponyData;
		if (ponyData.CutieMarks[0].ID != 0)
			LoadCutieMark(ponyData.CutieMarks[0].Filepath);
	}
	
	public void LoadCutieMark(string filepath)
	{
		this.filepath = filepath;
		CutieMarkManager.instance.LoadTexture(filepath, this);
	}
	
	public void SetCutieMark(Texture2D cutieTexture)
	{
		if (!cutieMarkRenderer)
			return;
		
		// Requires LoadCutieMark to have set filepath first. For a path starting with "flip",
		// scale.x -1 and offset.x 1 map u to 1-u, mirroring only the second material.
		if (filepath.StartsWith("flip") && rightIndex >= 0)
		{
			Vector2 scale = cutieMarkRenderer.materials[rightIndex].GetTextureScale("_MainTex");
			Vector2 offset = cutieMarkRenderer.materials[rightIndex].GetTextureOffset("_MainTex");
			scale.x = -1f;
			offset.x = 1f;
			cutieMarkRenderer.materials[rightIndex].SetTextureScale("_MainTex", scale);
			cutieMarkRenderer.materials[rightIndex].SetTextureOffset("_MainTex", offset);
		}
		cutieMarkRenderer.materials[materialIndex].mainTexture = cutieTexture;
		if (rightIndex >= 0)
			cutieMarkRenderer.materials[rightIndex].mainTexture = cutieTexture;
	}
}
