// Stand-in for the Spine runtime's Unity integration (spine-unity 3.8 API shape): data assets, skeleton components,
// SkeletonGraphic and the AttachmentTools extensions. Nothing is drawn; animation state really advances per frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>Marks a string field as a skin name (inspector only).</summary>
    public class SpineSkin : PropertyAttribute
    {
        public SpineSkin(string startsWith = "", string dataField = "") { }
    }

    /// <summary>An atlas asset: its materials and the atlas data.</summary>
    public abstract class AtlasAssetBase : ScriptableObject
    {
        public abstract IEnumerable<Material> Materials { get; }
        public abstract Atlas GetAtlas();
    }

    /// <summary>Atlas asset with the materials and atlas data a host scene builder gives.</summary>
    public class SpineAtlasAsset : AtlasAssetBase
    {
        public Material[] materials;
        /// <summary>The atlas data (host-given), or null.</summary>
        public Atlas atlas;

        public override IEnumerable<Material> Materials => materials;
        public override Atlas GetAtlas() => atlas;
    }

    /// <summary>Holds the SkeletonData a host scene builder gives (field <see cref="skeletonData"/>) and its atlas assets.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];
        /// <summary>The skeleton data (host-given).</summary>
        public SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null && !quiet) Debug.LogError("Skeleton data missing in SkeletonDataAsset: " + name);
            return skeletonData;
        }

        public Atlas[] GetAtlasArray()
            => (atlasAssets ?? new AtlasAssetBase[0]).Where(a => a != null).Select(a => a.GetAtlas()).Where(a => a != null).ToArray();
    }

    /// <summary>Names an animation of a SkeletonDataAsset; converts to Spine.Animation.</summary>
    public class AnimationReferenceAsset : ScriptableObject
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string animationName;

        /// <summary>The named animation of the data asset, or null when either is missing.</summary>
        public Spine.Animation Animation
        {
            get
            {
                if (skeletonDataAsset == null || string.IsNullOrEmpty(animationName)) return null;
                return skeletonDataAsset.GetSkeletonData(true)?.FindAnimation(animationName);
            }
        }

        public static implicit operator Spine.Animation(AnimationReferenceAsset asset) => asset?.Animation;
    }

    /// <summary>Owns a Skeleton built from the data asset (in Awake or on first use), showing initialSkinName if set.</summary>
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public static readonly int STENCIL_COMP_PARAM_ID = Shader.PropertyToID("_StencilComp");

        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] public bool valid;

        Dictionary<Material, Material> customMaterialOverride = new Dictionary<Material, Material>();

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Dictionary<Material, Material> CustomMaterialOverride => customMaterialOverride;

        /// <summary>The skeleton, initializing first if needed.</summary>
        public Skeleton Skeleton
        {
            get
            {
                Build(false, true);
                return skeleton;
            }
        }

        void Awake() => Build(false, true);

        /// <summary>Builds the skeleton from the data asset (unless already valid and not overwriting).</summary>
        public virtual void Initialize(bool overwrite) => Build(overwrite, false);

        internal void Build(bool overwrite, bool quiet)
        {
            if (valid && !overwrite) return;
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : null;
            if (data == null && skeleton == null)
            {
                if (!quiet) Debug.LogError("Missing SkeletonData asset on " + name);
                return;
            }
            if (data != null) skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skeleton.SetSkin(initialSkinName);
            valid = true;
            OnBuilt();
        }

        internal virtual void OnBuilt() { }
    }

    /// <summary>A SkeletonRenderer with an AnimationState that advances every frame by Time.deltaTime * timeScale.</summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;

        Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                Build(false, true);
                return state;
            }
        }

        /// <summary>Track 0's current animation; setting plays it on track 0 (looping per <see cref="loop"/>), null/"" clears.</summary>
        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                return state.GetCurrent(0)?.Animation.Name;
            }
            set
            {
                if (!valid) { _animationName = value; return; }
                TrackEntry current = state.GetCurrent(0);
                if (_animationName == value && current != null && current.Animation.Name == value && current.Loop == loop) return;
                _animationName = value;
                if (string.IsNullOrEmpty(value)) { state.ClearTrack(0); return; }
                Spine.Animation animation = skeleton.Data.FindAnimation(value);
                if (animation != null) state.SetAnimation(0, animation, loop);
            }
        }

        internal override void OnBuilt()
        {
            state = new Spine.AnimationState(skeleton.Data);
            if (string.IsNullOrEmpty(_animationName)) return;
            Spine.Animation animation = skeleton.Data.FindAnimation(_animationName);
            if (animation != null) state.SetAnimation(0, animation, loop);
        }

        void Update() => Advance(Time.deltaTime);

        internal void Advance(float deltaTime)
        {
            if (!valid || state == null) return;
            state.Update(deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }

    public static class SkeletonAnimationExtensions
    {
        /// <summary>
        /// SkeletonAnimation.Update(float): advances the animation state by deltaTime * timeScale. An extension so that
        /// the component's only method named Update is the per-frame message.
        /// </summary>
        public static void Update(this SkeletonAnimation skeletonAnimation, float deltaTime) => skeletonAnimation.Advance(deltaTime);
    }

    /// <summary>A SkeletonRenderer driven by an Animator (the skeleton is built; nothing is posed).</summary>
    public class SkeletonMecanim : SkeletonRenderer { }

    /// <summary>UI skeleton: builds its Skeleton and AnimationState on first use or first frame, plays startingAnimation, advances per frame.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        Skeleton skeleton;
        Spine.AnimationState state;
        bool valid;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public Skeleton Skeleton
        {
            get
            {
                Build(false, true);
                return skeleton;
            }
        }

        public Spine.AnimationState AnimationState
        {
            get
            {
                Build(false, true);
                return state;
            }
        }

        public void Initialize(bool overwrite) => Build(overwrite, false);

        void Build(bool overwrite, bool quiet)
        {
            if (valid && !overwrite) return;
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : null;
            if (data == null)
            {
                if (!quiet) Debug.LogError("Missing SkeletonData asset on " + name);
                return;
            }
            skeleton = new Skeleton(data);
            state = new Spine.AnimationState(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skeleton.SetSkin(initialSkinName);
            valid = true;
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                Spine.Animation animation = data.FindAnimation(startingAnimation);
                if (animation != null) state.SetAnimation(0, animation, startingLoop);
            }
        }

        void Update()
        {
            Build(false, true);
            if (!valid) return;
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }
}

namespace Spine.Unity.AttachmentTools
{
    public static class AttachmentRegionExtensions
    {
        /// <summary>The atlas region a region or mesh attachment shows, or null.</summary>
        public static AtlasRegion GetRegion(this Attachment attachment) => attachment switch
        {
            RegionAttachment r => r.RendererObject as AtlasRegion,
            MeshAttachment m => m.RendererObject as AtlasRegion,
            _ => null,
        };

        /// <summary>The material of the attachment's atlas page, or null.</summary>
        public static Material GetMaterial(this Attachment attachment) => attachment.GetRegion()?.page?.rendererObject as Material;

        /// <summary>Shows the region: renderer object, UVs and the region's size and trim; optionally recomputes the offsets.</summary>
        public static void SetRegion(this RegionAttachment attachment, AtlasRegion region, bool updateOffset = true)
        {
            if (region == null) throw new ArgumentNullException(nameof(region));
            attachment.RendererObject = region;
            attachment.SetUVs(region.u, region.v, region.u2, region.v2, region.rotate);
            attachment.RegionOffsetX = region.offsetX;
            attachment.RegionOffsetY = region.offsetY;
            attachment.RegionWidth = region.width;
            attachment.RegionHeight = region.height;
            attachment.RegionOriginalWidth = region.originalWidth;
            attachment.RegionOriginalHeight = region.originalHeight;
            if (updateOffset) attachment.UpdateOffset();
        }

        /// <summary>Shows the region: renderer object, region box and recomputed UVs.</summary>
        public static void SetRegion(this MeshAttachment attachment, AtlasRegion region)
        {
            if (region == null) throw new ArgumentNullException(nameof(region));
            attachment.RendererObject = region;
            attachment.RegionU = region.u;
            attachment.RegionV = region.v;
            attachment.RegionU2 = region.u2;
            attachment.RegionV2 = region.v2;
            attachment.RegionRotate = region.rotate;
            attachment.UpdateUVs();
        }
    }

    public static class AttachmentCloneExtensions
    {
        /// <summary>
        /// A copy showing another region: regions keep their size when useOriginalRegionSize, else take the region's
        /// pixel size * scale; meshes are linked (cloneMeshAsLinked) or copied.
        /// </summary>
        public static Attachment GetRemappedClone(this Attachment o, AtlasRegion atlasRegion, bool cloneMeshAsLinked = true,
            bool useOriginalRegionSize = false, float scale = 0.01f)
        {
            if (o is RegionAttachment region)
            {
                var copy = (RegionAttachment)region.Copy();
                copy.SetRegion(atlasRegion, false);
                if (!useOriginalRegionSize)
                {
                    copy.Width = atlasRegion.width * scale;
                    copy.Height = atlasRegion.height * scale;
                }
                copy.UpdateOffset();
                return copy;
            }
            if (o is MeshAttachment mesh)
            {
                MeshAttachment copy = cloneMeshAsLinked ? mesh.NewLinkedMesh() : (MeshAttachment)mesh.Copy();
                copy.SetRegion(atlasRegion);
                return copy;
            }
            return o.Copy();
        }
    }

    public static class AtlasUtilities
    {
        /// <summary>An atlas page rendered with this material (size from its main texture).</summary>
        public static AtlasPage ToSpineAtlasPage(this Material m)
        {
            Texture t = m.mainTexture;
            return new AtlasPage
            {
                rendererObject = m,
                name = m.name,
                width = t != null ? t.width : 0,
                height = t != null ? t.height : 0,
            };
        }
    }

    public static class SkinUtilities
    {
        /// <summary>
        /// Gives the skeleton its own skin: the current skin's attachments (after the default skin's when
        /// includeDefaultSkin), copied when unshareAttachments; sets it and re-applies the state. Returns the new skin.
        /// </summary>
        public static Skin UnshareSkin(this Skeleton skeleton, bool includeDefaultSkin, bool unshareAttachments, Spine.AnimationState state = null)
        {
            var newSkin = new Skin("cloned skin");
            Skin defaultSkin = skeleton.Data.DefaultSkin;
            if (includeDefaultSkin && defaultSkin != null && defaultSkin != skeleton.Skin)
            {
                if (unshareAttachments) newSkin.CopySkin(defaultSkin); else newSkin.AddSkin(defaultSkin);
            }
            if (skeleton.Skin != null)
            {
                if (unshareAttachments) newSkin.CopySkin(skeleton.Skin); else newSkin.AddSkin(skeleton.Skin);
            }
            skeleton.SetSkin(newSkin);
            state?.Apply(skeleton);
            return newSkin;
        }
    }
}
