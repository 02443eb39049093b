/*
 * Speaker button driven by the touch system: a touch presses the animated button, fires onClick
 * and plays a click, and the press is released when that touch ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSpeaker : ItemBehaviour {

    public UnityEngine.Events.UnityEvent onClick;

    public UIAnimatedButton btn;

    TouchInfo touchInfo;

    public override void OnTouch(TouchInfo _touch) {

        btn.clicked = true;

        onClick.Invoke();
        touchInfo = _touch;
        SoundController.instance.PlaySound(Sounds.ButtonClick, 1);
    }

    void Update() {
        if(touchInfo != null) {
            if(touchInfo.touch.phase == TouchPhase.Ended) {
                btn.clicked = false;
                touchInfo = null;
            }
        } 
    }
}
