/*
 * Sizes and places the floor, back walls, side floor pieces and bounding colliders from
 * sceneDepth, sceneLength, backWallHeight and sideWallAngle. It also publishes the resulting
 * depth, half length and wall slope as static values on World. ExecuteInEditMode lets Start lay
 * the scene out in the editor as well as in play. The front of the floor is placed at the bottom
 * edge of the main camera's orthographic view.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Foreground : MonoBehaviour {
    
    public GameObject backWall;
    public GameObject rightBackWall;
    public GameObject leftBackWall;
    public GameObject floor;
    public GameObject leftFloorSide;
    public GameObject rightFloorSide;

    public GameObject bottomCollider;
    public GameObject backCollider;
    public GameObject leftCollider;
    public GameObject rightCollider;

    [Range(0.5f,1.5f)]
    public float sceneDepth = 0.5f;
    public float backWallHeight = 0.5f;
    public float sceneLength = 3f;

    public Vector2 backWallTiling = new Vector2(1f, 1f);
    public Vector2 floorTiling = new Vector2(1f,1f);
    public Vector2 sideWallTiling = new Vector2(1f, 1f);

    [Range(0.5f,89.5f)]
    public float sideWallAngle = 10f;
    void Start() {
        resize();
    }

    private void resize() {
        // The z of the point half the orthographic height below the camera along its up axis,
        // which is the bottom center of the view.
        float cameraDist = (Camera.main.transform.position + Camera.main.transform.up.normalized * -Camera.main.orthographicSize).z;
        // The factors of 10 and 5 treat one scale unit as ten world units. With cameraDist -10 and
        // sceneDepth 1, depthPos is 2, so the floor is 20 deep and centered at z 0; it runs from
        // the view's bottom edge at -10 to the back wall at z 10.
        float depthPos = sceneDepth + -cameraDist / 10f;
        // The inspector tiling values are overwritten here: with sceneLength 3, the floor and back
        // walls repeat the texture 6 times across.
        floorTiling = new Vector2(sceneLength * 2, 1f);
        backWallTiling = floorTiling;

        if(floor != null) {
            floor.transform.localScale = new Vector3(sceneLength*1.5f,1f,-depthPos);
            floor.transform.localPosition = new Vector3(0f, 0f, 5f*depthPos + cameraDist);
            // sharedMaterial changes the material asset itself, so every renderer using it gets
            // this tiling.
            floor.GetComponent<Renderer>().sharedMaterial.mainTextureScale = floorTiling;
        }

        if(leftFloorSide != null) {
            leftFloorSide.transform.localScale = new Vector3(sceneLength,1f,-depthPos);
            leftFloorSide.transform.localPosition = new Vector3(sceneLength*10f, 0f, 5f*depthPos + cameraDist);
        }

        if(rightFloorSide != null)
        {
            rightFloorSide.transform.localScale = new Vector3(sceneLength,1f,-depthPos);
            rightFloorSide.transform.localPosition = new Vector3(-sceneLength*10f, 0f, 5f*depthPos + cameraDist);
        }

        if(backWall != null) {
            backWall.transform.localScale = new Vector3(sceneLength*1.5f,1f,backWallHeight);
            // By the same ten-units-per-scale rule, raising the wall by five times its height
            // scale puts its lower edge at y 0; it sits at the back depth sceneDepth*10.
            backWall.transform.localPosition = new Vector3(0f, backWallHeight*5f, sceneDepth*10f);
            backWall.GetComponent<Renderer>().sharedMaterial.mainTextureScale = backWallTiling;
        }

        if(leftBackWall != null) {
            leftBackWall.transform.localScale = new Vector3(sceneLength,1f,backWallHeight);
            leftBackWall.transform.localPosition = new Vector3(-sceneLength*10f, backWallHeight*5f, sceneDepth*10f);
            leftBackWall.GetComponent<Renderer>().sharedMaterial.mainTextureScale = backWallTiling;
        }

        if(rightBackWall != null) {
            rightBackWall.transform.localScale = new Vector3(sceneLength,1f,backWallHeight);
            rightBackWall.transform.localPosition = new Vector3(sceneLength*10f, backWallHeight*5f, sceneDepth*10f);
            rightBackWall.GetComponent<Renderer>().sharedMaterial.mainTextureScale = backWallTiling;
        }

        float sideWallDepth = sceneDepth;

        // The tangent of the negated angle is negative for the allowed 0.5 to 89.5 degrees, so
        // sideWallLength is negative: angle 10 and sceneDepth 0.5 give -0.176 * 5 ≈ -0.88.
        float tanSlope = Mathf.Tan(Mathf.Deg2Rad * (-sideWallAngle));
        float sideWallLength = tanSlope * sideWallDepth * 10f;

        // World gets the depth and half length in world units (sceneLength 3 gives 15), the
        // negative slope tangent and the positive angle in radians.
        World.sceneDepth = sideWallDepth * 10f;
        World.sceneLength = sceneLength * 10/2;
        World.sideWallAngleTan = Mathf.Tan(Mathf.Deg2Rad * (-sideWallAngle));
        World.sideWallAngleRads = Mathf.Deg2Rad * sideWallAngle;

        resizeColliders(sideWallLength);
    }

    void resizeColliders(float sideWallOffsetX) {
        // Each collider is a 20-unit-thick block whose inner face lines up with an edge of the
        // play area.
        float cubeWidth = 20f;
        if(bottomCollider != null) {
            BoxCollider col = bottomCollider.GetComponent<BoxCollider>();
            // Subtracting the negative offset widens the floor block past the side walls:
            // sceneLength 3 and offset -0.88 give 30 + 1.76 + 40 ≈ 71.8. Its center sits 10 below,
            // so its top face is at y 0.
            col.size = new Vector3(sceneLength * 10 - sideWallOffsetX*2 + cubeWidth*2,cubeWidth,cubeWidth);
            col.center = new Vector3(0f, -cubeWidth/2f, 0f);
        }

        if(backCollider != null) {
            BoxCollider col = backCollider.GetComponent<BoxCollider>();
            col.size = new Vector3(sceneLength * 10 - sideWallOffsetX*2 + cubeWidth*2,cubeWidth*3f,cubeWidth);
            // Centered half a block behind the back wall, so its front face is at z sceneDepth*10.
            col.center = new Vector3(0f, cubeWidth/2f, sceneDepth*10f + cubeWidth/2f);
        }

        if(leftCollider != null) {
            BoxCollider col = leftCollider.GetComponent<BoxCollider>();
            col.size = new Vector3(cubeWidth, cubeWidth*3f, cubeWidth*3f);
            // The inner face lies at x -(half length - offset); with the values above that is -(15
            // + 0.88) = -15.88, and the center is 10 further out.
            col.center = new Vector3(-(sceneLength * 10f/2 - sideWallOffsetX) - cubeWidth/2f,0f,0f);
        }

        if(rightCollider != null) {
            BoxCollider col = rightCollider.GetComponent<BoxCollider>();
            col.size = new Vector3(cubeWidth, cubeWidth*3f, cubeWidth*3f);
            col.center = new Vector3((sceneLength * 10f/2 - sideWallOffsetX) + cubeWidth/2f,0f,0f);
        }
    }

    /// <summary>
    /// Builds a side-wall strip of stackHeight quads between a front and a back ground point in the
    /// xz plane. The front edge rises to frontHeight and the back edge to backHeight in equal
    /// steps, and stackHeight must be at least 1.
    /// </summary>
    private void genSideWallMesh(GameObject wall, float frontHeight, float backHeight, Vector2 backPos, Vector2 frontPos, int stackHeight, bool flip = false) {
        MeshFilter meshFilter = wall.GetComponent<MeshFilter>();
        Mesh mesh = new Mesh();
        meshFilter.mesh = mesh;

        // Vertices come in front/back pairs, one pair per level, with pair 0 on the ground.
        Vector3[] verts = new Vector3[2 + stackHeight*2];

        verts[0] = new Vector3(frontPos.x, 0f, frontPos.y);
        verts[1] = new Vector3(backPos.x, 0f, backPos.y);

        float stackFrac = 1.0f / stackHeight;

        for(int i = 0; i < stackHeight; i++) {
            verts[2 + 2*i] = new Vector3(frontPos.x, frontHeight * stackFrac * (i+1), frontPos.y);
            verts[3 + 2*i] = new Vector3(backPos.x, backHeight * stackFrac * (i+1), backPos.y);
        }
        
        mesh.vertices = verts;

        int[] tris = new int[6*stackHeight];

        int count = 0;
        // Each level adds the triangles (1,0,2) and (1,2,3), shifted by 2 per level: stackHeight 2
        // gives 1,0,2,1,2,3,3,2,4,3,4,5.
        for(int i = 0; i < stackHeight; i++) {
            int ind = i*6;
            tris[ind + 0] = 1 + count;
            tris[ind + 1] = count;
            tris[ind + 2] = 2 + count;
            tris[ind + 3] = 1 + count;
            tris[ind + 4] = 2 + count;
            tris[ind + 5] = 3 + count;
            count += 2;

        }

        mesh.triangles = tris;

        // u is 0 on the front edge and 1 on the back, and v is the fraction of the height; flip
        // swaps u within each pair to mirror the texture.
        Vector2[] uvs = new Vector2[2 + stackHeight*2];

        uvs[0] = new Vector2(0f,0f);
        uvs[1] = new Vector2(1f,0f);
        

        for(int i = 0; i < stackHeight; i++) {
            uvs[2 + i*2] = new Vector2(0f,stackFrac * (i + 1));
            uvs[3 + i*2] = new Vector2(1f,stackFrac * (i + 1));
        }

        if(flip) {
            for(int i = 0; i < 2 + stackHeight*2; i += 2) {
                Vector2 temp = uvs[i];
                uvs[i] = uvs[i+1];
                uvs[i+1] = temp;
            }
        }
        mesh.uv = uvs;
        mesh.RecalculateBounds();
    }
}
