// Stand-in for the Standard Assets helper MeshCombineUtility (not its code): combines the stand-in's mesh data into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>One mesh holding every instance's vertices moved by its matrix, and their triangles re-indexed.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance c in combines)
		{
			if (c.mesh == null) continue;
			int offset = vertices.Count;
			foreach (Vector3 v in c.mesh.vertices) vertices.Add(c.transform.MultiplyPoint(v));
			foreach (Vector3 n in c.mesh.normals) normals.Add(c.transform.MultiplyVector(n).normalized);
			uv.AddRange(c.mesh.uv);
			foreach (int t in c.mesh.triangles) triangles.Add(t + offset);
		}
		Mesh mesh = new Mesh { name = "Combined Mesh" };
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
