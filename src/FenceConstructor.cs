/*
 * Builds a fence mesh at Start from the local positions of the reference transforms, taken in list
 * order as consecutive vertex pairs. MeshSetup fills the vertex, UV and triangle lists, and Start
 * then copies them into a new mesh on an added MeshFilter.
 */
using UnityEngine;
using System.Collections.Generic;

public class FenceConstructor : MonoBehaviour
{
    [SerializeField] private List<Transform> VerticesReference = new List<Transform>();

    private List<Vector3> Vertices = new List<Vector3>();
    private List<Vector2> UV = new List<Vector2>();
    private List<int> Triangles = new List<int>();

    private void Start()
    {
        MeshSetup();

        Mesh FenceMesh = new Mesh();

        gameObject.AddComponent<MeshFilter>().mesh = FenceMesh;

        FenceMesh.SetVertices(Vertices);
        FenceMesh.SetTriangles(Triangles, 0);
        FenceMesh.SetUVs(0, UV);
        FenceMesh.RecalculateNormals();
        FenceMesh.RecalculateBounds();
    }

    private void MeshSetup()
    {
        foreach (Transform Current in VerticesReference)
        {
            Vertices.Add(Current.localPosition);
        }

        for (int index = 0; index < Vertices.Count; index++)
        {
            // Integer division gives both vertices of a pair the same u: vertices 0 to 3 get
            // (0,0), (0,1), (1,0), (1,1).
            UV.Add(new Vector2(index / 2, index % 2));
        }

        // Each step joins the pair at index and index+1 with the next pair into a quad of two
        // triangles. Six vertices give steps 0 and 2 and 12 indices; fewer than four vertices give
        // none.
        for (int index = 0; index < Vertices.Count - 3; index += 2)
        {
            Triangles.Add(index + 2);
            Triangles.Add(index);
            Triangles.Add(index + 1);

            Triangles.Add(index + 2);
            Triangles.Add(index + 1);
            Triangles.Add(index + 3);
        }
    }
}
