using UnityEngine;
using System.Collections;

[AddComponentMenu( "Mesh/Combine Children" )]
public class CombineChildren : MonoBehaviour {

	/// This script combines child meshes from the script's game object, into one mesh.
	/// Attach it to any empty game object, and child the desired meshes to the object.
	/// It will also combine meshes, if it finds any in the original object.
	/// Submeshes will match the number of the children's materials.
	/// Attach this script as you would any normal script.

	/// On combine, child meshes are added into a work array of meshes that have been 
	/// seen thus far.  As each child is processed, scan for any meshes (submeshes) that
	/// have the same shared material as the incoming child.
	///   If found, 
	///   combine them.  Note: the found comparison mesh to which the child should be
	///   contained may be in a different child (material was used more than once), or
	///   the found comparison mesh may have been the result of a combine with meshes and
	///   the original vertices, triangles, etc. is in the resulting comparison mesh.
	///   
	/// If not found,
	///   add the child's mesh to the work mesh array.
	///   
	/// At the conclusion of children processing, the work mesh array hold the final
	/// meshes.
	/// 
	/// Example: A simple game item (bottle of soda) has only 2 materials:
	/// one each for the metal, and the labels.  If it has other materials, they are to
	/// be ignored, and left as part of the original GameObject.  For the body of bottle
	/// (child meshes) are a label of three parts; an inner cylinder, top, and bottom.
	/// When the script merges them, it will see the first label part, add it to the work
	/// array.  When the second part is being processed, it will merge it with the first.
	/// The same for the third part.  After all the parts have been added, it now will
	/// process the body, adding it to the label's mesh.  The final work mesh array now
	/// consists of two meshes, one for the label, the other for the metal body.
	/// 
	/// Make sure that the shader on the material actually acecpts at least texture colors.
	/// Some special shaders like Lightmappers, don't process on colors.
	/// 
	
	public bool generateTriangleStrips = true;

	void Start( ) {
		Component[] filters = GetComponentsInChildren( typeof( MeshFilter ) );
		
		// Each child's matrix is put into this object's local space, so the combined mesh is
		// placed correctly under this transform.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable( );
		
		for( int i = 0; i < filters.Length; i++ ) {
			
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			
			// Disabled renderers and filters without a mesh are skipped and keep their current
			// state.
			if( curRenderer != null && curRenderer.enabled && instance.mesh != null ) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for( int m = 0; m < materials.Length; m++ ) {
					// Materials past the last submesh reuse the last submesh index; for example,
					// three materials on a two-submesh mesh map to 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					
					// MeshInstance is stored by value, so each list entry keeps the submesh index
					// set for that material.
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if( objects != null ) {
						objects.Add( instance );
					}
					else
					{
						objects = new ArrayList ();
						objects.Add( instance );
						materialToMesh.Add( materials[m], objects );
					}
				}
				
				// The source renderer is hidden because its geometry now lives in the combined
				// mesh.
				curRenderer.enabled = false;
			}
		}
		
		foreach( DictionaryEntry de in materialToMesh ) {
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// With a single material the result goes straight onto this object; otherwise each
			// material gets its own child object with an identity local transform.
			if( materialToMesh.Count == 1 ) {
				if( GetComponent( typeof( MeshFilter ) ) == null ) 
					gameObject.AddComponent( typeof( MeshFilter ) );
				if( !GetComponent( "MeshRenderer" ) )
					gameObject.AddComponent( "MeshRenderer" );

				MeshFilter filter = (MeshFilter)GetComponent( typeof( MeshFilter ) );
				filter.mesh = MeshCombineUtility.Combine( instances, generateTriangleStrips );
				// This relies on a renderer existing on this object, which the lines above ensure.
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else
			{
				GameObject go = new GameObject( "Combined mesh" );
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent( typeof( MeshFilter ) );
				go.AddComponent( "MeshRenderer" );
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent( typeof( MeshFilter ) );
				filter.mesh = MeshCombineUtility.Combine( instances, generateTriangleStrips );
			}
		}
	}
}
