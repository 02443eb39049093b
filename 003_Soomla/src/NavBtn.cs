/*
 * Navigation button that, while its touch is held, moves the camera by speed per second each frame
 * and stops when the touch ends.
 */
using UnityEngine;


public class NavBtn : MonoBehaviour, ITouchable {

    public float speed;

    TouchInfo touch;

    void Update() {
        if(touch != null) {

            World.instance.camMovement.MovePosition(speed * Time.deltaTime);

            if(touch.touch.phase == TouchPhase.Ended) {
                touch = null;
            }

        }
    }

    public void OnTouch(TouchInfo _touch) {
        touch = _touch;
    }

}
