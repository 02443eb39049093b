using UnityEngine;

public class HandlePrivacyPolicy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void ShowPrivacyPolicy()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick, 1f, false, 0f, 0f);
        if (TORVILOR.WJChannelUtils.GetLanguageByChannel() == SystemLanguage.Chinese)
            WJUtils.OpenURL("https://www.studio.example/privacy_policy_zh.html", true);
        else if(TORVILOR.WJChannelUtils.GetLanguageByChannel() == SystemLanguage.English)
            WJUtils.OpenURL("https://www.studio.example/privacy_policy.html", true);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
