// Stand-in for the publisher's ad/platform SDK: values the device and store would give, read from PLAYER_* settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace TORVILOR
{
    internal static class SdkSettings
    {
        public static string Get(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable("PLAYER_" + name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static void Say(string line) => Debug.Log("SDK: " + line);

        /// <summary>Get-free unlock flags, kept in PLAYER_DATA/sdk-unlocks.json so they last across launches.</summary>
        public static Dictionary<string, bool> Unlocks
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "sdk-unlocks.json");
                return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, bool>>(File.ReadAllText(path)) : new Dictionary<string, bool>();
            }
            set => File.WriteAllText(Path.Combine(Application.persistentDataPath, "sdk-unlocks.json"), JsonSerializer.Serialize(value));
        }
    }

    public static class WJChannelUtils
    {
        /// <summary>PLAYER_LANGUAGE: English (default) or Chinese.</summary>
        public static SystemLanguage GetLanguageByChannel()
            => SdkSettings.Get("LANGUAGE", "English").Equals("Chinese", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Chinese : SystemLanguage.English;

        public static bool IsForceGetFreeItem() => false;
        public static bool IsAllowIapRemoveAds() => true;
    }

    public static class WJAdUtils
    {
        public enum ChartboostLevel { outGame, inGame, resume }

        public static void ShowChartboost(ChartboostLevel level) => WJUtils.ShowInterstitial(level.ToString());
    }
}
