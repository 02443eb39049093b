/*
 * Swaps slot images on a SkeletonAnimation by cloning the slot's existing attachment onto a new
 * atlas region built around a texture. The clone is written both into a per-object copy of the
 * current skin and onto the slot. The texture comes straight from the caller or, in
 * ChangeTexture2, from DynamicAssetManager with optional trim data. Materials are derived from the
 * first material of the first atlas asset and kept per slot name, so their stencil comparison can
 * be updated together. Each swap records which skin entry it replaced, so ChangeSkin can carry
 * swapped parts into another skin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine;
using Spine.Unity;
using Spine.Unity.AttachmentTools;
using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;

public class SpineAttachmentChange2 : MonoBehaviour
{
    private SkeletonAnimation skeleton;
    private MeshRenderer render;

    /// <summary>
    /// Copy of the skeleton's skin made by UnshareSkin; it is made again whenever the skeleton's
    /// current skin is not this object, for example after ChangeSkin sets another skin.
    /// </summary>
    private Skin customSkin;

    /// <summary>
    /// Template material taken on first use; its shader, properties and keywords seed the materials
    /// created for swapped parts.
    /// </summary>
    private Material sourceMaterial;

    private Texture2D TextureNone;

    // 用于显式管理Spine的图集
    private Dictionary<string, Material> m_slotDict = new Dictionary<string, Material>();
    /// <summary>
    /// Maps a replaced skin entry to the slot name whose current attachment holds the replacement;
    /// written by the texture swaps and read by ChangeSkin.
    /// </summary>
    private Dictionary<Skin.SkinEntry, string> m_AttachmentDict = new Dictionary<Skin.SkinEntry, string>();

    private void Start()
    {
        Preload();
    }

    private void Preload()
    {
        TextureNone = Resources.Load("UI/Cloth/none") as Texture2D;
    }

    public void ChangeTexture(SkeletonAnimation sk, List<string> slotNameList, List<Sprite> spriteList)
    {
        if (skeleton == null) skeleton = sk;
        // Lists are paired by index as in the single-slot overload; a null sprite passes a null
        // texture, which that overload returns on at once.
        for (int i = 0; i < slotNameList.Count; i++)
            if (spriteList[i] != null)
                ChangeTexture(sk, slotNameList[i], spriteList[i].texture);
            else
                ChangeTexture(sk, slotNameList[i], null);
    }

    public void ChangeSkin(SkeletonAnimation sk,string skinName,bool keepChanged = true,bool cloneMeshesAsLinked = true)
    {
        if (skeleton == null) skeleton = sk;
        var newSkeleton = skeleton.Skeleton;
        var oldSkin = newSkeleton.Skin;
        var newSkin = newSkeleton.Data.FindSkin(skinName);
        // With keepChanged, the target skin is copied into a new Skin, and each old-skin entry
        // replaced by a texture swap is overwritten with a copy of that slot's current attachment,
        // so customised parts survive the change; otherwise the skin from SkeletonData is set as
        // it is.
        if (keepChanged)
        {
            newSkin = new Skin(skinName);
            newSkin.AddSkin(newSkeleton.Data.FindSkin(skinName));
            var oldAttachments = oldSkin.Attachments;
            var newAttachments = newSkin.Attachments;
            foreach (var attItem in oldAttachments)
            {
                if (m_AttachmentDict.ContainsKey(attItem.Key))
                {
                    //修改后的attachment
                    var changed = newSkeleton.FindSlot(m_AttachmentDict[attItem.Key]).Attachment;
                    // Meshes can be cloned as linked meshes that share the parent's geometry;
                    // every other attachment gets a full Copy.
                    if (cloneMeshesAsLinked && changed is MeshAttachment)
                    {
                        newAttachments[attItem.Key] = (changed as MeshAttachment).NewLinkedMesh();
                    }
                    else
                    {
                        newAttachments[attItem.Key] = changed.Copy();
                    }
                    
                }
            }
        }
        // SetSlotsToSetupPose makes the slots show the new skin's attachments at once.
        newSkeleton.SetSkin(newSkin);
        newSkeleton.SetSlotsToSetupPose();
        
    }

    public void ChangeTexture(SkeletonAnimation sk, string slotName, Texture texture,
        CompareFunction maskFunction = CompareFunction.Always, int SlotIndex = 0, bool isUsePMA = false)
    {
        if (texture == null)
        {
            return;
        }

        if (skeleton == null) skeleton = sk;

        // The template is cached on the first call only, so later calls keep the first skeleton's
        // material even when another sk is passed.
        if (sourceMaterial == null)
        {
            if (sk != null) sourceMaterial = sk.SkeletonDataAsset.atlasAssets[0].Materials.First();
        }

        var currentSkin = skeleton.Skeleton.Skin;
        // Unsharing lets the edits below change only this skeleton's own skin copy, not a skin
        // shared through SkeletonData.
        if (customSkin == null || customSkin != currentSkin)
        {
            customSkin = sk.skeleton.UnshareSkin(true, false, sk.AnimationState);
        }

        var slot = sk.skeleton.FindSlot(slotName);
        if (slot == null) return;

        var attachmentNames = new List<Skin.SkinEntry>();
        // GetAttachments lists the skin entries of this slot and SlotIndex picks one, 0 taking the
        // first listed; an index past the end or a null attachment logs a warning and changes
        // nothing.
        customSkin.GetAttachments(slot.Data.Index, attachmentNames);
        if (attachmentNames.Count == 0 || SlotIndex >= attachmentNames.Count ||
            attachmentNames[SlotIndex].Attachment == null)
        {
            Debug.LogWarning("Not attachment found for slot: " + slotName);
            return;
        }

        var att = attachmentNames[SlotIndex];
        var attachment = customSkin.GetAttachment(slot.Data.Index, att.Name);
        // The stencil comparison is set on the template before it is copied, so the new material
        // starts with it.
        sourceMaterial.SetFloat(SkeletonRenderer.STENCIL_COMP_PARAM_ID, (int) maskFunction);
        var region = CreateRegion(texture, sourceMaterial, maskFunction, isUsePMA);

        // Source regions 16 pixels wide or narrower are resized to the new texture, while wider
        // ones keep their current size; for example a width of 12 gives false.
        var useNodeSize = attachment.GetRegion().width > 16;

        // New names join the entry name and the texture name, so 'hat' with texture 'red' gives
        // 'hat_red' and each texture gets its own skin entry.
        var attachmentName = att.Name + "_" + texture.name;
        var newAttachment = attachment.GetRemappedClone(region, true, useNodeSize);
        newAttachment.Name = attachmentName;
        if (string.IsNullOrEmpty(att.Name))
        {
            Debug.LogError("Attachment name is empty when change texture of slot: " + slotName);
        }

        // The clone is added under the new name next to the original entry, and the slot's
        // material entry is replaced rather than added to.
        customSkin.SetAttachment(slot.Data.index, attachmentName, newAttachment);
        m_slotDict[slot.Data.Name] = newAttachment.GetMaterial();

        //改为遍历所有材质,以防插槽索引改变.
        foreach (var materialMat in m_slotDict.Values)
        {
            // Every stored material takes the latest maskFunction, so all swapped slots share one
            // stencil comparison.
            materialMat.SetFloat(SkeletonRenderer.STENCIL_COMP_PARAM_ID, (int) maskFunction);
        }
        

        // Assigning the slot shows the clone at once; the entry-to-slot record lets ChangeSkin
        // find it later.
        slot.Attachment = newAttachment;
        m_AttachmentDict[att] = slot.Data.Name;
    }

    public void ChangeTexture2(SkeletonAnimation sk, string slotName, DynamicAssetData data,
        CompareFunction maskFunction = CompareFunction.Always, int SlotIndex = 0)
    {
        // Same flow as ChangeTexture, but the region is built from DynamicAssetData and the clone
        // comes from the local GetRemappedClone, so a trimmed image can be sized from its
        // untrimmed dimensions.
        if (skeleton == null) skeleton = sk;

        if (sourceMaterial == null)
        {
            if (sk != null) sourceMaterial = sk.SkeletonDataAsset.atlasAssets[0].Materials.First();
        }

        var currentSkin = skeleton.Skeleton.Skin;
        if (customSkin == null || customSkin != currentSkin)
        {
            customSkin = sk.skeleton.UnshareSkin(true, false, sk.AnimationState);
        }

        var slot = sk.skeleton.FindSlot(slotName);
        if (slot == null) return;

        var attachmentNames = new List<Skin.SkinEntry>();
        customSkin.GetAttachments(slot.Data.Index, attachmentNames);
        if (attachmentNames.Count == 0 || SlotIndex >= attachmentNames.Count ||
            attachmentNames[SlotIndex].Attachment == null)
        {
            Debug.LogWarning("Not attachment found for slot: " + slotName);
            return;
        }

        var att = attachmentNames[SlotIndex];
        var attachment = customSkin.GetAttachment(slot.Data.Index, att.Name);
        
        sourceMaterial.SetFloat(SkeletonRenderer.STENCIL_COMP_PARAM_ID, (int) maskFunction);
        var region = CreateRegion(data, sourceMaterial, maskFunction);

        var useNodeSize = attachment.GetRegion().width > 16;


        var attachmentName = att.Name + "_" + data.name;

        // Scale 0.01 turns pixels into skeleton units; when IsTrimValid is true the region is
        // sized from its original, untrimmed size.
        var newAttachment = GetRemappedClone(attachment, region, true, useNodeSize, 0.01f,data.IsTrimValid);

        newAttachment.Name = attachmentName;
        if (string.IsNullOrEmpty(att.Name))
        {
            Debug.LogError("Attachment name is empty when change texture of slot: " + slotName);
        }

        customSkin.SetAttachment(slot.Data.index, attachmentName, newAttachment);
        m_slotDict[slot.Data.Name] = newAttachment.GetMaterial();

        //改为遍历所有材质,以防插槽索引改变.
        foreach (var materialMat in m_slotDict.Values)
        {
            materialMat.SetFloat(SkeletonRenderer.STENCIL_COMP_PARAM_ID, (int) maskFunction);
        }

        slot.Attachment = newAttachment;
        m_AttachmentDict[att] = slot.Data.Name;
    }

    /// <summary>
    /// Region size is chosen in this order: trimmed original size, then the new region's size
    /// unless useOriginalRegionSize keeps the copied size, so a 300x200 original at scale 0.01
    /// gives 3 by 2. Meshes take the new region as a linked mesh or a full copy, and any other type
    /// is copied unchanged.
    /// </summary>
    public static Attachment GetRemappedClone(Attachment o, AtlasRegion atlasRegion, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false,
        float scale = 0.01f,bool useTrimedTextureOriginalSize = false)
    {
        var source = o as RegionAttachment;
        if (source != null)
        {
            var regionCopy = source.Copy() as RegionAttachment;
            // The offset is not updated here because width and height may still change;
            // UpdateOffset runs once after the final size is set.
            regionCopy.SetRegion(atlasRegion, false);
            if (useTrimedTextureOriginalSize)
            {
                regionCopy.Width = atlasRegion.originalWidth * scale;
                regionCopy.Height = atlasRegion.originalHeight * scale;
            }
            else if (!useOriginalRegionSize)
            {
                regionCopy.Width = atlasRegion.width * scale;
                regionCopy.Height = atlasRegion.height * scale;
            }

            regionCopy.UpdateOffset();
            return regionCopy;
        }

        var meshAttachment = o as MeshAttachment;
        if (meshAttachment != null)
        {
            var meshCopy = cloneMeshAsLinked ? meshAttachment.NewLinkedMesh() : meshAttachment.Copy() as MeshAttachment;
            meshCopy.SetRegion(atlasRegion);
            return meshCopy;
        }

        return o.Copy();
    }

    private AtlasRegion CreateRegion(DynamicAssetData data, Material sourceMaterial,
        CompareFunction maskFunction)
    {
        // The texture is fetched by path from the dynamic-asset singleton; the trim rectangle's
        // lower corner becomes the region offset, and the original size stays 0 when there is no
        // valid trim.
        var atlasData = MonoSingleton<DynamicAssetManager>.Instance;
        var texture = atlasData.GetTexture(data.path, false);
        var offset = data.IsTrimValid ? data.trimInfo.trimRect.min : Vector2.zero;
        AtlasRegion region = new AtlasRegion
        {
            width = texture.width,
            height = texture.height,
            index = -1
        };
        //这些参数可以用来还原untrim原图
        region.originalWidth = data.IsTrimValid ? data.trimInfo.originWidth : 0;
        region.originalHeight = data.IsTrimValid ? data.trimInfo.originHeight : 0;
        region.rotate = false;
        region.x = 0;
        region.y = 0;
        region.offsetX = offset.x;
        region.offsetY = offset.y;
        // UV 0,1,1,0 covers the whole texture.
        region.u = 0;
        region.v = 1;
        region.u2 = 1;
        region.v2 = 0;

        Material material;
        // Reuses the template's shader, properties and keywords so the part renders like the rest
        // of the skeleton; with no template the Spine unlit sprite shader is used.
        if (sourceMaterial != null)
        {
            material = new Material(sourceMaterial.shader);
            material.CopyPropertiesFromMaterial(sourceMaterial);
            material.shaderKeywords = sourceMaterial.shaderKeywords;
        }
        else
        {
            material = new Material(Shader.Find("Spine/Sprite/Unlit"));
        }

        //加载解密的图片
        material.SetFloat(SkeletonRenderer.STENCIL_COMP_PARAM_ID, (int) maskFunction);
        // The name drops '.png.bytes' and appends the shader name, so 'coat.png.bytes' with shader
        // 'Spine/Skeleton' becomes 'coatSpine/Skeleton'.
        material.name = texture.name.Replace(".png.bytes", "") + sourceMaterial.shader.name;
        material.SetTexture("_MainTex", texture);
        // ToSpineAtlasPage wraps the material in an atlas page, so the attachment's region
        // resolves to this material when drawn.
        AtlasPage page = material.ToSpineAtlasPage();
        region.page = page;
        return region;
    }

    //使用自定义的texture生成AtlasRegion
    private AtlasRegion CreateRegion(Texture texture, Material sourceMaterial,
        CompareFunction maskFunction = CompareFunction.Always, bool isUsePma = false)
    {
        //这里面的参数可以追溯原始rect
        AtlasRegion region = new AtlasRegion
        {
            width = texture.width,
            height = texture.height,
            index = -1,
            originalWidth = texture.width,
            originalHeight = texture.height,
            rotate = false,
            u = 0,
            v = 1,
            u2 = 1,
            v2 = 0,
            x = 0,
            y = 0
        };

        // Unlike the data overload, the shader is always Spine/Sprite/Unlit, and only properties
        // and keywords are copied from the template.
        Material material;
        if (sourceMaterial != null)
        {
            //这里一定要用unlit生成,否则matCap等后续材质无法正常显示
            material = new Material(Shader.Find("Spine/Sprite/Unlit"));
            material.CopyPropertiesFromMaterial(sourceMaterial);
            material.shaderKeywords = sourceMaterial.shaderKeywords;
            //处理pma替换        
            if (sourceMaterial.shader.name == "Spine/Sprite/Unlit" & isUsePma)
            {
                //Texture Packer中可以选择是否使用预乘alpha
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");

                // Blend One with OneMinusSrcAlpha is premultiplied-alpha blending; it is switched
                // on only when isUsePma is set and the template is itself the unlit sprite shader
                // or there is no template.
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            }
        }
        else
        {
            material = new Material(Shader.Find("Spine/Sprite/Unlit"));
            if (isUsePma)
            {
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            }
        }

        material.SetFloat(SkeletonRenderer.STENCIL_COMP_PARAM_ID, (int) maskFunction);
        material.name = texture.name + sourceMaterial.shader.name;
        material.mainTexture = texture;
        AtlasPage page = material.ToSpineAtlasPage();
        region.page = page;
        return region;
    }
}
