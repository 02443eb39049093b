/*
 * Popup whose two hint buttons can be shown or hidden separately, with their click events exposed
 * for callers to subscribe to.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarHintsPopupController : PopupController
{
    [Header("Hints")]
    [SerializeField]
    private Button miniGameHintsButton;

    [SerializeField]
    private Button mapHintsButton;


    public void ToggleMiniGamesButton(bool _isOn)
    {
        miniGameHintsButton.gameObject.SetActive(_isOn);
    }

    public void ToggleMapButton(bool _isOn)
    {
        mapHintsButton.gameObject.SetActive(_isOn);
    }

    /// <summary>
    /// Returns the button's own event, so listeners added here are registered directly on the
    /// button.
    /// </summary>
    public Button.ButtonClickedEvent OnMiniGameHintClick => miniGameHintsButton.onClick;

    public Button.ButtonClickedEvent OnMapHintClick => mapHintsButton.onClick;
}
