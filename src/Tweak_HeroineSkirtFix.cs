using UnityEngine;

/// <summary>
/// On wake, fills an array of twice the vertex count from the skinned renderer's shared mesh, then
/// logs the triangle count of submesh 0.
/// </summary>
public class Tweak_HeroineSkirtFix : MonoBehaviour {
	void Awake() {
		SkinnedMeshRenderer smr = (SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer));
		Mesh mesh = smr.sharedMesh;
		Vector3[] vertices = new Vector3[mesh.vertexCount*2];
		int i;
		
		for (i = 0; i < mesh.vertexCount; i ++ )
		{
			vertices[i] 					= mesh.vertices[i];
			// Vertex i goes to slot i and its negation to slot i plus vertexCount; with 4
			// vertices, vertex 1 lands in slots 1 and 5.
			vertices[i + mesh.vertexCount]	= mesh.vertices[i] * -1;
		}
		
		int[] tris = mesh.GetTriangles(0);
		print("There are " + tris.Length / 3 + " triangles!");
	}
}
