/*
 * Draws each vertex normal of this object's mesh as a debug line, in edit mode as well as play
 * mode. Vertices and normals are re-read from the MeshFilter on every render callback.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshDebugger : MonoBehaviour
{
    private Vector3[] vertices = null;
    private Vector3[] normals = null;

    void Start()
    {
        MeshFilter filter = this.GetComponent<MeshFilter>();
        if (filter != null)
        {
            vertices = filter.mesh.vertices;
            normals = filter.mesh.normals;
        }
    }


   void OnRenderObject()
    {
        MeshFilter filter = this.GetComponent<MeshFilter>();

        if (filter != null)
        {
            vertices = filter.mesh.vertices;
            normals = filter.mesh.normals;
        }

        if (vertices == null || normals == null)
        {
            return;
        }

        // Bounded by the shorter array, so mismatched lengths never index past either one.
        for (int i = 0; i < vertices.Length && i < normals.Length; i++)

            Debug.DrawLine(transform.TransformPoint(vertices[i]), transform.TransformPoint(vertices[i])+transform.rotation*normals[i]);

    }
}
