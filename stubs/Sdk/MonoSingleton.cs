// Stand-in for the publisher's SDK base class MonoSingleton<T>: one component of type T, found in the scene or made on demand.
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T s_Instance;
    bool m_Initialised;

    /// <summary>The live T: the one already in the scene, or a new GameObject named after T kept across scene loads.</summary>
    public static T Instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType<T>();
                if (!s_Instance)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<T>();
                }
            }
            if (!s_Instance.m_Initialised)
            {
                s_Instance.m_Initialised = true;
                s_Instance.Init();
            }
            return s_Instance;
        }
    }

    /// <summary>Called once, when the instance is first found or created.</summary>
    protected virtual void Init() { }
}
