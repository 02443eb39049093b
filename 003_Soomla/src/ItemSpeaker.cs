using UnityEngine;
using UnityEngine.UI;

public class ItemSpeaker : ItemBehaviour {

    public UnityEngine.Events.UnityEvent onClick;

    public UIAnimatedButton btn;

    NorriLia norriLia;

    public override void OnTouch(NorriLia _touch) {

        btn.clicked = true;

        onClick.Invoke();
        norriLia = _touch;
        SoundController.instance.PlaySound(Sounds.ButtonClick, 1);
    }

    void Update() {
        if(norriLia != null) {
            if(norriLia.touch.phase == TouchPhase.Ended) {
                btn.clicked = false;
                norriLia = null;
            }
        } 
    }
}
