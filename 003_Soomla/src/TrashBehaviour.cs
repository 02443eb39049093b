/*
 * Touching a trash item pays out its coinAmount at its position and plays a paper sound for types
 * 1 and 6 or a wet sound otherwise. It then removes the item's data from the saved trash list,
 * saves, spawns a poof effect and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrashBehaviour : MonoBehaviour, ITouchable
{
    public TrashData trashData;

    public void OnTouch(TouchInfo _touch)
    {
        World.coinsBar.AddCoins(trashData.coinAmount , transform.position);
        if (trashData.type == 1 || trashData.type == 6)
            SoundController.instance.PlaySound(Sounds.PickUpPaperTrash);
        else
            SoundController.instance.PlaySound(Sounds.PickUpWetTrash);
        World.instance.listTrash.list.Remove(trashData);
        World.instance.SaveTrash();

        GameObject poof = Instantiate(World.instance.poofFX);
        poof.transform.position = gameObject.transform.position;
        Destroy(gameObject);
    }
}
