/*
 * Every frame, when the channel name equals one specific value, shows the panel and hides both
 * logos, the health notice and the text object; on other channels it changes nothing.
 */
using UnityEngine;

public class ChannelControl : MonoBehaviour {
    public GameObject panel;
    public GameObject logo_En;
    public GameObject logo_Zh;
    public GameObject healthNotice;
    public GameObject text;


	// Update is called once per frame
	void Update () {
		if(WJUtils.GetChannelName() == "HUAWEI"){
            panel.SetActive(true);
            logo_En.SetActive(false);
            logo_Zh.SetActive(false);
            healthNotice.SetActive(false);
            text.SetActive(false);
        }
    }
}
