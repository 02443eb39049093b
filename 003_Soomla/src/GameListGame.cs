/*
 * One entry in the game list, switched between an unlocked look and a locked look. When unlocked,
 * the animal is shown and the play and background buttons are usable; when locked, the egg is
 * shown, the buttons are off and a click catcher is on. Clicks on a locked entry give optional
 * scale and color feedback and play the not-enough sound.
 */
using UnityEngine;

public class GameListGame : MonoBehaviour {
    public Sprite animalImage;
    public Sprite animalEggImage;
    public Sprite animalImageIAP;
    public Sprite animalEggImageIAP;
    public CanvasGroup animal;
    public CanvasGroup animalEgg;
    public CanvasGroup play;
    public CanvasGroup background;
    public LerpScale inactiveScaleFeedback;
    public LerpColor inactiveColorFeedback;
    public CanvasGroup inactiveClickHandler;
    void Start() {
        
    }

    public void OnClickInactive() {
        // Both feedback components are optional and are skipped when unassigned.
        if(inactiveScaleFeedback != null) {
            inactiveScaleFeedback.StartLerp();
        }

        if(inactiveColorFeedback != null) {
            inactiveColorFeedback.StartLerp();
        }

        SoundController.instance.PlaySound(Sounds.NotEnough);
    }

    public void Disable() {
        animal.interactable = false;
        play.interactable = false;
        background.interactable = false;

        // The egg stays non-interactable in both states; while locked, inactiveClickHandler is the
        // only usable part.
        animalEgg.gameObject.SetActive(true);
        animalEgg.interactable = false;
        animal.gameObject.SetActive(false);

        inactiveClickHandler.interactable = true;
        inactiveClickHandler.gameObject.SetActive(true);
    }

    public void Enable() {
        animal.interactable = true;
        play.interactable = true;
        background.interactable = true;

        animalEgg.gameObject.SetActive(false);
        animalEgg.interactable = false;
        animal.gameObject.SetActive(true);

        inactiveClickHandler.interactable = false;
        inactiveClickHandler.gameObject.SetActive(false);
    }
}
