/*
 * Keeps its object only on one named channel and deactivates it in Awake elsewhere. OnClick plays
 * the click sound and passes the feedback string, with the app version appended, to native action
 * 2. OnTermsofUseClick opens the terms page.
 */
using UnityEngine;

public class ContactUs : MonoBehaviour {

    void Awake()
    {
        if (WJUtils.GetChannelName() != "VIVO"){
            gameObject.SetActive(false);
        }
    }
    public void OnClick()
    {
		Debug.LogWarning ("ContactUsButton is clicked------------->");
        SoundController.instance.PlaySound(Sounds.ButtonClick);

        string email = Common.EMAIL_FEEDBACK + WJUtils.GetThisAppVerName();

        WJUtils.CallAction_Void(2, email);
    }
	public void OnTermsofUseClick()
    {
		Debug.LogWarning ("TermsofUse is clicked------------->");
        SoundController.instance.PlaySound(Sounds.ButtonClick);


        WJUtils.OpenURL("https://www.kidsstudio.example/terms_of_use_zh.html", true);
    }
}
