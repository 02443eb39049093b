/*
 * Keeps this button only on one named channel; a click plays the click sound and calls native
 * action 7000.
 */
using UnityEngine;

public class MoreExciting : MonoBehaviour {

    void Awake()
    {
        if(WJUtils.GetChannelName() != "OPPO"){
            gameObject.SetActive(false);
        }
    }
    public void OnClicked()
    {
        SoundController.instance.PlaySound(Sounds.ButtonClick);
        WJUtils.CallAction_Void(7000, "");
    }
}
