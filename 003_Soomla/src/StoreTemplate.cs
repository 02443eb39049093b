/*
 * Static table of store products keyed by name, built lazily on first access. Dic fills it once,
 * and Lis and Tem call Dic before reading. Common reads IapId through Tem to check purchases and
 * prices. Dic registers only "GetAll", so Tem returns null for every other key.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// description：
/// Template 类
/// used for UI panel store page
/// change IAP product icon-nameid-price-productbuyid
/// </summary>
public class StoreTemplate 
{
    /// <summary>
    /// Shared by all callers, and never cleared after it is filled.
    /// </summary>
    protected static Dictionary<string, StoreTemplate> msData = 
        new Dictionary<string, StoreTemplate>();
    protected static bool msIsInit = false;

    public string key;
    public string Icon; // propIconID
    public string IapId; // productBuyID
    public string GetFreeKey;       //免费获取道具的键,也就是 FreeType2 的那个 苹果内购商品名 productBuyID
    public string GetFreeNewRule;   //应用商店新规则的获取道具的键, 也就是 FreeType3 的那个 苹果内购商品名 productBuyID
	
	/// <summary>
	/// Joins the keys as "a:b:" and returns every entry whose key plus ":" starts with that prefix:
	/// Lis("GetAll") matches "GetAll" and "GetAll:x" but not "GetAllX". Calling it with no keys
	/// returns every entry.
	/// </summary>
	public static List<StoreTemplate> Lis(params object[] keys)
    {
        Dic();
        string key = "";
        foreach (object keyPart in keys)
		{
			key += keyPart.ToString() + ":";
		}
        List<StoreTemplate> list = new List<StoreTemplate>();
		foreach (var kv in msData)
		{
			if((kv.Key.ToString() + ":").StartsWith(key)){
                list.Add(kv.Value);
			}
		}
		return list;
	}

	public static Dictionary<string, StoreTemplate> Dic()
    {
        if (!msIsInit)
        {
            // The flag is set before any Add, so an Add that throws leaves a partial table that is
            // never rebuilt.
            msIsInit = true;

            StoreTemplate newTp;
            newTp = new StoreTemplate();
            newTp.key = "GetAll";
            newTp.Icon = "";
            newTp.IapId = "lb20200605plthgames";
            newTp.GetFreeKey = "";
            newTp.GetFreeNewRule = "";
			msData.Add(newTp.key, newTp);
		}
        return msData;
    }
    /// <summary>
    /// Joins the keys with ':' and returns null when that exact key is missing. Tem("a", 1) looks
    /// up "a:1", and a call with no keys throws on keys[0].
    /// </summary>
    public static StoreTemplate Tem(params object[] keys)
    {
		Dic ();
        StringBuilder key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; i++) {
				key.Append(":").Append(keys[i].ToString());
			}
		}
		StoreTemplate entry;
		if(msData.TryGetValue(key.ToString(),out entry))
		{
			return entry;
		}
		return null;    
	}
}
