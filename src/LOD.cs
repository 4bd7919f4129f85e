/*
 * Switches between several versions of an object based on squared camera distance, showing one at
 * a time. Start squares each threshold, caches the renderers, hides every entry and shows the last
 * one. It then starts a coroutine that, every half second, picks the first entry whose threshold
 * covers the current distance. No switch happens while the shown entry is not visible or the
 * application lacks focus. The camera transform is cached in a static field shared by all
 * instances.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Rendering/LOD")]
public class LOD : MonoBehaviour 
{
    [System.Serializable]
    public class LODObject
    {
        [SerializeField]
        private GameObject lodObject;

        public float minDistance;

        public bool SetGameObjectActive;

        private Renderer renderer;

        public void SetRenderer(Renderer renderer = null)
        {
            if (renderer != null)
            {
                this.renderer = renderer;
            }
            else if (lodObject != null)
            {
                this.renderer = lodObject.GetComponentInChildren<Renderer>();
            }
        }

        public void SetRenderState(bool state)
        {
            // Without a cached renderer, or when SetGameObjectActive is set, the whole GameObject
            // is toggled; otherwise only the renderer is switched, and the object's other
            // components keep running.
            if (SetGameObjectActive || renderer == null)
            {
                lodObject.SetActive(state);
            }
            else
            {
                renderer.enabled = state;
            }
        }

        public bool isVisible
        {
            get
            {
                // An entry without a renderer counts as visible, so it never blocks the distance
                // checks.
                if (renderer)
                {
                    return renderer.isVisible;
                }
                return true;
            }
            
        }
    }

    public LODObject[] lods;
    /// <summary>
    /// The bias is squared so it can scale the squared distance in LODCheck without taking a square
    /// root.
    /// </summary>
    public static float SqrLodSetting { get { return QualitySettings.lodBias * QualitySettings.lodBias; } }

    private Transform thisTransform;

    private LODObject currentLod;
    private static Transform cCam;
    private bool hasFocus = true;

	void Start () {
        thisTransform = transform;
        foreach (LODObject lod in lods)
        {
            // Each threshold is squared in place once here, to match the squared distance compared
            // against it in LODCheck.
            lod.minDistance *= lod.minDistance;
            lod.SetRenderer();//Cache the lod object's renderer while the object is still active
            lod.SetRenderState(false);
        }
        // The last entry is shown first and also serves as the fallback when no threshold covers
        // the distance, so entries are meant to be ordered by ascending distance.
        currentLod = lods.Last();
        currentLod.SetRenderState(true);

        StartCoroutine(LODCheck());
	}

    void OnApplicationFocus(bool focus)
    {
        hasFocus = focus;
    }

    System.Collections.IEnumerator LODCheck()
    {
        // A random first delay of 0.1 to 5 seconds spreads the checks of many LOD objects across
        // different frames.
        yield return new WaitForSeconds(Random.Range(.1f, 5));
        while (true)
        {
            if (currentLod.isVisible && hasFocus)
            {
                Vector3 pos = Vector3.zero;
                // With no main camera, pos stays at the origin and distance is measured from
                // there.
                if (cCam)
                {
                    pos = cCam.position;
                }
                else
                {
                    var mainCamera = Camera.main;
                    cCam = mainCamera != null ? mainCamera.transform : null;
                    if (cCam)
                    {
                        pos = cCam.position;
                    }

                }


                var currentDist = Vector3.SqrMagnitude(thisTransform.position - pos);

                // Example: a threshold of 10 becomes 100. At 15 units with lodBias 2, the squared
                // distance 225 is scaled to 56.25, which is within 100, so that entry is chosen. A
                // higher lodBias keeps detailed entries in use at greater distances.
                currentDist *= (1f / SqrLodSetting);

                LODObject cLod = lods.FirstOrDefault(l => currentDist <= l.minDistance);
                if (cLod == null)
                {
                    cLod = lods.Last();
                }

                if (cLod != currentLod)
                {
                    cLod.SetRenderState(true);
                    currentLod.SetRenderState(false);
                    currentLod = cLod;
                }
            }
            yield return new WaitForSeconds(0.5f);

        }
    }
}
