/*
 * Lazily built lookup from a key to a piece of interface text, most of it Chinese. Dic fills the
 * static table on the first call to Dic, Lis or Tem. Tem returns the exact entry, or null when the
 * key is missing. Lis returns all entries under a colon-separated prefix. Callers read the text
 * field of the returned object.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// description：
/// Template 类
/// used for code text string
/// </summary>
public class StringsTemplate 
{
    /// <summary>
    /// Shared by all callers and filled only once; each key must be unique, because Dictionary.Add
    /// throws on a duplicate.
    /// </summary>
    protected static Dictionary<string, StringsTemplate> msData = 
        new Dictionary<string, StringsTemplate>();
    /// <summary>
    /// Set before the entries are added, so an exception midway leaves a partial table that is
    /// never refilled.
    /// </summary>
    protected static bool msIsInit = false;

    public string key, text;
	
	/// <summary>
	/// Builds the prefix "a:b:" and keeps keys whose key plus ":" starts with it. Lis("P040")
	/// therefore finds nothing, because the day keys use '_' and not ':'. With no keys, the prefix
	/// is empty and every entry is returned.
	/// </summary>
	public static List<StringsTemplate> Lis(params object[] keys)
    {
        Dic();
        string key = "";
        foreach (object keyPart in keys)
		{
			key += keyPart.ToString() + ":";
		}
        List<StringsTemplate> list = new List<StringsTemplate>();
		foreach (var kv in msData)
		{
			if((kv.Key.ToString() + ":").StartsWith(key)){
                list.Add(kv.Value);
			}
		}
		return list;
	}

	public static Dictionary<string, StringsTemplate> Dic()
    {
        if (!msIsInit)
        {
            msIsInit = true;
            StringsTemplate newTp;
            //Common config
			newTp = new StringsTemplate(); 
			newTp.key ="Share"; 
			newTp.text ="分享"; 
			msData.Add(newTp.key, newTp);
			
			//邮件按钮
			newTp = new StringsTemplate(); 
			newTp.key ="Email"; 
			newTp.text ="邮件"; 
			msData.Add(newTp.key, newTp);
			
			//相册按钮
			newTp = new StringsTemplate(); 
			newTp.key ="Photos"; 
			newTp.text ="相册"; 
			msData.Add(newTp.key, newTp);
			
			//信息按钮
			newTp = new StringsTemplate(); 
			newTp.key ="Info"; 
			newTp.text ="信息"; 
			msData.Add(newTp.key, newTp);
			
			//Social Networking    
			//联系我们
			newTp = new StringsTemplate(); 
			// contactUs reads "Contact us", likeUs "Follow us", rateUs "Give us a like", and Next
			// "Continue".
			newTp.key ="contactUs"; 
			newTp.text ="联系我们"; 
			msData.Add(newTp.key, newTp);
			
			//我们的网页
			newTp = new StringsTemplate(); 
			newTp.key ="likeUs"; 
			newTp.text ="关注我们"; 
			msData.Add(newTp.key, newTp);
			
			//评分网页
			newTp = new StringsTemplate(); 
			newTp.key ="rateUs"; 
			newTp.text ="为我们点赞"; 
			msData.Add(newTp.key, newTp);
			
			//继续
			newTp = new StringsTemplate(); 
			newTp.key ="Next"; 
			newTp.text ="继续"; 
			msData.Add(newTp.key, newTp);

			//SkinPanel按钮:免费获得
			newTp = new StringsTemplate(); 
			// "Get for free".
			newTp.key ="Getfree"; 
			newTp.text ="免费获得"; 
			msData.Add(newTp.key, newTp);

			//免费获得a
			newTp = new StringsTemplate(); 
			// "Collect reward"; P052_LevelUp below holds the same text under its own key.
			newTp.key ="P040_collect"; 
			newTp.text ="领取奖励"; 
			msData.Add(newTp.key, newTp);
            
			//免费获得b
			newTp = new StringsTemplate(); 
			// P040_day1 through P040_day7 read "Day 1" to "Day 7", one entry each.
			newTp.key ="P040_day1"; 
			newTp.text ="第1天"; 
			msData.Add(newTp.key, newTp);
			
			//免费获得c
			newTp = new StringsTemplate(); 
			newTp.key ="P040_day2"; 
			newTp.text ="第2天"; 
			msData.Add(newTp.key, newTp);
			
			//免费获得d
			newTp = new StringsTemplate(); 
			newTp.key ="P040_day3"; 
			newTp.text ="第3天"; 
			msData.Add(newTp.key, newTp);
			
			//免费获得e
			newTp = new StringsTemplate(); 
			newTp.key ="P040_day4"; 
			newTp.text ="第4天"; 
			msData.Add(newTp.key, newTp);
			
			//免费获得f
			newTp = new StringsTemplate(); 
			newTp.key ="P040_day5"; 
			newTp.text ="第5天"; 
			msData.Add(newTp.key, newTp);
			
			//免费获得g
			newTp = new StringsTemplate(); 
			newTp.key ="P040_day6"; 
			newTp.text ="第6天"; 
			msData.Add(newTp.key, newTp);
			
			//免费获得h
			newTp = new StringsTemplate(); 
			newTp.key ="P040_day7"; 
			newTp.text ="第7天"; 
			msData.Add(newTp.key, newTp);

			//小水晶兑换按钮
			newTp = new StringsTemplate(); 
			newTp.key ="P052_LevelUp"; 
			newTp.text ="领取奖励"; 
			msData.Add(newTp.key, newTp);

			newTp = new StringsTemplate(); 
			// Tells the player the ad is not ready yet and to try again later; Tips_2 says the
			// network can't be reached.
			newTp.key ="Tips_1"; 
			newTp.text ="广告还未准备就绪，请稍后再试。"; 
			msData.Add(newTp.key, newTp);

			newTp = new StringsTemplate(); 
			newTp.key ="Tips_2"; 
			newTp.text ="无法连接网络，请稍后再试。"; 
			msData.Add(newTp.key, newTp);

			// ----------中文-----------
			newTp = new StringsTemplate (); 
			// Store entries read "Unlock all game content and remove ads", "Remove ads", "Unlock
			// items", "Restore purchases", "Unlock" and "Get for free".
			newTp.key = "Store_getall"; 
			newTp.text = "解锁全部游戏内容,并移除广告"; 
			msData.Add (newTp.key, newTp);

			newTp = new StringsTemplate (); 
			newTp.key = "Store_noads"; 
			newTp.text = "移除广告"; 
			msData.Add (newTp.key, newTp); 

			newTp = new StringsTemplate (); 
			newTp.key = "Store_items"; 
			newTp.text = "解锁道具"; 
			msData.Add (newTp.key, newTp);


			// 恢复购买
			newTp = new StringsTemplate (); 
			newTp.key = "Store_restore"; 
			newTp.text = "恢复购买"; 
			msData.Add (newTp.key, newTp);

			newTp = new StringsTemplate (); 
			newTp.key = "Store_buy"; 
			newTp.text = "解锁"; 
			msData.Add (newTp.key, newTp);

            
			newTp = new StringsTemplate (); 
			newTp.key = "Store_getfree"; 
			newTp.text = "免费获得"; 
			msData.Add (newTp.key, newTp);

			newTp = new StringsTemplate (); 
			// Display names of single nail, hair and face items, one key per item.
			newTp.key = "Store_p003_nail_kiki";
			newTp.text = "琪琪美甲"; 
			msData.Add (newTp.key, newTp); 

			newTp = new StringsTemplate (); 
			newTp.key = "Store_p001_hair1_kiki"; 
			newTp.text = "琪琪发型 1"; 
			msData.Add (newTp.key, newTp); 

			newTp = new StringsTemplate (); 
			newTp.key = "Store_p002_hair2_kiki"; 
			newTp.text = "琪琪发型 2"; 
			msData.Add (newTp.key, newTp); 

			newTp = new StringsTemplate (); 
			newTp.key = "Store_p004_face_fifi";
			newTp.text = "菲菲脸画"; 
			msData.Add (newTp.key, newTp); 

			newTp = new StringsTemplate (); 
			newTp.key = "Store_p001_hair1_fifi"; 
			newTp.text = "菲菲发型 1"; 
			msData.Add (newTp.key, newTp); 


			// show store
			newTp = new StringsTemplate (); 
			// Showstore_getall repeats the Store_getall text, and Showstore_buy reads "Unlock this
			// game".
			newTp.key = "Showstore_getall"; 
			newTp.text = "解锁全部游戏内容,并移除广告"; 
			msData.Add (newTp.key, newTp);


			newTp = new StringsTemplate (); 
			newTp.key = "Showstore_buy"; 
			newTp.text = "解锁此游戏"; 
			msData.Add (newTp.key, newTp); 

			newTp = new StringsTemplate (); 
			// "Watch a video to unlock"; the leading space is part of the text.
			newTp.key = "Showstore_watchads"; 
			newTp.text = " 观看视频解锁"; 
			msData.Add (newTp.key, newTp);


			// toys tips pop
			newTp = new StringsTemplate (); 
			// The toy pop-up entries read "Redeem", "Cancel" and "You don't have enough coins!".
			newTp.key = "TipsPop_buy"; 
			newTp.text = "兑换"; 
			msData.Add (newTp.key, newTp);

			newTp = new StringsTemplate (); 
			newTp.key = "TipsPop_cancel"; 
			newTp.text = "取消"; 
			msData.Add (newTp.key, newTp); 

            newTp = new StringsTemplate ();
			newTp.key = "TipsPop_tips"; 
			newTp.text = "你没有足够的金币！"; 
			msData.Add (newTp.key, newTp);

            
		}
        return msData;
    }
    /// <summary>
    /// Exact lookup on the keys joined by ':'. Tem("Share") finds the entry, while Tem("P040",
    /// "day1") looks for "P040:day1" and returns null.
    /// </summary>
    public static StringsTemplate Tem(params object[] keys)
    {
		Dic ();
        StringBuilder key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; i++) {
				key.Append(":").Append(keys[i].ToString());
			}
		}
		StringsTemplate entry;
		if(msData.TryGetValue(key.ToString(),out entry))
		{
			return entry;
		}
		return null;    
	}
}
