/*
 * Rate-the-app pop-up that rewards the player once after they visit the store page. Start destroys
 * the panel unless IsShowRate allows it. Otherwise it subscribes to app background and foreground
 * events, scales in and turns the whole panel into a link to url. A tap stores the time. On
 * returning to the foreground more than REWARD_TIME seconds later, the reviewed flag is saved and
 * OnFinishRate runs, after which IsShowRate returns false.
 */
using System.Collections;
using DG.Tweening;
using TORVILOR;
using TORVILOR.MODULE;
using TORVILOR.MODULE.FiveStarsRate;
using UnityEngine;
using UnityEngine.UI;

public class FiveStarRateScript : MonoBehaviour {

    private const string RATE_KEY = "Is_Reviewed_Store";

    private const string RATE_TIME_KEY = "FiveStartRewardTime";

    /// <summary>
    /// Seconds used as the fallback close-button delay and as the minimum time away before the
    /// reward counts.
    /// </summary>
    private const int REWARD_TIME = 5;
    public RawImage closeBtn;
    public System.Action OnFinishRate;
    public string url;

    private bool isChinese;

    RewardModel data;

    IEnumerator Start () {
        isChinese = WJChannelUtils.GetLanguageByChannel() == SystemLanguage.Chinese;
        transform.localScale = Vector3.zero;
        closeBtn.transform.localScale = Vector3.zero;
        if (!IsShowRate()) {
            GameObject.Destroy (gameObject);
            yield break;
        }
        if (WJApplication.AppInstance) {
            // Removing before adding keeps one subscription of each handler.
            WJApplication.AppInstance.onApplicationDidEnterBackground -= OnEnterBackground;
            WJApplication.AppInstance.onApplicationWillEnterForeground -= OnWillEnterForeground;
            WJApplication.AppInstance.onApplicationDidEnterBackground += OnEnterBackground;
            WJApplication.AppInstance.onApplicationWillEnterForeground += OnWillEnterForeground;
        }
        yield return transform.DOScale (Vector3.one, 0.3f).WaitForCompletion ();
        EventTriggerListener.Get (gameObject).OnUnityClick.AddListener (() => {
            if (WJUtils.IsNetworkAvailable ()) {
                if (IsShowRate ()) {
                    PlayerPrefs.SetString (RATE_TIME_KEY, System.DateTime.Now.ToString ());
                    WJUtils.OpenURL (url);
                }
            } else {
                WJUtils.ShowMessageBox(I18N.Get("CHECK_NETWORK"));
            }
        });
        if (data != null) {
            // data was filled by the IsShowRate call above, so the fetched countdown is used when
            // present.
            yield return new WaitForSeconds (data.buttCloseCountdown);
        } else {
            yield return new WaitForSeconds (REWARD_TIME);
        }
        EventTriggerListener.Get (closeBtn.gameObject).OnUnityClick.AddListener (() => {
            transform.DOScale (0, 0.3f).OnComplete (() => {
                GameObject.Destroy (gameObject);
            });
        });
        closeBtn.transform.DOScale (1, 0.5f);
    }

    Event OnEnterBackground () {
        return null;
    }

    Event OnWillEnterForeground () {
        if (!IsShowRate ()) {
            return null;
        }
        System.DateTime rewardTime;
        if (System.DateTime.TryParse (PlayerPrefs.GetString (RATE_TIME_KEY, ""), out rewardTime)) {
            // For example, returning 7 seconds after the tap gives 7 > 5 and grants the reward.
            // Returning after 4 seconds does not, but the stored time remains for later returns.
            if ((System.DateTime.Now - rewardTime).TotalSeconds > REWARD_TIME) {
                PlayerPrefs.SetInt (RATE_KEY, 1);
                if (OnFinishRate != null) {
                    OnFinishRate ();
                }
                Debug.Log ("===> Reward 5 star rate");
            }
        }
        return null;
    }

    /// <summary>
    /// Once the reviewed flag is 1, this returns false without fetching. Otherwise it parses the
    /// fetched string as RewardModel JSON, and any exception hides the panel.
    /// </summary>
    private bool IsShowRate () {
        if (PlayerPrefs.GetInt (RATE_KEY, 0) == 1) {
            return false;
        }
        var reward = WJUtils.CallAction_Retstr (148, "");
        try {
            data = JsonUtility.FromJson<RewardModel> (reward);
            return data.ifButtShow;
        } catch (System.Exception) {
            return false;
        }
    }

    void OnDestroy () {
        if (WJApplication.AppInstance) {
            WJApplication.AppInstance.onApplicationDidEnterBackground -= OnEnterBackground;
            WJApplication.AppInstance.onApplicationWillEnterForeground -= OnWillEnterForeground;
        }
    }
}
