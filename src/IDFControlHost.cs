/*
 * Adds dfControl children by generic type, runtime Type, existing instance or prefab.
 */
using UnityEngine;
using System;
public interface IDFControlHost
	{

	
		T AddControl<T> () where T : dfControl;

	
		dfControl AddControl (System.Type ControlType);

	
		void AddControl (dfControl child);

	
		dfControl AddPrefab (GameObject prefab);
	}
