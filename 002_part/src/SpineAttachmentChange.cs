/*
 * Swaps the image shown in named Spine slots for a texture the caller supplies. It builds a new
 * region or mesh attachment around that texture, gives it its own Sprites/Default material and
 * assigns it to the slot. Each created material is kept in m_slotDict under the slot name, so a
 * later swap or clear can destroy it. Clearing a slot that was swapped restores its setup-pose
 * attachment. The first skeleton and renderer passed in are cached and used from then on, and
 * Start must have run before a null texture is passed, since that path can fall back to
 * TextureNone.
 */
using System;
using System.Collections.Generic;
using Spine;
using UnityEngine;

public class SpineAttachmentChange : MonoBehaviour
{
    private Skeleton skeleton;
    private MeshRenderer render;

    private Texture2D TextureNone;

    // 用于显式管理Spine的图集
    private Dictionary<string, Material> m_slotDict = new Dictionary<string, Material>();

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
        Preload();
    }

    private void Preload()
    {
        TextureNone = Resources.Load("UI/Cloth/none") as Texture2D;
    }

    /// <summary>
    ///     换装
    /// </summary>
    /// <param name="rd">Spine承载的MeshRenderer</param>
    /// <param name="slotNameList">插槽名字</param>
    public void ChangeTexture(Skeleton sk, MeshRenderer rd, List<string> slotNameList, List<Sprite> spriteList)
    {
        if (skeleton == null) skeleton = sk;
        if (render == null) render = rd;
        // The two lists are paired by index, so spriteList must hold at least as many items as
        // slotNameList; a null sprite passes a null texture, which clears that slot through the
        // single-slot overload.
        for (int i = 0; i < slotNameList.Count; i++)
            if (spriteList[i] != null)
                ChangeTexture(sk, rd, slotNameList[i], spriteList[i].texture);
            else
                ChangeTexture(sk, rd, slotNameList[i], null);
    }

    public void ChangeTexture(Skeleton sk, MeshRenderer rd, string slotName, Texture2D texture)
    {
        if (skeleton == null) skeleton = sk;
        if (render == null) render = rd;
        // The slot is looked up on the cached skeleton, not on sk, so once a skeleton is cached
        // every later call targets it; an unknown slot name does nothing.
        var slot = skeleton.FindSlot(slotName);
        if (slot == null) return;
        // With a null texture, a slot swapped earlier has its material destroyed, its entry
        // dropped and its setup-pose attachment restored, and the method ends there; a slot never
        // swapped gets TextureNone instead and continues below.
        if (texture == null)
        {
            texture = TextureNone;
            Material mat = null;
            if (m_slotDict.ContainsKey(slot.Data.Name))
            {
                // 如果- 如在之前换过装的情况下，替换槽位的资源清空时，去除引用，并回复对原图集引用
                m_slotDict.TryGetValue(slot.Data.Name, out mat);
                UnityEngine.Object.Destroy(mat);
                m_slotDict.Remove(slot.Data.Name);
                slot.SetAttachmentToSetupPose();
                return;
            }
        }
        // 如果先替换成别的图，再替换回来的时候，则需将引用重置为原图集
        if (m_slotDict.ContainsKey(slot.Data.Name))
        {
            UnityEngine.Object.Destroy(m_slotDict[slot.Data.Name]);
            m_slotDict.Remove(slot.Data.Name);
        }
        // Only region and mesh attachments are rebuilt; any other attachment type, or an empty
        // slot, is left as it is.
        if (slot.Attachment is RegionAttachment)
            CreateRegionAttachmentByTexture(slot, texture);
        else if (slot.Attachment is MeshAttachment)
            CreateMeshAttachmentByTexture(slot, texture);
    }
    /// <summary>
    /// 由Texture创建RegionAttachment
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="texture"></param>
    private Material CreateRegionAttachmentByTexture(Slot slot, Texture2D texture)
    {
        if (slot == null) return null;
        var region = slot.Attachment as RegionAttachment;
        if (region == null || texture == null) return null;
        // Size, offset, transform and path are taken from the old attachment so the new image sits
        // where the old one did; SetUVs(0,1,1,0,false) maps the whole texture, unrotated, onto the
        // quad.
        RegionAttachment regionAttachment = new RegionAttachment(region.Name);
        regionAttachment.RendererObject = CreateRegion(texture);
        regionAttachment.Width = region.Width;
        regionAttachment.Height = region.Height;
        regionAttachment.offset = region.offset;
        regionAttachment.Path = region.Path;
        regionAttachment.X = region.X;
        regionAttachment.y = region.Y;
        regionAttachment.Rotation = region.Rotation;
        regionAttachment.ScaleX = region.ScaleX;
        regionAttachment.ScaleY = region.ScaleY;
        regionAttachment.SetUVs(0, 1, 1, 0, false);
        // 这里需要由原来的Mat拷贝过来
        Material mat = new Material(Shader.Find("Sprites/Default"));
        mat.mainTexture = texture;
        // The render queue comes from the cached renderer's material so the new part draws in the
        // same order as the rest of the skeleton.
        mat.renderQueue = this.render.material.renderQueue;
        (regionAttachment.RendererObject as AtlasRegion).page.rendererObject = mat;
        // 替换当前槽的附件
        slot.Attachment = regionAttachment;
        m_slotDict.Add(slot.Data.Name, mat);
        return mat;
    }
    /// <summary>
    /// 由Texture创建MeshAttachment
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="texture"></param>
    private Material CreateMeshAttachmentByTexture(Slot slot, Texture2D texture)
    {
        if (slot == null) return null;
        var mesh = slot.Attachment as MeshAttachment;
        if (mesh == null || texture == null)
            return null;
        else
        {
            // Bones, vertices, triangles and hull are shared with the old mesh, while region
            // bounds 0,1,1,0 and UpdateUVs remap its region UVs onto the whole new texture.
            MeshAttachment meshAttachment = new MeshAttachment(mesh.Name);
            meshAttachment.RendererObject = CreateRegion(texture);
            meshAttachment.Path = mesh.Path;
            meshAttachment.Bones = mesh.Bones;
            meshAttachment.Edges = mesh.Edges;
            meshAttachment.Triangles = mesh.triangles;
            meshAttachment.Vertices = mesh.Vertices;
            meshAttachment.WorldVerticesLength = mesh.WorldVerticesLength;
            meshAttachment.HullLength = mesh.HullLength;
            meshAttachment.RegionRotate = false;
            meshAttachment.RegionU = 0;
            meshAttachment.RegionV = 1;
            meshAttachment.RegionU2 = 1;
            meshAttachment.RegionV2 = 0;
            meshAttachment.RegionUVs = mesh.RegionUVs;
            meshAttachment.UpdateUVs();
            // 这里需要由原来的Mat拷贝过来
            Material mat = new Material(Shader.Find("Sprites/Default"));
            mat.mainTexture = texture;
            mat.renderQueue = this.render.material.renderQueue;
            (meshAttachment.RendererObject as AtlasRegion).page.rendererObject = mat;

            // 替换当前槽的附件
            slot.Attachment = meshAttachment;
            m_slotDict.Add(slot.Data.Name, mat);
            return mat;
        }
    }
    /// <summary>
    /// 创建Region,
    /// </summary>
    /// <param name="texture"></param>
    /// <returns></returns>
    private AtlasRegion CreateRegion(Texture2D texture)
    {
        //  这里面的数据有一些字段可能会影响显示
        //  1.AtlasRegion.rotate    //是否原始图片被旋转90度
        AtlasRegion region = new AtlasRegion();
        // The region and its page span the full texture, so a 256x128 texture gives a 256x128
        // region with no rotation and clamped wrapping; the page's rendererObject is filled in
        // later with the slot's material.
        region.width = texture.width;
        region.height = texture.height;
        region.originalWidth = texture.width;
        region.originalHeight = texture.height;
        region.rotate = false;
        region.page = new AtlasPage();
        region.page.name = texture.name;
        region.page.width = texture.width;
        region.page.height = texture.height;
        region.page.uWrap = TextureWrap.ClampToEdge;
        region.page.vWrap = TextureWrap.ClampToEdge;
        return region;
    }


    /// <summary>
    /// One render queue is applied to this object's own renderer material and to every per-slot
    /// material, so swapped parts keep drawing in step with the body.
    /// </summary>
    public void UpdateRenderQuene(int renderQueue)
    {
        GetComponent<MeshRenderer>().material.renderQueue = renderQueue;
        foreach (var dict in m_slotDict)
            dict.Value.renderQueue = renderQueue;
    }
}
