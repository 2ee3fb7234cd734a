/*
 * Makes sure the MeshFilter on the same GameObject has a shared mesh, and assigns a new empty Mesh
 * when none is set.
 */
using UnityEngine;

public class MestTest : MonoBehaviour
{
	public void CreateMesh () {
        MeshFilter meshfilter = this.GetComponent<MeshFilter>();

        if (meshfilter.sharedMesh == null)
        {
            meshfilter.sharedMesh = new Mesh();

        }

        Mesh mesh = meshfilter.sharedMesh;
	}
}
