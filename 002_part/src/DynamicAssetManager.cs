/*
 * Caches textures decoded from raw image bytes that are loaded as TextAssets, keyed by path plus
 * writability, and counts references to each one. GetTexture decodes or reuses an entry and adds a
 * reference, and RemoveTexture drops one. The CheckReference coroutine, started in Init,
 * periodically destroys textures whose count is zero, then optionally unloads unused assets and
 * forces a garbage collection. Entries are never removed from the dictionary: a disposed entry
 * keeps its metadata with a null texture, and the next GetTexture for that key fills it again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;

public class DynamicAssetManager : MonoSingleton<DynamicAssetManager>
{
    #region 结构
    /// <summary>
    /// Bookkeeping for one cached texture: its reference count, the decoded texture and the
    /// settings it was loaded with.
    /// </summary>
    public class TextureInfo
    {
        int _count = 0;
        public int count
        {
            get { return _count; }
            // Clamps at zero, so extra RemoveTexture calls cannot drive the count negative; one
            // later GetTexture brings it back to one.
            set
            {
                _count = value;
                if (_count < 0)
                    _count = 0;
            }
        }

        public Texture2D texture;
        public bool writeable;
        public string path;
        public string gameObjectName;
        /// <summary>
        /// Destroys the texture only when no references remain, unless force is set; the entry
        /// itself stays in the cache.
        /// </summary>
        public void Dispose(bool force = false)
        {
            if (_count == 0 || force)
            {
                Object.Destroy(texture);
                texture = null;
            }
        }
        /// <summary>
        /// Waits one frame before the count check, so CheckReference spends one frame per cached
        /// entry.
        /// </summary>
        public IEnumerator Dispose()
        {
            yield return null;
            Dispose(false);
        }
    }
    #endregion

    public bool logDetails = false;
    DynamicAssetManager mInstance;
    float t;
    public bool isAutoCallUnityReleaseEnabled = true;
    /// <summary>
    /// Key is path + "_" + the writability flag, e.g. "ui/bg_True", so the same file loaded
    /// writable and read-only yields two separate textures.
    /// </summary>
    Dictionary<string, TextureInfo> mCached = new Dictionary<string, TextureInfo>();

    #region AllAsset 模式
    IEnumerator CheckReference()
    {
        // Runs until the component is disabled or its GameObject is deactivated; each pass walks a
        // snapshot of the keys, so the dictionary may change while the coroutine is suspended.
        while (enabled && gameObject.activeSelf)
        {
            if (logDetails)
                Debug.Log(MonoSingleton<DynamicAssetManager>.Instance.LogStatusInfo());
            yield return G.OneSecond;

            var keys = mCached.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                var path = keys[i];
                yield return mCached[path].Dispose();
            }

            yield return G.OneSecond;

            if (isAutoCallUnityReleaseEnabled)
            {
                DisposeDynamicAsset();
            }
        }
    }
    #endregion

    #region 销毁没被释放的资源
    /// <summary>
    /// Asks Unity to unload assets nothing references, then runs a managed collection;
    /// CheckReference calls it each pass while isAutoCallUnityReleaseEnabled is set.
    /// </summary>
    public void DisposeDynamicAsset()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Builds a rich-text report: a header with the live texture count, their combined size and
    /// total allocated memory in MB, then one line per entry that still holds a texture.
    /// </summary>
    public string LogStatusInfo()
    {
        StringBuilder sb = new StringBuilder();

        string t = "Total Textures: {0}  <color=red>Memories: {1:F1}MB/{2:F1}MB</color>\n";
        string p = "References: {0} <-- <color=green>{4:F1}MB {1}</color> writable: {2}   GO: <color=green>{3}</color>\n";

        int texCount = 0;
        float totalTexMemory = 0;
        string texMsg = string.Empty;
        foreach (var item in mCached.Values)
        {
            if (item.texture)
            {
                // Bytes to MB, e.g. 4194304 bytes gives 4.0.
                var mem = (Profiler.GetRuntimeMemorySizeLong(item.texture) / 1024f / 1024);

                totalTexMemory += mem;
                texCount++;

                // Placeholder {4} is the size, printed before the path, which is padded to 60
                // characters.
                texMsg += string.Format(p, item.count, item.path.PadRight(60), item.writeable.ToString().PadRight(10), item.gameObjectName, mem);
            }
        }

        float memTotal = Profiler.GetTotalAllocatedMemoryLong() / 1024f / 1024;

        sb.AppendFormat(t, texCount, totalTexMemory, memTotal);
        sb.Append(texMsg);
        return sb.ToString().Replace('\\', '/');
    }
    #endregion

    #region 数据加载
    protected override void Init()
    {
        base.Init();
        // The cleanup loop starts only once the singleton initialises.
        StartCoroutine(CheckReference());
    }

    public Texture2D GetTexture(string path, bool textureWritable, string name = "")
    {
        try
        {
            TextureInfo ti = null;
            var fullPath = path + "_" + textureWritable.ToString();
            if (mCached.ContainsKey(fullPath))
            {
                ti = mCached[fullPath];
                if (ti.texture != null)    //防止资源被释放后再次引用
                    ti.count++;
            }

            // New keys get a fresh entry; a cached entry is returned as is only if its texture is
            // live and wider than 2, which marks a decoded image, since new textures start as the
            // 2x2 placeholder below.
            if (ti == null)
                ti = new TextureInfo() { writeable = textureWritable, path = path, gameObjectName = name };
            else if (ti.texture != null && ti.texture.width > 2)
            {
                return ti.texture;
            }

            var data = AssetBundleBrowser.AssetBundlePacker.ResourcesManager.Load<TextAsset>(path, false);
            var buff = data.bytes;

            if (ti.texture == null)
                ti.texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            ti.texture.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
            ti.texture.name = path.Split('/').Last();
            ti.texture.wrapMode = TextureWrapMode.Clamp;
            // LoadImage resizes the texture to the image; passing !writeable marks read-only
            // textures as no longer readable, which releases their CPU-side copy.
            ti.texture.LoadImage(buff, !ti.writeable);
            ti.count++;
            mCached[fullPath] = ti;

            return ti.texture;
        }
        catch (System.Exception e)
        {
            // Any exception from loading or decoding is logged and the method returns null without
            // caching the entry.
            Debug.LogError("Load Faild:" + path + "\n" + e.Message + "\n" + e.StackTrace);
        }
        return null;
    }

    /// <summary>
    /// Drops one reference; the texture is destroyed later by CheckReference, not here.
    /// </summary>
    public void RemoveTexture(string path, bool textureWritable)
    {
        if (string.IsNullOrEmpty(path))
            return;
        var fullPath = path + "_" + textureWritable.ToString();
        if (mCached.ContainsKey(fullPath))
        {
            mCached[fullPath].count--;
        }
        else
            Debug.LogWarning("not find: " + fullPath);
    }

    static Sprite m_TransparentSprite;
    /// <summary>
    /// Lazily builds one shared 2x2 fully transparent white sprite with its pivot at the
    /// bottom-left corner and 100 pixels per unit.
    /// </summary>
    public static Sprite transparentSprite
    {
        get
        {
            if (m_TransparentSprite == null)
            {
                var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                tex.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                Color32 col = new Color32(255, 255, 255, 0);
                tex.SetPixels32(new Color32[] { col, col, col, col });
                tex.Apply();
                m_TransparentSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero * .5f, 100f);
                m_TransparentSprite.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                m_TransparentSprite.name = "transparentSprite";
            }
            return m_TransparentSprite;
        }
    }
    #endregion
}
