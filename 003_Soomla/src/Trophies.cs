/*
 * Shows the player's trophies on a shelf. InitTrophies reads TrophieLevel, hides every trophy,
 * widens the room to the last trophy's x when at least one is earned, then activates the first
 * trophieLevel entries in array order.
 */
using UnityEngine;

public class Trophies : MonoBehaviour
{

    public GameObject[] trophies;
    public int trophieLevel;

    public void InitTrophies()
    {
        trophieLevel = PlayerDataManager.Instance.TrophieLevel;
        HideAll();
        DisplayShelf();
        DisplayTrophies();
    }

    public void DisplayShelf()
    {
        if (trophieLevel > 0)
            World.instance.ExtendRoomWidth(trophies[trophies.Length - 1].transform.position.x);
    }

    /// <summary>
    /// min and max start at 0, so the range always includes 0: active trophies at x 3 and 5 give
    /// (0, 5), and no active trophy gives (0, 0).
    /// </summary>
    public Vector2 GetMinMax()
    {
        float min = 0;
        float max = 0;
        foreach (GameObject g in trophies)
        {
            if (g.activeSelf)
            {
                if (g.transform.position.x < min)
                    min = g.transform.position.x;
                if (g.transform.position.x > max)
                    max = g.transform.position.x;
            }
        }
        return new Vector2(min, max);
    }

    public void DisplayTrophies()
    {
        int i = 0;
        if (trophieLevel == 0)
            return;
        foreach (GameObject g in trophies)
        {
            if (i < trophieLevel)
            {
                g.SetActive(true);
            }
            i++;
        }
    }

    public void HideAll()
    {
        foreach (GameObject g in trophies)
        {
            g.SetActive(false);
        }
    }
}
