/*
 * Keeps one scene-surviving instance that stores, after each reward video closes, the unlocked key
 * or else the failure marker in currentGetFreeKey.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CalneNor
{
	public class CalneNor : MonoBehaviour
	{
		public string  getFreeFailed = "GetFreeFailed";
		public string currentGetFreeKey;
		public static CalneNor instance;

		private void Awake()
		{
			// Only the first copy subscribes; later copies destroy themselves, so each close is
			// handled once.
			if (instance == null)
			{
				instance = this;
				DontDestroyOnLoad(instance);
				WJUtils.OnGetFreeRewardVideoClose += OnNotifyGetFree;
			}
			else
				DestroyImmediate(this.gameObject);
		}

		private void Update()
		{
		}
		public void OnNotifyGetFree(string geFreeKey, int reward)
		{
			if (WJUtils.IsGetFreeUnlocked(geFreeKey))
			{
				currentGetFreeKey = geFreeKey;
				return;
			}
			// A failed close overwrites any earlier successful key.
			currentGetFreeKey = getFreeFailed; 
		}

		private void OnDestroy()
        {
			WJUtils.OnGetFreeRewardVideoClose -= OnNotifyGetFree;
		}
	}
}
