using UnityEngine;

public class CustomMeshFilter : MonoBehaviour
{
    public MeshFilter meshFilter;
    public Vector3[] verts = new Vector3[4];
    public Vector2[] uvs = new Vector2[4];
    public int[] tris = new int[6];
    // Start is called before the first frame update
    void Start()
    {
        Mesh mesh = new Mesh();
        mesh.vertices = verts; //Assign verticies to mesh
        mesh.triangles = tris; //Assign triangles to mesh
        mesh.uv = uvs; //Assign uvs to mesh

        meshFilter.sharedMesh = mesh; //Assaign the newly created mesh as the mesh for the Mesh Filter
        meshFilter.sharedMesh.RecalculateBounds(); //Recalculates the bounding box of the mesh
        meshFilter.sharedMesh.RecalculateNormals(); //Recalcualtes the normals of the mesh. (Normals are used for lighting, so if you aren't using a shader that is lit, this doesn't really matter)
        meshFilter.sharedMesh.RecalculateTangents(); // Recalculate tangets
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
