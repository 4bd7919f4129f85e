/*
 * Spawns footstep particles where a leg animator reports a foot hitting a surface. After the model
 * is built, FinishedCreatingModel registers this component to receive foot strikes. OnCollision
 * then filters hits by distance. OnSurfaceImpact skips characters far from the main camera and
 * resolves the surface from a SoundSurface, a mapped physics material or the dominant terrain
 * layer. It then hands that surface to EmitParticles.
 */
using System.Collections.Generic;
using System.Linq;
using PNetU;
using UnityEngine;
using UEx;

public class StepParticle : MonoBehaviour, IRayHitEvent {

    [SerializeField]
    private GameObject _defaultParticles;

    [SerializeField]
    private SurfaceType[] _surfaceInteractions = new SurfaceType[1];

    /// <summary>
    /// Maximum distance of a player from the camera to emit, so as not to clutter at large events
    /// </summary>
    [SerializeField]
    private float _maxEmitDistance = 20;

    [System.Serializable]
    public class SurfaceType
    {
        public Surface surface;

        [SerializeField] private AudioClip[] clips = new AudioClip[1];
        
        public AudioClip GetRandomClip()
        {
            return ExtRandom<AudioClip>.Choice(clips);
        }
    }
    private Dictionary<Surface, SurfaceType> _surfaces;
    private Dictionary<PhysicMaterial, Surface> _physicsMap;

    [SerializeField]
    private SoundSurfacePlayer.PhysicsMaterialType[] physicsMaterialMap = new SoundSurfacePlayer.PhysicsMaterialType[1];

    void Awake()
    {
        // ToDictionary throws if two entries share a surface or a physics material.
        _surfaces = _surfaceInteractions.ToDictionary(k => k.surface);
        _physicsMap = physicsMaterialMap.ToDictionary(k => k.material, v => v.surface);
    }

    public void FinishedCreatingModel(GameObject modelObject)
    {
        LegAnimator legAnimator = modelObject.GetComponent<LegAnimator>();
        if (legAnimator != null)
        {
            legAnimator.RegisterFootStrikeReciever(this);
        }
    }

    public void OnCollision(RaycastHit hitInfo)
    {
        // Only hits within one unit of the ray origin count as foot strikes.
        const float cutoffDistance = 1;
        if (hitInfo.transform != null && hitInfo.distance < cutoffDistance)
        {
            OnSurfaceImpact(hitInfo.point, hitInfo.transform, hitInfo.collider.sharedMaterial);
        }
    }
    
    void OnSurfaceImpact(Vector3 hitPoint, Transform hitObject, PhysicMaterial hitMaterial)
    {
        if (!enabled)
        {
            return;
        }
        // Compares squared distances to avoid a square root; the default of 20 means 400.
        if ((Camera.main.transform.position - transform.position).sqrMagnitude > _maxEmitDistance*_maxEmitDistance)
        {
            return;
        }

        Terrain terrain = null;
        SoundSurface testSurface = null;

        testSurface = hitObject.GetComponent<SoundSurface>();

        terrain = hitObject.GetComponent<Terrain>();
        
        if (testSurface != null)
        {
            EmitParticles(testSurface.surface, hitPoint);
        }

        else if (hitMaterial != null)
        {
            // A material with no mapping emits nothing, and the terrain check is skipped.
            Surface surface;
            if (_physicsMap.TryGetValue(hitMaterial, out surface))
            {
                EmitParticles(surface, hitPoint);
            }
        }
        else if (terrain != null)
        {
            
            TerrainSurface terrainSurface = terrain.GetComponent<TerrainSurface>();
            if (terrainSurface == null)
            {
                EmitParticles(Surface.None, hitPoint);
                return;
            }
            TerrainData terrainData = terrain.terrainData;
            Vector3 terrainPosition = terrain.transform.position;

            // Calculate which part of the alphamaps (ie, surfaces) the character is standing on
            // Essentially, the division of the projection of our position onto the terrain over the total size times
            // the width (since x = z width)
            float xStep = (hitPoint.x - terrainPosition.x) / terrainData.size.x * terrainData.alphamapWidth;
            float zStep = (hitPoint.z - terrainPosition.z) / terrainData.size.z * terrainData.alphamapHeight;

            // Asks the terrain at which x and y it is standing
            float[,,] alphaMapArray = terrain.terrainData.GetAlphamaps(
                Mathf.RoundToInt(xStep),
                Mathf.RoundToInt(zStep),
                1,
                1);

            // Pluck out the highest layer that the character is standing on
            int terrainIndex = 0;
            float terrainMax = 0;
            // Ties keep the earlier layer, and an all-zero sample falls back to layer 0.
            for (int i = 0; i < alphaMapArray.GetLength(2); i++)
            {
                if (terrainMax < alphaMapArray[0, 0, i])
                {
                    terrainMax = alphaMapArray[0, 0, i];
                    terrainIndex = i;
                }
            }

            // Lookup dictionary between index of the terrain array and terrain material name
            EmitParticles(terrainSurface.GetSurface(terrainIndex), hitPoint);
        }
        else
        {
            EmitParticles(Surface.None, hitPoint);
        }
    }

    /// <summary>
    /// Matched and unmatched surfaces both spawn the default particle prefab at the hit point,
    /// flagged DontSave so it isn't saved with the scene.
    /// </summary>
    private void EmitParticles(Surface surface, Vector3 point)
    {
        SurfaceType surfaceType;
        if (_surfaces.TryGetValue(surface, out surfaceType))
        {
            GameObject g = (GameObject)Instantiate(_defaultParticles, point, Quaternion.identity);
            g.hideFlags = HideFlags.DontSave;
        }
        else
        {
            GameObject g = (GameObject)Instantiate(_defaultParticles, point, Quaternion.identity);
            g.hideFlags = HideFlags.DontSave;
        }
    }
}
