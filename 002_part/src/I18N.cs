/*
 * Serves localized strings and fonts, choosing Chinese or English from the language the channel
 * reports, and picks a random promoted game for the current channel. The static constructor parses
 * the "words" resource into mWordDic. Get and Font read the channel language on every call and
 * parse the file again when it changes, so isChinese reflects the last language seen. Promoted
 * games are read lazily from the settings asset into a dictionary with lowercase keys.
 */
using System;
using System.Collections.Generic;
using ContainerCoreMain;
using TORVILOR;
using UnityEngine;

[Serializable]
public class WordPair
{
    [SerializeField]
    public string key;
    [SerializeField]
    public string en;
    [SerializeField]
    public string zh;
}

public class I18N
{
    private static readonly Dictionary<string, WordPair> mWordDic = new Dictionary<string, WordPair>();
    private static SystemLanguage mCurrentLang = WJChannelUtils.GetLanguageByChannel();

    public static bool isChinese
    {
        get { return mCurrentLang == SystemLanguage.Chinese; }
    }


    /// <summary>
    /// Returns the zh or en text for key, or an empty string plus an error log when the key is
    /// absent.
    /// </summary>
    public static string Get(string key)
    {
        var lang = WJChannelUtils.GetLanguageByChannel();
        if (mCurrentLang != lang)
        {
            mCurrentLang = lang;
            AddDataToDic();
        }

        if (mWordDic.ContainsKey(key))
        {
            return isChinese ? mWordDic[key].zh : mWordDic[key].en;
        }

        Debug.LogError("No text for :" + key);
        return string.Empty;
    }

    public static Font Font(bool isBold = true)
    {
        var lang = WJChannelUtils.GetLanguageByChannel();
        if (mCurrentLang != lang)
        {
            mCurrentLang = lang;
            AddDataToDic();
        }

        if (!isChinese)
        {
            return Resources.Load<Font>(isBold ? "Font/SourceHanSansSC-Bold" : "Font/simhei");
        }
        return Resources.Load<Font>(isBold ? "Font/SourceHanSansSC-Bold" : "Font/simhei");
    }

    static I18N()
    {
        AddDataToDic();
    }

    /// <summary>
    /// Each line not starting with "#" and containing "=" becomes an entry: e.g. "ok=A|||B" gives
    /// key "ok", en "A", zh "B". Only the first "=" splits the line, a literal \n becomes a
    /// newline, and later duplicates overwrite earlier ones. Every entry needs "|||", since
    /// parts[1] is read. Reloading overwrites keys but never removes any.
    /// </summary>
    private static void AddDataToDic()
    {
        var txt = Resources.Load<TextAsset>("words");
        string[] lines = txt.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].IndexOf("=") >= 0 && !lines[i].StartsWith("#"))
            {
                var key = lines[i].Substring(0, lines[i].IndexOf("="));
                var value = lines[i].Substring(lines[i].IndexOf("=") + 1, lines[i].Length - lines[i].IndexOf("=") - 1);
                var parts = value.Replace("\\n", Environment.NewLine).Split(new string[] { "|||" }, StringSplitOptions.None);
                mWordDic[key] = new WordPair { key = key, zh = parts[1], en = parts[0] };
            }
        }
        Resources.UnloadAsset(txt);
    }


    private static Dictionary<string, keyValuePair> _promoteGamesDic = new Dictionary<string, keyValuePair>();
    private static Dictionary<string, keyValuePair> mPromoteGamesDic
    {
        get
        {
            // Refilled on every access while empty, so a missing or empty PromoteGames list is
            // retried each time.
            if (_promoteGamesDic.IsEmpty())
            {
                var promoteGames = IScriptableObjectReader<SettingReader, SettingAsset>.ScriptableObject.PromoteGames;
                if (promoteGames != null)
                {
                    foreach (var item in promoteGames)
                    {
                        var channelKey = item.key.ToLower();
                        _promoteGamesDic[channelKey] = item;
                    }
                }
            }
            return _promoteGamesDic;
        }
    }

    /// <summary>
    /// Collects keys that contain the lowercased channel name as a substring, e.g. channel "abc"
    /// matches "abc_ios". It returns one of them uniformly at random, since Random.Range with int
    /// bounds excludes the upper bound, or null when none match.
    /// </summary>
    public static keyValuePair GetRandomPromoteGame()
    {
        List<string> validChannelNames = new List<string>();
        string currentChannelName = WJUtils.GetChannelName().ToLower();

        foreach (KeyValuePair<string, keyValuePair> item in mPromoteGamesDic)
        {
            if (item.Key.ToLower().Contains(currentChannelName))
            {
                validChannelNames.Add(item.Key);
            }
        }

        if (validChannelNames.IsNotEmpty())
        {
            var index = UnityEngine.Random.Range(0, validChannelNames.Count);
            var validChannelName = validChannelNames[index];
            return mPromoteGamesDic[validChannelName];
        }

        return null;
    }
}
