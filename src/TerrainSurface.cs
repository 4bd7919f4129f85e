using UnityEngine;

[AddComponentMenu("Audio/Terrain Sound Surface")]
[ExecuteInEditMode]
public class TerrainSurface : MonoBehaviour
{
    [SerializeField]
    private Surface[] textureSurfaces;

    void Awake() {
        if (textureSurfaces == null) {
            // With no array assigned, creates one slot per terrain texture layer. Every slot
            // starts as the enum's default value until set.
            textureSurfaces = new Surface[GetComponent<Terrain>().terrainData.alphamapLayers];
        }
    }

    /// <summary>
    /// Retrieve the dominant surface based on terrain texture index
    /// </summary>
    /// <param name="textureIndex">The index of the texture. Can be 
    /// discovered using terrain.terrainData.GetAlphamaps(x, y, width, height)</param>
    /// <returns>Surface based on index. If the index is out of bounds Surface.None is 
    /// returned.
    /// </returns>
    public Surface GetSurface(int textureIndex) {
        // Indices at or past the array length return Surface.None instead of throwing.
        if (textureIndex >= textureSurfaces.Length) {
            return Surface.None;
        }
        // Index matches the terrain's alphamap layer order.
        return textureSurfaces[textureIndex];
    }
}
