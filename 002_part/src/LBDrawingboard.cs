/*
 * Turns a mesh into a paint surface. Awake creates a RenderTexture and sets it on the renderer's
 * material. DrawPoint raycasts a screen position or ray onto this object's non-convex
 * MeshCollider, converts the hit UV to pixels and stamps the brush texture into the RenderTexture
 * through mPaintMat. Each stamp also marks one cell of a FillTileNum by FillTileNum grid, which
 * IsFinishDraw compares against a passing rate. Clear wipes the texture to ClearColor and resets
 * the grid; Start calls it once the board exists.
 */
using UnityEngine;

public class LBDrawingboard : MonoBehaviour
{
    /// <summary>
    /// UV size of one coverage cell, 1/FillTileNum on each axis.
    /// </summary>
    protected Vector2 mTileLocationSize = new Vector2(0f, 0f);
    protected RenderTexture mRenderTexture;
    protected Texture mNoneTexture;
    protected Material mPaintMat;
    protected bool[] mFillSign;
    public float CircleLimitRadius = 1f;
    protected int mCurFillCount;
    public Vector2 LimitRange = new Vector2(0.9f, 0.9f);
    public int Linegap = 8;
    public bool IsCircleLimit;
    public Texture PaintBrush;
    public int TextureWith = 256;
    public int TextureHeigth = 256;
    public bool IsSeamless;
    public int FillTileNum = 10;
    public string PaintShader = "LBShader/Draw Texture";
    public Color ClearColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Order matters: the fallback texture must exist before the brush defaults to it and before
    /// Clear draws with it, and the grid must exist before any DrawPoint.
    /// </summary>
    private void Awake()
    {
        CreateNoneTexture();
        CreateBoard();
        CreateFilledSign();
        SetPaintBrushShader(PaintShader);
    }

    private void Start()
    {
        Clear();
    }

    private void OnDestroy()
    {
        mRenderTexture.Release();
        Object.Destroy(mRenderTexture);
        mNoneTexture = null;
        mRenderTexture = null;
    }

    /// <summary>
    /// E.g. FillTileNum 10 gives 100 cells of 0.1 by 0.1 in UV.
    /// </summary>
    protected void CreateFilledSign()
    {
        mFillSign = new bool[FillTileNum * FillTileNum];
        for (int i = 0; i < mFillSign.Length; i++)
        {
            mFillSign[i] = false;
        }
        mTileLocationSize = new Vector2(1f / FillTileNum, 1f / FillTileNum);
    }

    protected void CreateNoneTexture()
    {
        mNoneTexture = Resources.Load<Texture>("Textures/none_texture");
        if (PaintBrush == null)
        {
            PaintBrush = mNoneTexture;
        }
    }

    protected void CreateBoard()
    {
        mRenderTexture = new RenderTexture(TextureWith, TextureHeigth, 16, RenderTextureFormat.ARGB32);
        mRenderTexture.Create();
        GetComponent<Renderer>().material.mainTexture = mRenderTexture;
    }

    /// <summary>
    /// Fills the whole target with color through a temporary CoverDest material, then restores
    /// whichever RenderTexture was active before.
    /// </summary>
    protected void ClearTexture(RenderTexture rtt, Color color)
    {
        RenderTexture active = RenderTexture.active;
        RenderTexture.active = rtt;
        GL.PushMatrix();
        // A pixel matrix with top at 0 makes y grow downward, which is why stamping flips the UV
        // with 1 - uv.y.
        GL.LoadPixelMatrix(0f, rtt.width, rtt.height, 0f);
        Material material = new Material(Shader.Find("LBShader/CoverDest"));
        material.color = color;
        Graphics.DrawTexture(new Rect(0f, 0f, rtt.width, rtt.height), mNoneTexture, material);
        Object.Destroy(material);
        GL.PopMatrix();
        RenderTexture.active = active;
    }

    /// <summary>
    /// Draws src centred on posInPixel at scale times its own size; e.g. a 64 px brush at scale 0.5
    /// covers a 32 px square starting 16 px up and left of the point.
    /// </summary>
    protected void RenderToTexture(RenderTexture dest, Texture src, Vector2 posInPixel, Color color, Vector2 scale)
    {
        Vector2 size;
        size.x = scale.x * src.width;
        size.y = scale.y * src.height;
        RenderTexture active = RenderTexture.active;
        mPaintMat.color = color;
        RenderTexture.active = dest;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0f, dest.width, dest.height, 0f);
        Graphics.DrawTexture(new Rect(posInPixel.x - size.x / 2f, posInPixel.y - size.y / 2f, size.x, size.y), src, mPaintMat);
        GL.PopMatrix();
        RenderTexture.active = active;
    }

    /// <summary>
    /// Stamps src every Linegap pixels from start toward end, starting at distance 0; the end point
    /// itself is stamped only when the length is a multiple of Linegap.
    /// </summary>
    protected void RenderToTexture(RenderTexture dest, Texture src, Vector2 posInPixelStart, Vector2 posInPixelEnd, Color color, Vector2 scale)
    {
        Vector2 size;
        float magnitude = (posInPixelEnd - posInPixelStart).magnitude;
        Vector2 normalized;
        {
            normalized = (posInPixelEnd - posInPixelStart).normalized;
            size.x = scale.x * src.width;
            size.y = scale.y * src.height;
            RenderTexture active = RenderTexture.active;
            mPaintMat.color = color;
            RenderTexture.active = dest;
            GL.PushMatrix();
            GL.LoadPixelMatrix(0f, dest.width, dest.height, 0f);
            {
                for (float distance = 0f; distance <= magnitude; distance += Linegap)
                {
                    Vector2 point = posInPixelStart + (normalized * distance);
                    Graphics.DrawTexture(new Rect(point.x - size.x / 2f, point.y - size.y / 2f, size.x, size.y), src, mPaintMat);
                }
                GL.PopMatrix();
                RenderTexture.active = active;
            }
        }
    }

    public void SetPaintBrushShader(string name)
    {
        mPaintMat = new Material(Shader.Find(name));
    }

    /// <summary>
    /// Splits the screen segment into Linegap equal steps and draws Linegap + 1 points, each with
    /// its own raycast; e.g. Linegap 8 gives 9 points.
    /// </summary>
    public void DrawLine(Vector3 screenStartPos, Vector3 screenEndPos, Color color, Vector2 scale)
    {
        Vector3 step = (screenEndPos - screenStartPos) / Linegap;
        Vector3 point = screenStartPos;
        float count = 0f;
        while (count <= Linegap)
        {
            DrawPoint(point, color, scale);
            point += step;
            count += 1f;
        }
    }

    public bool DrawPoint(Vector3 screenPos, Color color, Vector2 scale)
    {
        // Puts the point on the near clip plane, so the ray runs from the camera through that
        // screen position.
        screenPos.z = Camera.main.nearClipPlane;
        Ray ray = new Ray(Camera.main.transform.position, (Camera.main.ScreenToWorldPoint(screenPos) - Camera.main.transform.position).normalized);
        return DrawPoint(ray, color, scale);
    }

    public bool DrawPoint(Ray ray, Color color, Vector2 scale)
    {
        bool result = false;
        // All hits are checked so colliders in front do not block painting; textureCoord holds a
        // UV only on non-convex mesh colliders, hence the convex skip.
        RaycastHit[] hits = Physics.RaycastAll(ray);
        for (int i = 0; i < hits.Length; i++)
        {
            MeshCollider meshCollider = hits[i].collider as MeshCollider;
            if (meshCollider != null && meshCollider.gameObject == gameObject)
            {
                if (meshCollider.convex)
                {
                    continue;
                }
                result = true;
                Vector2 uv = hits[i].textureCoord;
                if (IsCircleLimit)
                {
                    Vector2 fromCenter = uv - new Vector2(0.5f, 0.5f);
                    // Points outside the radius are pulled back onto the circle around the UV
                    // centre.
                    if (fromCenter.magnitude > CircleLimitRadius)
                    {
                        fromCenter.Normalize();
                        fromCenter *= CircleLimitRadius;
                        uv = fromCenter + new Vector2(0.5f, 0.5f);
                    }
                }
                else
                {
                    // Keeps the UV inside LimitRange centred on the mesh; e.g. LimitRange.x 0.9
                    // gives margin 0.05 and clamps uv.x to 0.06..0.94.
                    Vector2 margin = new Vector2((1 - LimitRange.x) / 2f, (1 - LimitRange.y) / 2f);
                    uv.x = Mathf.Clamp(uv.x, margin.x + 0.01f, 0.99f - margin.x);
                    uv.y = Mathf.Clamp(uv.y, margin.y + 0.01f, 0.99f - margin.y);
                }
                if (IsSeamless)
                {
                    // Stamps a 3 by 3 grid offset by one texture size, so a brush that overlaps
                    // one edge also appears at the opposite edge; e.g. uv.x 0.1 on 256 px gives x
                    // positions -230.4, 25.6 and 281.6.
                    Vector2 origin = new Vector2(uv.x * TextureWith - TextureWith, (1f - uv.y) * TextureHeigth - TextureHeigth);
                    for (int j = 0; j < 3; j++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            RenderToTexture(mRenderTexture, PaintBrush, origin + new Vector2(TextureWith * j, TextureHeigth * k), color, scale);
                        }
                    }
                }
                else
                {
                    RenderToTexture(mRenderTexture, PaintBrush, new Vector2(uv.x * TextureWith, (1f - uv.y) * TextureHeigth), color, scale);
                }
                // Marks the coverage cell under the UV; e.g. FillTileNum 10 and uv (0.35, 0.72)
                // give column 3, row 7, index 73. Each cell is counted once.
                int column = (int)(uv.x / mTileLocationSize.x);
                int tile = (int)(uv.y / mTileLocationSize.y) * FillTileNum + column;
                if (!mFillSign[tile])
                {
                    mFillSign[tile] = true;
                    mCurFillCount++;
                }
                continue;
            }
        }
        return result;
    }

    /// <summary>
    /// True once the covered share reaches passingRate; e.g. 60 of 100 cells meets 0.6.
    /// </summary>
    public bool IsFinishDraw(float passingRate)
    {
        return (float)mCurFillCount / mFillSign.Length >= passingRate;
    }

    public void Clear()
    {
        // Each part is skipped if it has not been created yet.
        if (mRenderTexture)
        {
            ClearTexture(mRenderTexture, ClearColor);
        }
        if (mFillSign != null)
        {
            for (int i = 0; i < mFillSign.Length; i++)
            {
                mFillSign[i] = false;
            }
        }
        mCurFillCount = 0;
    }
}
