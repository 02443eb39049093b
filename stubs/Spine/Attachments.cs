// Stand-in for the Spine runtime (spine-csharp 3.8 API shape): attachments (region, mesh) and texture atlas data.
using System;
using System.Collections.Generic;

namespace Spine
{
    public abstract class Attachment
    {
        string name;

        protected Attachment(string name)
        {
            Name = name;
        }

        /// <summary>Settable here (read-only in the stock runtime): the game renames copies.</summary>
        public string Name
        {
            get => name;
            set => name = value ?? throw new ArgumentNullException(nameof(value), "name cannot be null.");
        }

        public abstract Attachment Copy();
        public override string ToString() => Name;
    }

    /// <summary>A textured quad: size, placement, the region it shows and the resulting corner offsets and UVs.</summary>
    public class RegionAttachment : Attachment
    {
        /// <summary>Public here (internal in the stock runtime): Y's backing field.</summary>
        public float y;
        /// <summary>Public here (internal in the stock runtime): corner positions BL, UL, UR, BR (x, y pairs).</summary>
        public float[] offset = new float[8];

        public RegionAttachment(string name) : base(name) { }

        public object RendererObject { get; set; }
        public string Path { get; set; }
        public float X { get; set; }
        public float Y { get => y; set => y = value; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Width { get; set; }
        public float Height { get; set; }
        public float RegionOffsetX { get; set; }
        public float RegionOffsetY { get; set; }
        public float RegionWidth { get; set; }
        public float RegionHeight { get; set; }
        public float RegionOriginalWidth { get; set; }
        public float RegionOriginalHeight { get; set; }
        /// <summary>Texture coordinates of the corners BL, UL, UR, BR.</summary>
        public float[] UVs { get; private set; } = new float[8];

        /// <summary>Corner UVs for the region box (u, v)-(u2, v2); rotate: the region is stored turned by 90 degrees.</summary>
        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
            float[] c = rotate
                ? new[] { u2, v2, u, v2, u, v, u2, v }
                : new[] { u, v2, u, v, u2, v, u2, v2 };
            Array.Copy(c, UVs, 8);
        }

        /// <summary>Recomputes the corner offsets from size, scale, rotation, position and the region's trim.</summary>
        public void UpdateOffset()
        {
            float originalW = RegionOriginalWidth != 0f ? RegionOriginalWidth : RegionWidth;
            float originalH = RegionOriginalHeight != 0f ? RegionOriginalHeight : RegionHeight;
            float sx = originalW != 0f ? Width / originalW * ScaleX : ScaleX;
            float sy = originalH != 0f ? Height / originalH * ScaleY : ScaleY;
            float left = -Width * 0.5f * ScaleX + RegionOffsetX * sx;
            float bottom = -Height * 0.5f * ScaleY + RegionOffsetY * sy;
            float right = RegionWidth != 0f ? left + RegionWidth * sx : Width * 0.5f * ScaleX;
            float top = RegionHeight != 0f ? bottom + RegionHeight * sy : Height * 0.5f * ScaleY;
            double radians = Rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            float[] corners = { left, bottom, left, top, right, top, right, bottom };
            if (offset == null || offset.Length < 8) offset = new float[8];
            for (int i = 0; i < 8; i += 2)
            {
                offset[i] = X + corners[i] * cos - corners[i + 1] * sin;
                offset[i + 1] = y + corners[i] * sin + corners[i + 1] * cos;
            }
        }

        public override Attachment Copy()
        {
            var copy = (RegionAttachment)MemberwiseClone();
            copy.offset = (float[])offset?.Clone();
            copy.UVs = (float[])UVs.Clone();
            return copy;
        }
    }

    /// <summary>A textured mesh: vertices, triangles, region UVs and the UVs computed from the region box.</summary>
    public class MeshAttachment : Attachment
    {
        /// <summary>Public here (internal in the stock runtime): Triangles' backing field.</summary>
        public int[] triangles;

        public MeshAttachment(string name) : base(name) { }

        public object RendererObject { get; set; }
        public string Path { get; set; }
        public int[] Bones { get; set; }
        public float[] Vertices { get; set; }
        public int WorldVerticesLength { get; set; }
        public int[] Triangles { get => triangles; set => triangles = value; }
        public int[] Edges { get; set; }
        public int HullLength { get; set; }
        public float[] RegionUVs { get; set; }
        /// <summary>RegionUVs mapped into the region box by UpdateUVs.</summary>
        public float[] UVs { get; set; }
        public bool RegionRotate { get; set; }
        public float RegionU { get; set; }
        public float RegionV { get; set; }
        public float RegionU2 { get; set; }
        public float RegionV2 { get; set; }
        /// <summary>The mesh whose geometry a linked mesh shares, or null.</summary>
        public MeshAttachment ParentMesh { get; private set; }

        /// <summary>Maps RegionUVs (0..1 within the region) into the atlas box (RegionU, RegionV)-(RegionU2, RegionV2).</summary>
        public void UpdateUVs()
        {
            float[] r = RegionUVs;
            if (r == null) return;
            if (UVs == null || UVs.Length != r.Length) UVs = new float[r.Length];
            float w = RegionU2 - RegionU, h = RegionV2 - RegionV;
            for (int i = 0; i + 1 < r.Length; i += 2)
            {
                if (RegionRotate)
                {
                    UVs[i] = RegionU + r[i + 1] * w;
                    UVs[i + 1] = RegionV + h - r[i] * h;
                }
                else
                {
                    UVs[i] = RegionU + r[i] * w;
                    UVs[i + 1] = RegionV + r[i + 1] * h;
                }
            }
        }

        /// <summary>A mesh sharing this one's geometry (its parent's, if linked) with its own region and UVs.</summary>
        public MeshAttachment NewLinkedMesh()
        {
            MeshAttachment parent = ParentMesh ?? this;
            var mesh = new MeshAttachment(Name)
            {
                RendererObject = RendererObject, Path = Path,
                RegionRotate = RegionRotate, RegionU = RegionU, RegionV = RegionV, RegionU2 = RegionU2, RegionV2 = RegionV2,
                Bones = parent.Bones, Vertices = parent.Vertices, WorldVerticesLength = parent.WorldVerticesLength,
                triangles = parent.triangles, Edges = parent.Edges, HullLength = parent.HullLength, RegionUVs = parent.RegionUVs,
                ParentMesh = parent,
            };
            mesh.UpdateUVs();
            return mesh;
        }

        public override Attachment Copy()
        {
            if (ParentMesh != null) return NewLinkedMesh();
            var copy = (MeshAttachment)MemberwiseClone();
            copy.Bones = (int[])Bones?.Clone();
            copy.Vertices = (float[])Vertices?.Clone();
            copy.triangles = (int[])triangles?.Clone();
            copy.Edges = (int[])Edges?.Clone();
            copy.RegionUVs = (float[])RegionUVs?.Clone();
            copy.UVs = (float[])UVs?.Clone();
            return copy;
        }
    }

    public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }

    /// <summary>One texture of an atlas; rendererObject holds the engine material.</summary>
    public class AtlasPage
    {
        public string name;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
        public int width, height;
    }

    /// <summary>A named box on an atlas page, with its UVs and trim (offset, original size).</summary>
    public class AtlasRegion
    {
        public AtlasPage page;
        public string name;
        public int x, y, width, height;
        public float u, v, u2, v2;
        public float offsetX, offsetY;
        public int originalWidth, originalHeight;
        public int index;
        public bool rotate;
    }

    public class Atlas
    {
        public Atlas(List<AtlasPage> pages, List<AtlasRegion> regions)
        {
            Pages = pages ?? new List<AtlasPage>();
            Regions = regions ?? new List<AtlasRegion>();
        }

        public List<AtlasPage> Pages { get; }
        public List<AtlasRegion> Regions { get; }

        /// <summary>The first region of that name, or null.</summary>
        public AtlasRegion FindRegion(string name)
        {
            foreach (AtlasRegion r in Regions) if (r.name == name) return r;
            return null;
        }
    }
}
