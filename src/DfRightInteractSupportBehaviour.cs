/*
 * On each left or right mouse press, casts a ray from the UI camera and picks the highest-priority
 * RightInteractBehaviour on a visible hit control that accepts that button. That target either
 * runs its first menu option at once or opens InteractMenu on it. Only the instance that ran Start
 * last acts, and when no GUIManager exists it also drives InteractMenu's Update and OnDraw.
 */
using UnityEngine;

using System.Linq;
using System.Collections.Generic;

public class DfRightInteractSupportBehaviour : MonoBehaviour
{
    [SerializeField]
    float maxInteractDistance = 20f;

	Camera dfcam;

    dfControl control;

    /// <summary>
    /// Set in Start; Update and OnGUI return early on any other instance, so the last one started
    /// wins.
    /// </summary>
    [System.NonSerialized]
    public static DfRightInteractSupportBehaviour Instance;

	// Use this for initialization
	void Start () {
        Instance = this;
		dfcam = GetComponent<dfControl>().GetCamera();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Instance != this)
            return;
		if(dfcam)
        {
            bool left = Input.GetMouseButtonDown(0);
            bool right = Input.GetMouseButtonDown(1);
            if (left || right)
            {
                List<RightInteractBehaviour> hits = new List<RightInteractBehaviour>();
                Ray ray = dfcam.ScreenPointToRay(Input.mousePosition);
                
                // A hit counts only when its object has a visible dfControl, and only scripts
                // whose Left or Right flag matches a pressed button are collected; pressing both
                // in one frame accepts either flag.
                var realhits = new List<RaycastHit>(Physics.RaycastAll(ray, maxInteractDistance));
                foreach(var v in realhits)
                {
                    dfControl cursorAgainst =
                        v.transform.GetComponent<dfControl>();
                    if (cursorAgainst == null) continue;

                    if (!cursorAgainst.IsVisible) continue;
                    var realhitscripts = v.transform.GetComponents<RightInteractBehaviour>();
                    foreach (var vsc in realhitscripts)
                    {
                        if(vsc != null)
                            if((left && vsc.Left) || (right && vsc.Right))
                                hits.Add(vsc);
                    }
                }

                if(hits.Count > 0)
                {
                    // OrderByDescending is stable, so scripts with equal priority keep the order
                    // they were collected in.
                    hits = hits.OrderByDescending(ri => ri.priority).ToList();

                    var scr = hits[0];

                    if(scr.ImmediateFirst)
                    {
                        try
                        {
                            scr.GetMenuOptions()[0].OnClick();
                        } catch(System.ArgumentOutOfRangeException)
                        {
                            Debug.Log("There was no menu option!");
                        }
                    }
                    else
                    {
                        InteractMenu.Instance.EnableMenu(scr);
                    }
                }
            }
            if (GUIManager.Instance == null)
            {
                InteractMenu.Instance.Update();
            }
        }
	}

    void OnGUI()
    {
        if (Instance != this)
            return;
        if (GUIManager.Instance == null)
        {
            InteractMenu.Instance.OnDraw();
        }
    }
}
