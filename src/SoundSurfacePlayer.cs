/*
 * Plays an impact sound whose clip depends on the surface that was hit. Awake builds two lookups
 * from the inspector arrays, one from surface to clip set and one from physic material to surface.
 * OnCollision passes raycast hits within maxCheckDistance to OnSurfaceImpact, which finds a
 * Surface and hands it to PlayAudio, with defaultSounds as the fallback. FinishedCreatingModel
 * registers the component with the model's LegAnimator when the model has one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UEx;

/// <summary>
/// Plays surface-dependent sounds when an object is hit.
/// </summary>
public class SoundSurfacePlayer : MonoBehaviour, IRayHitEvent
{
    #region Inspector field
    [SerializeField]
    private AudioSource emitter;
    [SerializeField]
    private AudioClip[] defaultSounds = new AudioClip[0];

    [SerializeField]
    private bool interactWithTerrain;
    [SerializeField]
    private bool interactWithSoundSurface;

    [SerializeField]
    private SurfaceType[] surfaceInteractions = new SurfaceType[1];
    [SerializeField]
    private PhysicsMaterialType[] physicsMaterialMap = new PhysicsMaterialType[1];

    /// <summary>
    /// Raycast hits at or beyond this distance make no sound.
    /// </summary>
    [SerializeField]
    private float maxCheckDistance = 1f;
    #endregion

    private Dictionary<Surface, SurfaceType> _surfaces;
    private Dictionary<PhysicMaterial, Surface> _physicsMap;

    [System.Serializable]
    public class SurfaceType
    {
        public Surface surface;
        [SerializeField]
        private AudioClip[] clips = new AudioClip[1];

        public AudioClip GetRandomClip()
        {
            return ExtRandom<AudioClip>.Choice( clips );
        }
    }

    [System.Serializable]
    public class PhysicsMaterialType
    {
        public Surface surface;
        public PhysicMaterial material;
    }

    void Awake()
    {
        // ToDictionary throws on duplicate or null keys, so each surface and each material may
        // appear only once in the inspector arrays.
        this._surfaces = surfaceInteractions.ToDictionary( k => k.surface );
        this._physicsMap = physicsMaterialMap.ToDictionary( k => k.material, v => v.surface );
    }

    public void FinishedCreatingModel(GameObject modelObject)
    {
        var legAnim = modelObject.GetComponent<LegAnimator>();
        if(legAnim != null)
            legAnim.RegisterFootStrikeReciever(this);
    }

    void OnSurfaceImpact(Vector3 hitPoint, Transform hitObject, PhysicMaterial hitMaterial = null)
    {
        if ( !this.enabled )
            return;

        // Skips the impact when the main camera is farther from the emitter than its maxDistance;
        // comparing squared values avoids a square root.
        if ( Vector3X.SqrDistance( Camera.main.transform.position, emitter.transform.position ) > emitter.maxDistance * emitter.maxDistance )
            return;

        Terrain hitTerrain = null;
        SoundSurface hitSurface = null;

        hitSurface = hitObject.GetComponent<SoundSurface>();
        hitTerrain = hitObject.GetComponent<Terrain>();

        // Checks run in order: a SoundSurface component, then the collider's physic material, then
        // the terrain texture, then the defaults. A hit with any shared material takes the
        // material branch even on terrain, and plays nothing when that material is not mapped.
        if ( hitSurface != null )
        {
            PlayAudio( hitSurface.surface );
        }
        else if ( hitMaterial != null )
        {
            Surface surface;
            if ( this._physicsMap.TryGetValue( hitMaterial, out surface ) )
            {
                PlayAudio( surface );
            }
        }
        else if ( hitTerrain != null )
        {
            TerrainSurface terrainSurface = hitTerrain.GetComponent<TerrainSurface>();
            if(terrainSurface == null)
            {
                this.emitter.PlayOneShot( ExtRandom<AudioClip>.Choice( this.defaultSounds ) );
                return;
            }

            TerrainData terrain = hitTerrain.terrainData;
            Vector3 terrainTrans = hitTerrain.transform.position;

            // Converts the world hit point to alphamap coordinates: for a terrain at the origin,
            // 1000 units wide with a 512-wide alphamap, x = 250 maps to 128.
            float xratio = (hitPoint.x - terrainTrans.x) / terrain.size.x * terrain.alphamapWidth;
            float yratio = (hitPoint.z - terrainTrans.z) / terrain.size.z * terrain.alphamapHeight;

            float[,,] alphas = hitTerrain.terrainData.GetAlphamaps( Mathf.RoundToInt( xratio ), Mathf.RoundToInt( yratio ), 1, 1 );

            // Picks the texture layer with the largest weight at the single sample; ties keep the
            // earlier layer, and all-zero weights give layer 0.
            int layer = 0;
            float highest = 0;
            for ( int i = 0; i < alphas.GetLength( 2 ); i++ )
            {
                if ( highest < alphas[0, 0, i] )
                {
                    highest = alphas[0, 0, i];
                    layer = i;
                }
            }

            this.PlayAudio( terrainSurface.GetSurface( layer ) );
        }
        else
        {
            this.emitter.PlayOneShot( ExtRandom<AudioClip>.Choice( this.defaultSounds ) );
        }
    }

    private void PlayAudio( Surface surface )
    {
        SurfaceType surfaceType;
        // A surface without a configured SurfaceType falls back to a random default clip.
        if ( this._surfaces.TryGetValue( surface, out surfaceType ) )
        {
            this.emitter.PlayOneShot( surfaceType.GetRandomClip() );
        }
        else
        {
            this.emitter.PlayOneShot( ExtRandom<AudioClip>.Choice( this.defaultSounds ) );
        }
    }

    /// <summary>
    /// Callback methods for RayCast Systen
    /// </summary>
    /// <param name="hitInfo"></param>
    public void OnCollision( RaycastHit hitInfo )
    {
        // sharedMaterial may be null, in which case the impact goes on to the terrain and default
        // checks.
        if ( hitInfo.transform != null && hitInfo.distance < this.maxCheckDistance )
            this.OnSurfaceImpact( hitInfo.point, hitInfo.transform, hitInfo.collider.sharedMaterial );
    }
}
