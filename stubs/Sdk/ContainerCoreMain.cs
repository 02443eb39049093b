// Stand-in for the publisher's module kit (ContainerCoreMain): the app's module settings asset and its reader.
using System.Collections.Generic;
using UnityEngine;

namespace ContainerCoreMain
{
    /// <summary>A named entry of the settings, such as a promoted game per channel.</summary>
    [System.Serializable]
    public class keyValuePair
    {
        public string key;
        public string value;
    }

    public class SettingAsset : ScriptableObject
    {
        public bool IsParentControlEnable;
        public List<keyValuePair> PromoteGames;
    }

    public class SettingReader { }

    /// <summary>Reads the settings asset of type TAsset from Resources (by its type name), or a default one.</summary>
    public static class IScriptableObjectReader<TReader, TAsset> where TAsset : ScriptableObject
    {
        static TAsset s_Asset;

        public static TAsset ScriptableObject
            => s_Asset ? s_Asset : s_Asset = Resources.Load<TAsset>(typeof(TAsset).Name) ?? UnityEngine.ScriptableObject.CreateInstance<TAsset>();
    }
}
