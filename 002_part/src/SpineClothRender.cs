/*
 * Bakes each atlas page of a skeleton into a RenderTexture at startup, then paints replacement
 * images over single atlas regions inside those RenderTextures, so the attachments and their UVs
 * stay untouched. Awake starts a coroutine that copies each atlas material and registers the copy
 * as a custom material override. It then draws the page texture into a RenderTexture of the same
 * size, one material per frame. A texture change takes the slot's current attachment name and
 * waits until baking has finished. It then finds the matching atlas region and material by name
 * and draws the new image over that region.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundleBrowser.AssetBundlePacker;
using Spine;
using Spine.Unity;
using UnityEngine;
using AtlasRegion = Spine.AtlasRegion;

/// <summary>
///     使用分批烘焙的方式方案计算消耗激增，目前已经弃用
/// </summary>
public class SpineClothRender : MonoBehaviour
{
    private Skeleton skeleton;
    private SkeletonRenderer skeletonRender;

    /// <summary>
    ///     渲染队列
    /// </summary>
    private List<Material> m_Materials;

    /// <summary>
    ///     RenderTexture列表
    /// </summary>
    private List<RenderTexture> m_RenderTextures;

    /// <summary>
    ///     贴图引用列表
    /// </summary>
    private List<Texture> m_Textures;

    /// <summary>
    ///     加载后再绘制
    /// </summary>
    private bool isAwake;

    /// <summary>
    /// Resolves the skeleton only while none is cached, preferring SkeletonAnimation and falling
    /// back to SkeletonMecanim; the renderer is looked up in the same pass.
    /// </summary>
    private void Prepare()
    {
        if (skeleton == null)
        {
            var _spineAnimation = GetComponent<SkeletonAnimation>();
            if (_spineAnimation != null)
            {
                skeleton = _spineAnimation.Skeleton;
            }
            else
            {
                var _spineMecanim = GetComponent<SkeletonMecanim>();
                if (_spineMecanim != null) skeleton = _spineMecanim.Skeleton;
            }

            skeletonRender = GetComponent<SkeletonRenderer>();
        }
    }


    private void Awake()
    {
        StartCoroutine(CoAwake());
    }

    private IEnumerator CoAwake()
    {
        Prepare();

        // 自动获取Mat，并复制出新的Mat
        m_Materials = new List<Material>();
        foreach (var atlasAsset in skeletonRender.SkeletonDataAsset.atlasAssets)
        foreach (var mat in atlasAsset.Materials)
        {
            var newMat = new Material(mat);
            // Each copy overrides its source through CustomMaterialOverride, so the renderer draws
            // with materials whose textures can be replaced.
            skeletonRender.CustomMaterialOverride[mat] = newMat;
            m_Materials.Add(newMat);
        }

        m_RenderTextures = new List<RenderTexture>();
        m_Textures = new List<Texture>();
        // Cover reads m_RenderTextures at the position found in m_Materials, which lines up as
        // long as every material has a main texture.
        foreach (var newMat in m_Materials)
        {
            var oldTexture = newMat.mainTexture;
            print(oldTexture);
            if (oldTexture)
            {
                // 烘焙新的texture
                var newRT = new RenderTexture(oldTexture.width, oldTexture.height, 0);
                newMat.mainTexture = newRT;
                // UV 0,1,1,0 draws the source over the whole target, copying the page as it is.
                float[] newUV = {0, 1, 1, 0};
                RenderToRenderTexture(ref newRT, oldTexture, newUV, false);
                m_RenderTextures.Add(newRT);
                // The original texture is kept only so UnloadAssetWithCloth can unload it later.
                m_Textures.Add(oldTexture);
                oldTexture = null;
                GC.Collect();
            }

            // Waiting for the end of the frame between materials spreads the baking over several
            // frames.
            yield return new WaitForEndOfFrame();
        }

        Resources.UnloadUnusedAssets();
        // isAwake opens the gate in CoCover; changes asked for before this point wait until it is
        // set.
        isAwake = true;
        yield return null;
    }

    /// <summary>
    ///     Render the latest source texture with the target ARGB32 Render Texture.
    /// </summary>
    /// <param name="rt">Render texture.</param>
    /// <param name="tex">Source texture</param>
    /// <param name="region">属性参考区</param>
    /// <param name="applyPMA">Use Premultiplied Alpha ?</param>
    private void RenderToRenderTexture(ref RenderTexture rt, Texture tex, AtlasRegion region,
        bool applyPMA = false)
    {
        // The region's UVs give where it sits on its page, and they become the target rectangle
        // for the draw.
        var newUVs = new float[] {region.u, region.v, region.u2, region.v2};
        var rotate = region.rotate;
        RenderToRenderTexture(ref rt, tex, newUVs, rotate, applyPMA);
    }

    /// <summary>
    ///     Render the latest source texture with the target ARGB32 Render Texture.
    /// </summary>
    /// <param name="rt">Render texture.</param>
    /// <param name="tex">Source texture.</param>
    /// <param name="uvs">float[] uvs,u,v,u2,v2</param>
    /// <param name="rotate">是否顺时针旋转90度</param>
    /// <param name="applyPMA">是否使用预乘alpha</param>
    private void RenderToRenderTexture(ref RenderTexture rt, Texture tex, float[] uvs, bool rotate,
        bool applyPMA = false)
    {
        var previous = RenderTexture.active;
        // Drawing goes into rt, and the render target that was active before is restored at the
        // end.
        RenderTexture.active = rt;
        GL.PushMatrix();
        // LoadOrtho maps 0..1 onto the target, so atlas UVs serve directly as vertex positions; u
        // 0.5, v 0.25, u2 1, v2 0 fills x 0.5 to 1 and y 0 to 0.25.
        GL.LoadOrtho();
        if (tex == null) tex = Texture2D.blackTexture;
        // The shader comes from ResourcesManager, or from Shader.Find when that returns null; a
        // throwaway material is built for each draw and destroyed at the end.
        var shader = (Shader) ResourcesManager.LoadByRelativePath(typeof(Shader), "Shader/SpineClothRender.shader");
        if (shader == null)
        {
            shader = Shader.Find("Spine/SpineClothRender");
        }

        var mat = new Material(shader);
        mat.SetTexture("_MainTex", tex);
        mat.SetInt("_ApplyPMA", applyPMA ? 1 : 0);
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        //注意此处的u,v与uv的Texcoord不一样，它是原始图在图集中的位置
        var u = uvs[0];
        var v = uvs[1];
        var u2 = uvs[2];
        var v2 = uvs[3];
        // Unrotated, the texture corners map straight onto the rectangle; rotated, each texture
        // corner moves one vertex along, so the image turns a quarter turn to fit a region stored
        // rotated in the atlas.
        if (!rotate)
        {
            GL.TexCoord2(0, 1);
            GL.Vertex3(u, v, 0);
            GL.TexCoord2(1, 1);
            GL.Vertex3(u2, v, 0);
            GL.TexCoord2(1, 0);
            GL.Vertex3(u2, v2, 0);
            GL.TexCoord2(0, 0);
            GL.Vertex3(u, v2, 0);
        }
        else
        {
            GL.TexCoord2(0, 1);
            GL.Vertex3(u, v2, 0);
            GL.TexCoord2(1, 1);
            GL.Vertex3(u, v, 0);
            GL.TexCoord2(1, 0);
            GL.Vertex3(u2, v, 0);
            GL.TexCoord2(0, 0);
            GL.Vertex3(u2, v2, 0);
        }

        GL.End();
        GL.PopMatrix();
        RenderTexture.active = previous;
        Destroy(mat);
    }

    /// <summary>
    /// Finds the page material of the named region and returns the position of the copied material
    /// with the same name, or -1 when the region or a match is missing.
    /// </summary>
    private int GetRenderTextureIndex(string regionName)
    {
        var region = GetAtlasRegion(regionName);
        if (region == null) return -1;
        var mat = region.page.rendererObject as Material;
        foreach (var m in m_Materials)
            if (m.name == mat.name)
                return m_Materials.IndexOf(m);
        return -1;
    }

    private AtlasRegion GetAtlasRegion(string regionName)
    {
        var atlases = skeletonRender.SkeletonDataAsset.GetAtlasArray();
        AtlasRegion region = null;
        foreach (var atlas in atlases)
        {
            region = atlas.FindRegion(regionName);
            if (region != null) break;
        }

        return region;
    }

    private IEnumerator CoCover(string regionName, Texture newTexture)
    {
        // Waits for baking so Cover finds the RenderTextures already made.
        yield return new WaitUntil(() => { return isAwake == true; });
        Cover(regionName, newTexture);
        yield return null;
    }

    private void Cover(string regionName, Texture newTexture)
    {
        // A region with no matching material leaves everything unchanged.
        var index = GetRenderTextureIndex(regionName);
        if (index < 0) return;
        var newRT = m_RenderTextures[index];
        var region = GetAtlasRegion(regionName);
        RenderToRenderTexture(ref newRT, newTexture, region);
    }

    /// <summary>
    ///     改变贴图
    /// </summary>
    /// <param name="slotName">slot name</param>
    /// <param name="texture">new texture</param>
    [Obsolete("不需要这么多参数")]
    public void ChangeTexture(Skeleton sk, MeshRenderer rd, string slotName, Texture2D texture)
    {
        // sk and rd are ignored; the name of the slot's current attachment is used as the atlas
        // region name.
        Prepare();
        if (skeleton == null) return;
        var slot = skeleton.FindSlot(slotName);
        if (slot == null) return;
        StartCoroutine(CoCover(slot.Attachment.Name, texture));
    }

    /// <summary>
    ///     改变贴图
    /// </summary>
    /// <param name="slotName">slot name</param>
    /// <param name="texture">new texture</param>
    public void ChangeTexture(string slotName, Texture2D texture)
    {
        // Uses the skeleton resolved by an earlier Prepare.
        var slot = skeleton.FindSlot(slotName);
        StartCoroutine(CoCover(slot.Attachment.Name, texture));
    }

    /// <summary>
    ///     清理换装时打开的资源
    /// </summary>
    public void UnloadAssetWithCloth()
    {
        // Unloads the original page textures kept during baking; the RenderTextures keep their
        // baked copies.
        foreach (var texture in m_Textures) Resources.UnloadAsset(texture);
        m_Textures.Clear();
    }

    private void OnDestroy()
    {
        // RenderTextures are released and destroyed, and the copied materials destroyed; the
        // atlas's own materials are not touched.
        foreach (var rt in m_RenderTextures)
        {
            rt.Release();
            Destroy(rt);
        }
        foreach (var mat in m_Materials) Destroy(mat);
    }
}
