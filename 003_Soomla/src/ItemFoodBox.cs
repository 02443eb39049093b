/*
 * Food box the player drags from its UI slot onto an animal. While dragged it follows the finger,
 * scrolls the camera near the screen edges and stops an animal under it that is walking and can
 * eat. On release over a tagged animal that can eat, it starts that animal's Eating state and
 * snaps home, staying Hidden until the meal ends; otherwise it glides home. Baby colliders are
 * switched off for the length of the drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemFoodBox : ItemBehaviour {

    public string TagFilter = "";
    /// <summary>
    /// The animal last found under the box; the Hidden state polls it until it stops eating.
    /// </summary>
    AnimalBehaviour animal;

    Vector3 touchOffset;

    public override void Awake() {
        base.Awake();
    }

    public override void OnTouch(TouchInfo _touch) {
        // The offset between box and finger keeps the box from jumping so that its centre sits
        // under the finger.
        touchOffset = transform.position - _touch.screenPos;
        base.OnTouch(_touch);
        // Turned back on by CancelInteraction, by a successful feed or by a failed release.
        World.SetBabyCollidersActive(false);
        SoundController.instance.PlaySound(Sounds.Pop, 1);
    }

    public override void CancelInteraction() {
        base.CancelInteraction();

        World.SetBabyCollidersActive(true);
    }

    void Update() {
        switch(state)
        {
            
            case ItemState.Dragging:

                transform.position = touch.screenPos + touchOffset;

                // Within 128 pixels of the right edge, dist grows from 0 to 1. On a
                // 1080-pixel-wide screen, a finger at x 1016 gives (1016 − 952) / 128 = 0.5, so
                // the camera moves by 8 × deltaTime this frame.
                if (touch.touch.position.x > Screen.width - 128)
                {
                    float dist = (touch.touch.position.x - (Screen.width - 128)) / 128;

                    World.instance.camMovement.MovePosition(Time.deltaTime * 16 * dist); //MUY HACKEADO, pero otros métodos requerían más tiempo que el que tengo
                }
                else if (touch.touch.position.x < 128)
                {
                    float dist = (128f - touch.touch.position.x) / 128;

                    World.instance.camMovement.MovePosition(-Time.deltaTime * 16 * dist);
                }

                // The box's position is passed to ScreenToWorldPoint as screen coordinates before
                // the 1-unit box test.
                Collider2D[] colls = Physics2D.OverlapBoxAll(World.instance.gameCamera.ScreenToWorldPoint(transform.position), Vector2.one * 1, 0);

                for(int i = 0; i < colls.Length; i++) {
                    Collider2D c = colls[i];
                    if(c != null) {

                        if(c.gameObject.CompareTag(TagFilter)) {

                            animal = c.gameObject.GetComponentInParent<AnimalBehaviour>();
                            if(animal.CanEat() && animal.state == AnimalState.Walking) {

                                animal.SetState(AnimalState.StopForFood);

                            }
                            // Only the first collider with TagFilter is checked, whether or not
                            // its animal stops.
                            break;
                        }
                    }
                }

                if(touch.touch.phase == TouchPhase.Ended) {

                    for(int i = 0; i < colls.Length; i++) {
                        Collider2D c = colls[i];
                        if(c != null) {

                            if(c.gameObject.CompareTag(TagFilter)) {

                                animal = c.gameObject.GetComponentInParent<AnimalBehaviour>();

                                // Unlike the hover check, the release keeps scanning until it
                                // finds a tagged animal that can eat, and the Walking state is not
                                // required here.
                                if(animal.CanEat()) {

                                    animal.SetState(AnimalState.Eating);

                                    state = ItemState.Hidden;
                                    Vector2 adsSize = Common.GetAdsRealSize();
                                    CanvasScaler scaler = gameObject.GetComponentInParent<CanvasScaler>();
                                    // Converts the ad height from screen pixels to canvas
                                    // reference units: a 150-pixel ad on a 1920-pixel-tall screen
                                    // with a 1920 reference height lowers the home position by
                                    // 150.
                                    float realSize = (adsSize.y / Screen.height) * scaler.referenceResolution.y;
                                    this.transform.localPosition = initialPos - new Vector3(0, (Common.IsAdsRemoved() || !Common.IsAdsReallyVisible()) ? 0 : realSize, 0);

                                    timer = 0;
                                    touch = null;
                                    World.SetBabyCollidersActive(true);

                                    return;
                                }
                                
                            }

                        }
                    }

                    // No animal took the food, so the box glides back.
                    state = ItemState.Returning;
                    timer = 0;
                    touch = null;
                    World.SetBabyCollidersActive(true);
                }

            break;

            case ItemState.Returning:
                // The lerp factor is the elapsed time, so the box reaches home after one second
                // and the state then resets to None.
                timer += Time.deltaTime;
                Vector2 adsSize2 = Common.GetAdsRealSize();
                CanvasScaler scaler2 = gameObject.GetComponentInParent<CanvasScaler>();
                float realSize2 = (adsSize2.y / Screen.height) * scaler2.referenceResolution.y;
                this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, initialPos - new Vector3(0, (Common.IsAdsRemoved() || !Common.IsAdsReallyVisible()) ? 0 : realSize2, 0), timer);

                if(timer >= 1) {
                    timer = 0;
                    state = ItemState.None;

                }
            break;

            case ItemState.Hidden:
                // This is the animal that started eating in the release branch.
                if(animal.state != AnimalState.Eating) {
                    state = ItemState.None;
                }
            break;

        }
    }
}
