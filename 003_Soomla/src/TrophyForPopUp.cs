/*
 * Chooses the popup's picture each time it is enabled, checking in this order: a pending
 * basketball star shows the star and marks it collected; a saved all-collected flag hides the
 * popup; a level of 0 or above the sprite count hides it; otherwise level n shows trophies[n - 1].
 */
using UnityEngine;
using UnityEngine.UI;

public class TrophyForPopUp : MonoBehaviour {
    public Sprite[] trophies;
    public Sprite star;
    public Image trophy;

    private void OnEnable()
    {
        SetTrophyImage();
    }

    public void SetTrophyImage()
    {
        int trophieLevel = PlayerDataManager.Instance.TrophieLevel;
        bool allTrophiesCollected = (PlayerPrefs.GetInt("AllTrophiesCollected", 0) == 1);
        if (PlayerDataManager.Instance.SpawnStarInBasketball == true)
        {
            PlayerDataManager.Instance.CollectedBasketballPortalStar = true;
            trophy.sprite = star;
            return;
        }
        if (allTrophiesCollected)
        {
            gameObject.SetActive(false);
            return;
        }
        if ((trophieLevel > trophies.Length || trophieLevel == 0))
            gameObject.SetActive(false);
        else if (trophieLevel <= trophies.Length)
            trophy.sprite = trophies[trophieLevel - 1];

        // Reaching the last trophy shows it this once and then sets the flag, so later openings
        // hide the popup.
        if (trophieLevel == trophies.Length)
        {
            PlayerPrefs.SetInt("AllTrophiesCollected", 1);
        }
    }    
}
