/*
 * Plays the NotEnough sound when this object is clicked while its CanvasGroup is not interactable.
 * The object must carry a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClickDisabled : MonoBehaviour , IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GetComponent<CanvasGroup>().interactable == false)
        {
            SoundController.instance.PlaySound(Sounds.NotEnough);
        }
    }
}
