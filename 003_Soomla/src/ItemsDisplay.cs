/*
 * Controls which display items are visible from unlock flags in PlayerPrefs. It works either on a
 * plain list indexed by level or, when sort is set, on a second sorted list with its own flags.
 * DisplayItems turns objects on or off from those flags and then asks World to set up the clothes
 * rack. GetDisplayItemByLevel picks the next item to award, skipping sorted items that are already
 * unlocked. Awake hides the active list before any of this runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsDisplay : MonoBehaviour
{

    public bool sort;

    public GameObject[] gameObjects;
    public GameObject[] sortedObjects;

    public static ItemsDisplay instance;

    public int currentLevel;

    private void Awake()
    {
        instance = this;
        HideAll();
    }

    /// <summary>
    /// Returns the first sorted item after _level whose flag is still 0, recursing upward; it
    /// returns null once the end of the list is passed.
    /// </summary>
    GameObject GiveNextInLine(int _level)
    {
        GameObject nextInLine = null;
        _level += 1;
        if (_level <= sortedObjects.Length - 1)
        {
            if (PlayerPrefs.GetInt("SortedItemUnlocked" + _level, 0) == 0)
            {
                nextInLine = sortedObjects[_level];
            }
            else
            {
                nextInLine = GiveNextInLine(_level);
            }
        }
        return nextInLine;
    }
    
    public GameObject GetDisplayItemByLevel(int _level)
    {
        GameObject itemToSpawn = null;

        if (sort)
        {
            if (_level > sortedObjects.Length - 1)
                return null;
            
            // A slot at _level that is still locked is returned as is.
            if (PlayerPrefs.GetInt("SortedItemUnlocked" + _level, 0) == 0)
            {
                itemToSpawn = sortedObjects[_level];
            }
            else
            {
                // Otherwise the scan from slot 0 returns the earliest locked slot below _level,
                // and if all of those are unlocked it hands over to GiveNextInLine. With _level 2,
                // slots 0–2 unlocked and slot 3 locked, index reaches 2 and GiveNextInLine(2)
                // returns slot 3; if slot 1 were locked instead, slot 1 would be returned.
                int index = 0;

                foreach (GameObject displayItem in sortedObjects)
                {
                    if (PlayerPrefs.GetInt("SortedItemUnlocked" + index, 0) == 0)
                    {
                        itemToSpawn = sortedObjects[index];
                        break;
                    }
                    else
                    {
                        index++;
                        if (index >= _level)
                        {
                            itemToSpawn = GiveNextInLine(_level);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Unsorted mode ignores unlock flags and returns the item at _level, or null past the
            // end.
            if (_level > gameObjects.Length - 1)
                return null;
            
            itemToSpawn = gameObjects[_level];
        }

        return itemToSpawn;
    }

    public void SetItemOwnedByLevel(int _level)
    {
        // Writes only the sorted-list flag.
        PlayerPrefs.SetInt("SortedItemUnlocked" + _level, 1);
    }
    
    public int GetToyGiftIndexByItem(GameObject _go)
    {
        // Yields sortedObjects.Length when the object is not in the list.
        int i = 0;

        foreach(GameObject go in sortedObjects)
        {
            if(go.gameObject == _go)
            {
                break;
            }
            i++;
        }

        return i;
    }

    public Vector2 GetMinMax()
    {
        int i = 0;

        // Both bounds start at 0, so the result always contains 0 even if every active item sits
        // on one side of it.
        float min = 0;
        float max = 0;

        Vector2 minmax = new Vector2(min, max);

        if (sort)
        {
            for (i = 0; i < sortedObjects.Length; i++)
            {
                // Inactive items are skipped, so the range covers only currently active items.
                if (sortedObjects[i].activeSelf)
                {
                    if (sortedObjects[i].transform.position.x < min)
                    {
                        min = sortedObjects[i].transform.position.x;
                    }

                    if (sortedObjects[i].transform.position.x > max)
                    {
                        max = sortedObjects[i].transform.position.x;
                    }
                }
            }
            minmax = new Vector2(min, max);
        }
        else
        {
            for (i = 0; i < gameObjects.Length; i++)
            {
                if (gameObjects[i].activeSelf)
                {
                    if (gameObjects[i].transform.position.x < min)
                    {
                        min = gameObjects[i].transform.position.x;
                    }
                    
                    if (gameObjects[i].transform.position.x > max)
                    {
                        max = gameObjects[i].transform.position.x;
                    }
                }
            }
            minmax = new Vector2(min, max);
        }
        return minmax;
    }

    void DisplaySortedItems()
    {
        int index = 0;
        int sortedIndex = 0;

        foreach (GameObject go in gameObjects)
        {
            // Copies each unlocked flag of the plain list onto the sorted slots holding the same
            // object; flags are only set to 1 here, never cleared.
            if (PlayerPrefs.GetInt("ItemUnlocked" + index, 0) == 1)
            {
                sortedIndex = 0;
                foreach (GameObject so in sortedObjects)
                {
                    if (go.gameObject == so.gameObject)
                    {
                        PlayerPrefs.SetInt("SortedItemUnlocked" + sortedIndex, 1);


                    }
                    sortedIndex++;
                    if (sortedIndex > sortedObjects.Length)
                        break;
                }
            }
            index++;
        }

        index = 0;
        foreach (GameObject so in sortedObjects)
        {
            // Each sorted item is shown exactly when its flag is 1.
            so.SetActive(PlayerPrefs.GetInt("SortedItemUnlocked" + index, 0) == 1);
            index++;
        }
    }

    public void DisplayItems()
    {
        if (sort)
        {
            DisplaySortedItems();
        }
        else
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(PlayerPrefs.GetInt("ItemUnlocked" + i, 0) == 1);
            }
        }

        // Runs after visibility is set, in both modes.
        World.instance.TryInitClothesRack();
    }

    void HideAll()
    {
        int i = 0;

        // Only the list selected by sort is hidden.
        if (sort)
        {
            for (i = 0; i < sortedObjects.Length; i++)
                sortedObjects[i].SetActive(false);
        }
        else
        {
            for (i = 0; i < gameObjects.Length; i++)
                gameObjects[i].SetActive(false);
        }
    }
}
