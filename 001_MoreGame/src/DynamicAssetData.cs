using UnityEngine;

/// <summary>
/// A texture that can be loaded at run time: its name, its path for DynamicAssetManager, and how it
/// was trimmed when packed (the trimmed rect inside the original size).
/// </summary>
[System.Serializable]
public class DynamicAssetData
{
    [System.Serializable]
    public class TrimInfo
    {
        public Rect trimRect;
        public int originWidth;
        public int originHeight;
    }

    public string name;
    public string path;
    public TrimInfo trimInfo;

    public bool IsTrimValid
    {
        get { return trimInfo != null && trimInfo.originWidth > 0 && trimInfo.originHeight > 0; }
    }
}
