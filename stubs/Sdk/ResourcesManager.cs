// Stand-in for the publisher's asset-bundle loader (AssetBundleBrowser.AssetBundlePacker): everything comes from Resources.
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundleBrowser.AssetBundlePacker
{
    public static class ResourcesManager
    {
        /// <summary>Loads the asset at a bundle path from Resources; the flag (bundle loading mode) has no meaning here.</summary>
        public static T Load<T>(string path, bool fromBundle) where T : Object => LoadByRelativePath(typeof(T), path) as T;

        /// <summary>Loads by the path without its file extension (how Resources names assets), else as given; null when missing.</summary>
        public static Object LoadByRelativePath(Type type, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string bare = Path.ChangeExtension(path, null);
            Object asset = Resources.Load(bare, type);
            return asset != null || bare == path ? asset : Resources.Load(path, type);
        }
    }
}
