/*
 * Turns its object toward the main camera, either fully or only around its own up axis. It polls
 * every updateRate seconds rather than every frame, and looks the camera up again until one
 * exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

class Billboard : MonoBehaviour
{
	public bool onlyUpdateY = false;
	public float updateRate = 0.25f;
	private Transform thisTransform;
	private Transform cam;
	//Use this for initialization
	void Start () 
	{	
		thisTransform = transform;
		StartCoroutine(UpdateBillboard());
	}
	IEnumerator UpdateBillboard()
	{
		// A random start delay of 0.1 to 5 seconds spreads the updates of many billboards across
		// different frames.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,5));
		while(true)
		{			
			if(cam == null)
			{
				cam = Camera.main != null ? Camera.main.transform : null;
				if(cam != null)
					BillboardCalcs();
			}
			else
				BillboardCalcs();
			yield return new WaitForSeconds(updateRate);
		}
	}
	void BillboardCalcs()
	{
		if(onlyUpdateY)
		{
			var angle = UEx.Vector3X.AngleAroundAxis(thisTransform.forward, cam.position - thisTransform.position, thisTransform.up);
			thisTransform.Rotate(0, angle, 0);
			
		}
		else
			thisTransform.LookAt(cam);
	}
}
