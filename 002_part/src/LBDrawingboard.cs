using UnityEngine;

public class LBDrawingboard : MonoBehaviour
{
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

    protected void CreateFilledSign()
    {
        mFillSign = new bool[FillTileNum * FillTileNum];
        for (int i = 0; i < mFillSign.Length; i++)
        {
            mFillSign[i] = false;
        }
        mTileLocationSize = new Vector2((float)1 / (float)FillTileNum, (float)1 / (float)FillTileNum);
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

    protected void ClearTexture(RenderTexture rtt, Color color)
    {
        RenderTexture active = RenderTexture.active;
        RenderTexture.active = rtt;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0f, (float)rtt.width, (float)rtt.height, 0f);
        Material material = new Material(Shader.Find("LBShader/CoverDest"));
        material.color = color;
        Graphics.DrawTexture(new Rect(0f, 0f, (float)rtt.width, (float)rtt.height), mNoneTexture, material);
        Object.Destroy(material);
        GL.PopMatrix();
        RenderTexture.active = active;
    }

    protected void RenderToTexture(RenderTexture dest, Texture src, Vector2 posInPixel, Color color, Vector2 scale)
    {
        Vector2 vector;
        vector.x = scale.x * (float)src.width;
        vector.y = scale.y * (float)src.height;
        RenderTexture active = RenderTexture.active;
        mPaintMat.color = color;
        RenderTexture.active = dest;
        GL.PushMatrix();
        GL.LoadPixelMatrix(0f, (float)dest.width, (float)dest.height, 0f);
        Graphics.DrawTexture(new Rect(posInPixel.x - vector.x / 2f, posInPixel.y - vector.y / 2f, vector.x, vector.y), src, mPaintMat);
        GL.PopMatrix();
        RenderTexture.active = active;
    }

    protected void RenderToTexture(RenderTexture dest, Texture src, Vector2 posInPixelStart, Vector2 posInPixelEnd, Color color, Vector2 scale)
    {
        Vector2 vector;
        float magnitude = (posInPixelEnd - posInPixelStart).magnitude;
        Vector2 normalized;
        {
            normalized = (posInPixelEnd - posInPixelStart).normalized;
            vector.x = scale.x * (float)src.width;
            vector.y = scale.y * (float)src.height;
            RenderTexture active = RenderTexture.active;
            mPaintMat.color = color;
            RenderTexture.active = dest;
            GL.PushMatrix();
            GL.LoadPixelMatrix(0f, (float)dest.width, (float)dest.height, 0f);
            {
                for (float num = 0f; num <= magnitude; num += Linegap)
                {
                    Vector2 vector2 = posInPixelStart + (normalized * num);
                    Graphics.DrawTexture(new Rect(vector2.x - vector.x / 2f, vector2.y - vector.y / 2f, vector.x, vector.y), src, mPaintMat);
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

    public void DrawLine(Vector3 screenStartPos, Vector3 screenEndPos, Color color, Vector2 scale)
    {
        Vector3 vector = (screenEndPos - screenStartPos) / Linegap;
        Vector3 vector2 = screenStartPos;
        float num = 0;
        num = 0f;
        while (num <= Linegap)
        {
            DrawPoint(vector2, color, scale);
            vector2 += vector;
            num += 1f;
        }
    }

    public bool DrawPoint(Vector3 screenPos, Color color, Vector2 scale)
    {
        screenPos.z = Camera.main.nearClipPlane;
        Ray ray = new Ray(Camera.main.transform.position, (Camera.main.ScreenToWorldPoint(screenPos) - Camera.main.transform.position).normalized);
        return DrawPoint(ray, color, scale);
    }

    public bool DrawPoint(Ray ray, Color color, Vector2 scale)
    {
        bool result = false;
        RaycastHit[] array = Physics.RaycastAll(ray);
        for (int i = 0; i < array.Length; i++)
        {
            MeshCollider meshCollider = array[i].collider as MeshCollider;
            if (meshCollider != null && meshCollider.gameObject == gameObject)
            {
                if (meshCollider.convex)
                {
                    continue;
                }
                result = true;
                Vector2 vector = array[i].textureCoord;
                if (IsCircleLimit)
                {
                    Vector2 vector2 = vector - new Vector2(0.5f, 0.5f);
                    if (vector2.magnitude > CircleLimitRadius)
                    {
                        vector2.Normalize();
                        vector2 *= CircleLimitRadius;
                        vector = vector2 + new Vector2(0.5f, 0.5f);
                    }
                }
                else
                {
                    Vector2 vector3 = new Vector2((float)(1 - LimitRange.x) / 2f, (float)(1 - LimitRange.y) / 2f);
                    vector.x = Mathf.Clamp(vector.x, vector3.x + 0.01f, 0.99f - vector3.x);
                    vector.y = Mathf.Clamp(vector.y, vector3.y + 0.01f, 0.99f - vector3.y);
                }
                if (IsSeamless)
                {
                    Vector2 vector4 = new Vector2(vector.x * (float)TextureWith - (float)TextureWith, (1f - vector.y) * (float)TextureHeigth - (float)TextureHeigth);
                    for (int j = 0; j < 3; j++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            RenderToTexture(mRenderTexture, PaintBrush, vector4 + new Vector2(TextureWith * j, TextureHeigth * k), color, scale);
                        }
                    }
                }
                else
                {
                    RenderToTexture(mRenderTexture, PaintBrush, new Vector2(vector.x * (float)TextureWith, (1f - vector.y) * (float)TextureHeigth), color, scale);
                }
                int num = (int)(vector.x / mTileLocationSize.x);
                int num2 = (int)(vector.y / mTileLocationSize.y) * FillTileNum + num;
                if (!mFillSign[num2])
                {
                    mFillSign[num2] = true;
                    mCurFillCount++;
                }
                continue;
            }
        }
        return result;
    }

    public bool IsFinishDraw(float passingRate)
    {
        return (float)mCurFillCount / (float)mFillSign.Length >= passingRate;
    }

    public void Clear()
    {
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
