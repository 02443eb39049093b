// Stand-in for the Spine runtime (spine-csharp 3.8 API shape): skeleton data, skeleton, skins, slots and animations.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>An animation known by name and length (no timelines: nothing is posed).</summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name), "name cannot be null.");
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class SlotData
    {
        /// <summary>Public here (internal in the stock runtime): the game writes slot indices through it.</summary>
        public int index;

        public SlotData(int index, string name)
        {
            this.index = index;
            Name = name ?? throw new ArgumentNullException(nameof(name), "name cannot be null.");
        }

        public int Index => index;
        public string Name { get; }
        /// <summary>Attachment shown by the setup pose, null for none.</summary>
        public string AttachmentName { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// The shared, read-only description of a skeleton. Host scene builders make one with <see cref="Create"/>
    /// and fill skins with <see cref="Skin.SetAttachment"/> (slot index from <see cref="FindSlot"/>).
    /// </summary>
    public class SkeletonData
    {
        public string Name { get; set; }
        public List<SlotData> Slots { get; } = new List<SlotData>();
        /// <summary>All skins, the default skin first.</summary>
        public List<Skin> Skins { get; } = new List<Skin>();
        /// <summary>The skin named "default": attachments looked up when the current skin lacks them.</summary>
        public Skin DefaultSkin { get; set; }
        public List<Animation> Animations { get; } = new List<Animation>();

        /// <summary>Builds data with a "default" skin, the named skins, slots (indices in order) and animations.</summary>
        public static SkeletonData Create(string name, string[] skins, string[] slots, params (string name, float duration)[] animations)
        {
            var data = new SkeletonData { Name = name, DefaultSkin = new Skin("default") };
            data.Skins.Add(data.DefaultSkin);
            foreach (string s in skins ?? Array.Empty<string>())
                if (data.FindSkin(s) == null) data.Skins.Add(new Skin(s));
            foreach (string s in slots ?? Array.Empty<string>())
                data.Slots.Add(new SlotData(data.Slots.Count, s));
            foreach (var a in animations ?? Array.Empty<(string, float)>())
                data.Animations.Add(new Animation(a.name, a.duration));
            return data;
        }

        /// <summary>Null when missing.</summary>
        public Skin FindSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException(nameof(skinName), "skinName cannot be null.");
            foreach (Skin s in Skins) if (s.Name == skinName) return s;
            return null;
        }

        public SlotData FindSlot(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException(nameof(slotName), "slotName cannot be null.");
            foreach (SlotData s in Slots) if (s.Name == slotName) return s;
            return null;
        }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName), "animationName cannot be null.");
            foreach (Animation a in Animations) if (a.Name == animationName) return a;
            return null;
        }

        public override string ToString() => Name ?? base.ToString();
    }

    /// <summary>Named attachments per slot. Entries keep insertion order; an entry's key is its slot index and name.</summary>
    public class Skin
    {
        public readonly struct SkinEntry : IEquatable<SkinEntry>
        {
            public SkinEntry(int slotIndex, string name, Attachment attachment)
            {
                SlotIndex = slotIndex;
                Name = name;
                Attachment = attachment;
            }

            public int SlotIndex { get; }
            public string Name { get; }
            public Attachment Attachment { get; }

            public bool Equals(SkinEntry other) => SlotIndex == other.SlotIndex && string.Equals(Name, other.Name, StringComparison.Ordinal);
            public override bool Equals(object obj) => obj is SkinEntry e && Equals(e);
            public override int GetHashCode() => HashCode.Combine(SlotIndex, Name);
            public override string ToString() => SlotIndex + ":" + Name;
        }

        public Skin(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name), "name cannot be null.");
        }

        public string Name { get; }
        /// <summary>Entry → attachment, in insertion order.</summary>
        public OrderedDictionary<SkinEntry, Attachment> Attachments { get; } = new OrderedDictionary<SkinEntry, Attachment>();

        public void SetAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (name == null) throw new ArgumentNullException(nameof(name), "name cannot be null.");
            Attachments[new SkinEntry(slotIndex, name, attachment)] = attachment;
        }

        /// <summary>Null when the skin has no such attachment.</summary>
        public Attachment GetAttachment(int slotIndex, string name)
            => name != null && Attachments.TryGetValue(new SkinEntry(slotIndex, name, null), out Attachment a) ? a : null;

        /// <summary>Adds this skin's entries of the slot to the list.</summary>
        public void GetAttachments(int slotIndex, List<SkinEntry> attachments)
        {
            if (attachments == null) throw new ArgumentNullException(nameof(attachments), "attachments cannot be null.");
            foreach (var pair in Attachments)
                if (pair.Key.SlotIndex == slotIndex) attachments.Add(new SkinEntry(pair.Key.SlotIndex, pair.Key.Name, pair.Value));
        }

        /// <summary>Adds the other skin's attachments (the same objects), replacing same-named ones.</summary>
        public void AddSkin(Skin skin)
        {
            if (skin == null) throw new ArgumentNullException(nameof(skin), "skin cannot be null.");
            foreach (var pair in new List<KeyValuePair<SkinEntry, Attachment>>(skin.Attachments))
                SetAttachment(pair.Key.SlotIndex, pair.Key.Name, pair.Value);
        }

        /// <summary>Adds copies of the other skin's attachments (meshes as linked meshes).</summary>
        public void CopySkin(Skin skin)
        {
            if (skin == null) throw new ArgumentNullException(nameof(skin), "skin cannot be null.");
            foreach (var pair in new List<KeyValuePair<SkinEntry, Attachment>>(skin.Attachments))
            {
                Attachment a = pair.Value is MeshAttachment mesh ? mesh.NewLinkedMesh() : pair.Value?.Copy();
                SetAttachment(pair.Key.SlotIndex, pair.Key.Name, a);
            }
        }

        /// <summary>Attaches this skin's attachments where the skeleton shows the old skin's attachment of the same name.</summary>
        internal void AttachAll(Skeleton skeleton, Skin oldSkin)
        {
            foreach (var pair in oldSkin.Attachments)
            {
                int i = pair.Key.SlotIndex;
                if (i < 0 || i >= skeleton.Slots.Count) continue;
                Slot slot = skeleton.Slots[i];
                if (slot.Attachment != pair.Value) continue;
                Attachment a = GetAttachment(i, pair.Key.Name);
                if (a != null) slot.Attachment = a;
            }
        }

        public override string ToString() => Name;
    }

    public class Slot
    {
        public Slot(SlotData data, Skeleton skeleton)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data), "data cannot be null.");
            Skeleton = skeleton;
        }

        public SlotData Data { get; }
        public Skeleton Skeleton { get; }
        /// <summary>The shown attachment, null for none.</summary>
        public Attachment Attachment { get; set; }
        public override string ToString() => Data.Name;
    }

    /// <summary>A posed instance of skeleton data: slots showing attachments of the current skin or the default skin.</summary>
    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data), "data cannot be null.");
            foreach (SlotData sd in data.Slots) Slots.Add(new Slot(sd, this));
            SetSlotsToSetupPose();
        }

        public SkeletonData Data { get; }
        public List<Slot> Slots { get; } = new List<Slot>();
        public Skin Skin { get; private set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;

        /// <summary>Throws ArgumentException when the data has no skin of that name.</summary>
        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            SetSkin(skin);
        }

        /// <summary>Attachments from the old skin change to the new skin's; without an old skin the setup attachments are shown.</summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin == Skin) return;
            if (newSkin != null)
            {
                if (Skin != null) newSkin.AttachAll(this, Skin);
                else
                    foreach (Slot slot in Slots)
                    {
                        string name = slot.Data.AttachmentName;
                        if (name == null) continue;
                        Attachment a = newSkin.GetAttachment(slot.Data.Index, name);
                        if (a != null) slot.Attachment = a;
                    }
            }
            Skin = newSkin;
            UpdateCache();
        }

        public void SetToSetupPose() => SetSlotsToSetupPose();

        public void SetSlotsToSetupPose()
        {
            foreach (Slot slot in Slots) slot.SetAttachmentToSetupPose();
        }

        /// <summary>Shows the named attachment (null hides). Throws when the slot or the attachment is not found.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            if (slotName == null) throw new ArgumentNullException(nameof(slotName), "slotName cannot be null.");
            Slot slot = FindSlot(slotName) ?? throw new Exception("Slot not found: " + slotName);
            Attachment attachment = null;
            if (attachmentName != null)
            {
                attachment = GetAttachment(slot.Data.Index, attachmentName);
                if (attachment == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            }
            slot.Attachment = attachment;
        }

        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            SlotData sd = Data.FindSlot(slotName);
            return sd == null ? null : GetAttachment(sd.Index, attachmentName);
        }

        /// <summary>From the current skin, else from the default skin; null when neither has it.</summary>
        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (attachmentName == null) throw new ArgumentNullException(nameof(attachmentName), "attachmentName cannot be null.");
            Attachment a = Skin?.GetAttachment(slotIndex, attachmentName);
            return a ?? Data.DefaultSkin?.GetAttachment(slotIndex, attachmentName);
        }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException(nameof(slotName), "slotName cannot be null.");
            foreach (Slot s in Slots) if (s.Data.Name == slotName) return s;
            return null;
        }

        public int FindSlotIndex(string slotName)
        {
            Slot s = FindSlot(slotName);
            return s == null ? -1 : s.Data.Index;
        }

        /// <summary>Nothing to cache without bones and constraints.</summary>
        public void UpdateCache() { }

        public override string ToString() => Data.Name ?? base.ToString();
    }

    public static class SkeletonExtensions
    {
        /// <summary>Shows the slot's setup-pose attachment (none when the slot has no setup attachment).</summary>
        public static void SetAttachmentToSetupPose(this Slot slot)
        {
            string name = slot.Data.AttachmentName;
            slot.Attachment = name == null ? null : slot.Skeleton.GetAttachment(slot.Data.Index, name);
        }
    }
}
