/*
 * Builds endless terrain from a ring of chunkCount mesh chunks, each a strip of resolution points
 * traced by a heading that wanders between angle limits. When the player comes within vertSize *
 * resolution * 3 of the generation cursor, the oldest chunk is rebuilt at the far end. The chunks,
 * the cursor and the player are then shifted left by vertSize * resolution, which keeps
 * coordinates near the origin. Each shift is added to score, and Update displays the player's
 * floored x plus score.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountainGenerator : MonoBehaviour
{
    public static MountainGenerator instance;

    public Material matMountain;
    public Transform tPlayer;
    public PlayerController player;

    Mesh[] meshes;
    /// <summary>
    /// One point array per chunk, reused as that chunk's EdgeCollider2D shape.
    /// </summary>
    Vector2[][] points;

    public float vertSize = 0.2f;
    public float turnSpeed = 1f;
    public int resolution = 1024;
    public int chunkCount = 4;

    public Vector2 pos;
    public int score;

    public Vector2 angleLimit;
    /// <summary>
    /// Heading in degrees about z, applied to Vector3.up: -45 gives a step of (0.707, 0.707) *
    /// vertSize, up and to the right.
    /// </summary>
    float angle = -45f;
    int turnLength;
    public int turnMinLength;
    public int turnMaxLength;

    GameObject[] chunks;
    int chunkIndex;

    public Text textScore;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        textScore.text = (Mathf.FloorToInt(player.bodyTransform.position.x) + score).ToString();
    }

    void FixedUpdate()
    {
        // With vertSize 0.2 and resolution 1024, a new chunk is built once the cursor is less than
        // 614.4 units ahead of the player.
        if (tPlayer.position.x + vertSize * resolution * 3 > pos.x)
        {
            GenerateChunk();
            RepositionChunks();
        }
    }

    void RepositionChunks()
    {
        // 0.2 * 1024 = 204.8 units per shift.
        float shift = vertSize * resolution;
        for (int i = 0; i < chunkCount; ++i)
        {
            Vector3[] vertices = meshes[i].vertices;
            for (int v = 0, vertexCount = vertices.Length; v < vertexCount; ++v)
            {
                vertices[v].x -= shift;
            }
            meshes[i].vertices = vertices;
            meshes[i].RecalculateBounds();

            for (int j = 0; j < resolution; ++j)
            {
                points[i][j].x -= shift;
            }
            // The collider gets the shifted points again so that its shape follows the mesh.
            chunks[i].GetComponent<EdgeCollider2D>().points = points[i];
        }
        tPlayer.position += Vector3.left * shift;
        player.bodyTransform.position += Vector3.left * shift;
        // The player's physics position, visual position and interpolation start all move
        // together, so PlayerController's blend does not jump.
        player.previousPosition.x -= shift;
        pos.x -= shift;

        // FloorToInt(204.8) is 204, so the 0.8 remainder of each shift is not counted in score.
        score += Mathf.FloorToInt(shift);
    }

    void Start()
    {
        chunks = new GameObject[chunkCount];
        meshes = new Mesh[chunkCount];
        points = new Vector2[chunkCount][];

        // Builds the chunks end to end; chunkIndex then wraps to 0, so the next GenerateChunk
        // overwrites the oldest chunk.
        for (int i = 0; i < chunkCount; ++i)
        {
            points[i] = new Vector2[resolution];
            GenerateChunk();
        }
    }

    void GenerateChunk()
    {
        float dir = Random.Range(0, 2) == 0 ? -turnSpeed : turnSpeed;
        Vector3[] verts = new Vector3[resolution * 2];
        int[] tris = new int[resolution * 6];
        int vertexIndex = 0;
        int trisIndex = 0;
        for (int j = 0; j < resolution; ++j)
        {
            if (j > 0)
            {
                turnLength--;
                // Turns back when the run ends or the heading has passed a limit, so the angle can
                // overshoot a limit by one turnSpeed step.
                if (turnLength <= 0 || (dir < 0f && angle < angleLimit.x) || (dir > 0f && angle > angleLimit.y))
                {
                    turnLength = Random.Range(turnMinLength, turnMaxLength);
                    dir = -dir;
                }

                angle += dir;
                pos += (Vector2)(Quaternion.Euler(0f, 0f, angle) * Vector3.up) * vertSize;
            }

            // At j = 0 the cursor has not moved, so this point equals the previous chunk's last
            // point and the strips join.
            points[chunkIndex][j] = pos;

            // Two triangles span columns j and j+1: surface vertices 2j and 2j+2, base vertices
            // 2j+1 and 2j+3.
            if (j < resolution - 1)
            {
                tris[trisIndex++] = vertexIndex;
                tris[trisIndex++] = vertexIndex + 2;
                tris[trisIndex++] = vertexIndex + 1;
                tris[trisIndex++] = vertexIndex + 1;
                tris[trisIndex++] = vertexIndex + 2;
                tris[trisIndex++] = vertexIndex + 3;
            }

            verts[vertexIndex++] = pos;
            // Base vertices sit at y = 0, so the mesh fills from the surface down to the x axis.
            verts[vertexIndex++] = new Vector3(pos.x, 0f, 0f);
        }

        // The first pass over a ring slot creates its GameObject; later passes reuse the same mesh
        // and collider.
        if (chunks[chunkIndex] == null)
        {
            meshes[chunkIndex] = new Mesh();

            GameObject chunk = new GameObject("Chunk");
            chunk.AddComponent<EdgeCollider2D>().points = points[chunkIndex];
            chunk.AddComponent<MeshRenderer>().sharedMaterial = matMountain;
            chunk.AddComponent<MeshFilter>().mesh = meshes[chunkIndex];
            chunks[chunkIndex] = chunk;
        }
        else
            chunks[chunkIndex].GetComponent<EdgeCollider2D>().points = points[chunkIndex];

        meshes[chunkIndex].vertices = verts;
        meshes[chunkIndex].triangles = tris;
        meshes[chunkIndex].RecalculateBounds();
        chunkIndex++;
        chunkIndex %= chunkCount;
    }
}
