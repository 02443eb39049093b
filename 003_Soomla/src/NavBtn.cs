using UnityEngine;


public class NavBtn : MonoBehaviour, ITouchable {

    public float speed;

    NorriLia touch;

    void Update() {
        if(touch != null) {

            World.instance.camMovement.MovePosition(speed * Time.deltaTime);

            if(touch.touch.phase == TouchPhase.Ended) {
                touch = null;
            }

        }
    }

    public void OnTouch(NorriLia _touch) {
        touch = _touch;
    }

}
