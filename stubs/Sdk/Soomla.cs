// Stand-in for the Soomla core helpers the Traceback plug-in builds on (Android only; nothing calls it here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A small JSON value: an object of named fields or a list of values.</summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type;
    readonly List<object> m_List = new List<object>();
    readonly string m_Raw;

    public JSONObject() : this(Type.NULL) { }
    public JSONObject(Type t) => type = t;
    public JSONObject(string json) { type = Type.OBJECT; m_Raw = json; }

    public void Add(string value)
    {
        type = Type.ARRAY;
        m_List.Add(value);
    }

    public override string ToString()
    {
        if (m_Raw != null) return m_Raw;
        if (type == Type.ARRAY) return "[" + string.Join(",", m_List.Select(v => "\"" + v.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")) + "]";
        return type == Type.OBJECT ? "{}" : "null";
    }
}

namespace Soomla.Traceback.Singletons
{
    /// <summary>A singleton component created from code on its own GameObject.</summary>
    public abstract class CodeGeneratedSingleton : MonoBehaviour
    {
        protected virtual bool DontDestroySingleton => false;
        protected virtual void InitAfterRegisteringAsSingleInstance() { }

        internal void Register()
        {
            if (DontDestroySingleton) DontDestroyOnLoad(gameObject);
            InitAfterRegisteringAsSingleInstance();
        }
    }

    public static class UnitySingleton
    {
        static readonly Dictionary<System.Type, CodeGeneratedSingleton> s_Instances = new Dictionary<System.Type, CodeGeneratedSingleton>();

        public static T GetSynchronousCodeGeneratedInstance<T>() where T : CodeGeneratedSingleton
        {
            if (s_Instances.TryGetValue(typeof(T), out var existing) && existing) return (T)existing;
            var instance = new GameObject(typeof(T).Name).AddComponent<T>();
            s_Instances[typeof(T)] = instance;
            instance.Register();
            return instance;
        }
    }
}

namespace UnityEngine.Soomla.Traceback
{
    /// <summary>A dictionary that Unity can serialize, kept as a list of pairs by the subclass.</summary>
    public abstract class UnityDictionary<TValue>
    {
        protected abstract List<UnityKeyValuePair<string, TValue>> KeyValuePairs { get; set; }
        protected abstract void SetKeyValuePair(string k, TValue v);
    }

    public class UnityKeyValuePair<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;
        public UnityKeyValuePair(TKey key, TValue value) { Key = key; Value = value; }
    }

    [System.Serializable]
    public class ObjectKvp
    {
        public string Key;
        public string Value;
        public ObjectKvp(string key, string value) { Key = key; Value = value; }
    }
}
