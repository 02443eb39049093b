// Stand-in for the publisher's cross-promotion SDK: promoted games read from a small JSON file (PLAYER_PROMOTE), nothing fetched.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using TORVILOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One promoted game as the SDK hands it to the UI.</summary>
public class DisplayModel
{
    public Texture2D icon;
    public Texture banner;
    public string link;
    public string launchUrl;
    public bool isNew;
    public string iconUrl;
    public string markType;
    public float roundAngle;

    internal DisplayModel Copy() => (DisplayModel)MemberwiseClone();
}

/// <summary>
/// The promoted games. PLAYER_PROMOTE names a JSON array of models:
/// <c>[{"icon":"Promo/icon1","banner":"Promo/banner1","link":"...","launchUrl":"...","isNew":true,"iconUrl":"http://...","markType":"ad","roundAngle":15}]</c>;
/// icon and banner name Resources textures. Unset or missing file: no models.
/// </summary>
public class PromoteManager : MonoSingleton<PromoteManager>
{
    readonly List<DisplayModel> m_Models = new List<DisplayModel>();

    /// <summary>The stand-in serves picture interstitials unless this is set.</summary>
    public bool isIntertitialVideo;
    /// <summary>The interstitial about to be shown (the UI clears it after showing).</summary>
    public DisplayModel currentInterstitial;

    public bool IsEntryDataReady => m_Models.Count > 0;
    public bool isMoreGameEnabled => WJUtils.IsMoreGameEnabled();
    public bool isInterstitialReady => GetInterstitialDisplayModel() != null;

    protected override void Init()
    {
        base.Init();
        string path = SdkSettings.Get("PROMOTE", null);
        if (path == null) return;
        if (!File.Exists(path)) { Debug.LogWarning("SDK: no promote data at " + path); return; }
        try
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
            foreach (JsonElement e in doc.RootElement.EnumerateArray())
            {
                string icon = Text(e, "icon"), banner = Text(e, "banner");
                m_Models.Add(new DisplayModel
                {
                    icon = string.IsNullOrEmpty(icon) ? null : Resources.Load<Texture2D>(icon),
                    banner = string.IsNullOrEmpty(banner) ? null : Resources.Load<Texture2D>(banner),
                    link = Text(e, "link"),
                    launchUrl = Text(e, "launchUrl"),
                    isNew = e.TryGetProperty("isNew", out JsonElement n) && n.ValueKind == JsonValueKind.True,
                    iconUrl = Text(e, "iconUrl"),
                    markType = Text(e, "markType") ?? "ad",
                    roundAngle = e.TryGetProperty("roundAngle", out JsonElement r) && r.ValueKind == JsonValueKind.Number ? r.GetSingle() : 0f,
                });
            }
            Log("promote data: " + m_Models.Count + " games");
        }
        catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException)
        {
            LogError("bad promote data in " + path + ": " + ex.Message);
        }
    }

    static string Text(JsonElement e, string name)
        => e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    /// <summary>
    /// A promoted game picked at random, as a model of its own with its own copy of the icon (the rotating icon destroys each
    /// icon it is done with); an empty model (no icon, no url) when there are none.
    /// </summary>
    public DisplayModel GetRandomIcon()
    {
        if (m_Models.Count == 0) return new DisplayModel();
        DisplayModel model = m_Models[UnityEngine.Random.Range(0, m_Models.Count)].Copy();
        if (model.icon != null) model.icon = (Texture2D)model.icon.CloneAsset();
        return model;
    }

    /// <summary>The current interstitial; a random game with a banner is chosen when none is set.</summary>
    public DisplayModel GetInterstitialDisplayModel()
    {
        if (currentInterstitial == null)
        {
            DisplayModel[] withBanner = m_Models.Where(m => m.banner != null).ToArray();
            if (withBanner.Length > 0) currentInterstitial = withBanner[UnityEngine.Random.Range(0, withBanner.Length)];
        }
        return currentInterstitial;
    }

    /// <summary>WebImage.cacheImageAction: a fetched icon becomes the icon of the games that name its url.</summary>
    public void OnTextureFetched(string url, Texture2D texture)
    {
        foreach (DisplayModel m in m_Models)
            if (m.iconUrl == url && m.icon == null) m.icon = texture;
    }

    public void PlayClickSound() => SdkSettings.Say("promote click sound");

    public static void Log(string message) => SdkSettings.Say(message);
    public static void LogError(string message) => Debug.LogError("SDK: " + message);
}

namespace ContainerCoreMain
{
    public enum MoreGameType { moregame_butt_game_own }

    /// <summary>Marks a big more-game button that the promotion UI hides while ads are showing.</summary>
    public class MoreGameBigButton : MonoBehaviour { }

    /// <summary>A video interstitial panel: keeps the game it shows (the banner on its RawImage child; no video is played).</summary>
    public class InterstitialVideoPanel : MonoBehaviour
    {
        public DisplayModel data { get; private set; }

        public void SetData(DisplayModel model)
        {
            data = model;
            InterstitialBanner.Show(this, model);
        }
    }

    /// <summary>A picture interstitial panel: keeps the game it shows and puts its banner on its RawImage child.</summary>
    public class InterstitialPicPanel : MonoBehaviour
    {
        public DisplayModel data { get; private set; }

        public void SetData(DisplayModel model)
        {
            data = model;
            InterstitialBanner.Show(this, model);
        }
    }

    /// <summary>The parental gate: it prints one line and lets the parent through on the next frame.</summary>
    public static class ParentControlManager
    {
        public static void Show(bool isLandscape, Action<bool> onResult, Canvas canvas)
        {
            SdkSettings.Say("parent control");
            int asked = Time.frameCount;
            void Answer()
            {
                if (Time.frameCount <= asked) return;
                Host.AfterUpdate -= Answer;
                onResult?.Invoke(true);
            }
            Host.AfterUpdate += Answer;
        }
    }

    static class InterstitialBanner
    {
        /// <summary>Puts the game's banner on the first RawImage below the panel, if there is one.</summary>
        internal static void Show(Component panel, DisplayModel model)
        {
            RawImage image = panel.GetComponentsInChildren<RawImage>(true).FirstOrDefault(i => i.gameObject != panel.gameObject);
            if (image && model != null) image.texture = model.banner;
        }
    }
}
