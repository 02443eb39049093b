// Stand-in for the Unity engine (UnityEngine): the serialization rules behind Instantiate and freshly added
// components (serialized fields copied, references into the cloned tree remapped, null arrays made empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nested plain data classes are followed only seven levels deep here, while Unity's
        /// serializer stops at ten.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Instance fields Unity would serialize: public or [SerializeField], not [NonSerialized], static or readonly, of a serializable type.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            // Value types from the UnityEngine namespace count as serializable here without the
            // [Serializable] attribute, which other structs and classes still need, as in Unity.
            return t.IsValueType && t.Namespace == "UnityEngine" || t.IsSerializable && !(t.IsGenericType && t.GetGenericTypeDefinition().Namespace == "System.Collections.Generic");
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>What deserialization leaves in a field the data did not set: empty arrays and lists, "" and fresh plain data objects.</summary>
        static object Empty(Type t, int depth)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return NewInstance(t);
            if (t == typeof(string)) return "";
            if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && depth < MaxDepth) return Normalize(NewInstance(t), depth + 1);
            return null;
        }

        /// <summary>Fills serialized fields left null as Unity's deserializer would.</summary>
        internal static object Normalize(object obj, int depth = 0)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null) f.SetValue(obj, Empty(f.FieldType, depth));
                else if (f.FieldType.IsClass && f.FieldType.IsSerializable && !f.FieldType.IsArray && !IsList(f.FieldType) && f.FieldType != typeof(string) && depth < MaxDepth)
                    Normalize(v, depth + 1);
            }
            return obj;
        }

        /// <summary>Copies a serialized value: Objects are remapped, data is copied by value.</summary>
        internal static object Copy(object value, Type type, Func<Object, Object> remap, int depth)
        {
            if (value == null) return typeof(Object).IsAssignableFrom(type) ? null : Empty(type, depth);
            if (value is Object o) return remap(o);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Type et = t.GetElementType();
                Array copy = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), et, remap, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                var copy = (IList)NewInstance(t);
                foreach (object item in (IList)value) copy.Add(Copy(item, et, remap, depth));
                return copy;
            }
            if (depth >= MaxDepth) return value;
            object target = t.IsValueType ? value : NewInstance(t);
            foreach (FieldInfo f in Fields(t)) f.SetValue(target, Copy(f.GetValue(value), f.FieldType, remap, depth + 1));
            return target;
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> remap)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, remap, 0));
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Host.Suspended(() =>
            {
                GameObject root = CloneTree(srcGo, null, map);
                Func<Object, Object> remap = o => map.TryGetValue(o, out Object n) ? n : o;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) Serialization.CopyFields(c, pair.Value, remap);
                root.name = srcGo.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null) t.SetParent(parent, worldSpace);
                if (parent == null || worldSpace && !position.HasValue)
                {
                    t.position = srcGo.transform.position;
                    t.rotation = srcGo.transform.rotation;
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                return root;
            });
            Host.Wake(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            if (src.transform is RectTransform srt)
            {
                var rt = new RectTransform();
                dst.ReplaceTransform(rt);
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta; rt.anchoredPosition = srt.anchoredPosition; rt.m_Z = srt.m_Z;
            }
            Transform t = dst.transform;
            if (!(t is RectTransform)) t.m_LocalPosition = src.transform.m_LocalPosition;
            t.m_LocalRotation = src.transform.m_LocalRotation;
            t.m_LocalScale = src.transform.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            map[src] = dst;
            map[src.transform] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children) CloneTree(child.gameObject, t, map);
            return dst;
        }
    }
}
