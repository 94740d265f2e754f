/*
 * At start collects, for each mesh under obj named numberplate, segments from every vertex to that
 * vertex plus its normal, in mesh local space, into meshNormalList.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValvanorTestScript : MonoBehaviour {
	public GameObject obj;
	
	public class MeshNormals
	{
		public Vector3[] starts;
		public Vector3[] ends;
	}
	
	MeshFilter[] meshFilters;
	List<MeshNormals> meshNormalList = new List<MeshNormals>();
	
	// Use this for initialization
	void Start ()
	{
		if (this.obj != null) {
			this.meshFilters = this.obj.GetComponentsInChildren<MeshFilter>();
		}
		
		// ナンバープレートのメッシュを処理.
		if (this.meshFilters != null) {
			foreach (var meshFilter in this.meshFilters) {
				if (meshFilter.sharedMesh.name != "numberplate") {
					continue;
				}
				
				var mesh = meshFilter.sharedMesh;
				var meshNormals = new MeshNormals();
				meshNormals.starts = new Vector3[mesh.vertexCount];
				meshNormals.ends = new Vector3[mesh.vertexCount];
				for (int i=0; i<mesh.vertexCount; ++i) {
					meshNormals.starts[i] = mesh.vertices[i];
					// Expects the mesh to have a normal for every vertex; each segment is as long
					// as that normal.
					meshNormals.ends[i] = mesh.vertices[i] + mesh.normals[i];
				}
				this.meshNormalList.Add(meshNormals);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void Awake ()
	{
	}

	void OnGUI ()
	{
	}
}
