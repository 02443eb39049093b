/*
 * Tracks which list games are unlocked by an animal skin and whether a new-game notification
 * should show. Per-game flags live in PlayerPrefs: "<game>_isPlayed" marks a played game, and
 * "notif_<sprite name>" marks a game already shown as unlocked in the list. selectedLockData is
 * set to lockData in Start, so the other methods need Start to have run.
 */
using UnityEngine;

[System.Serializable]
public class LockedGames
{
	public GamesList game;
	public AnimalTypes lockItem;
	public GameObject displayObject;
	public Sprite displaySprite;
	public bool isPlayed = false;
}

public class GamesManager : MonoBehaviour
{
	public LockedGames[] lockData;
	public LockedGames[] lockDataIAP;

	public LockedGames[] selectedLockData;

	public NewItemNotification gamesNotification;
	public NewItemNotification shopNotification;

	void Start()
	{
        selectedLockData = lockData;
    }

    public void ActivateGameList()
	{
		foreach (LockedGames _game in selectedLockData)
		{
			// This only ever raises isPlayed; a stored 0 never clears it.
			if (PlayerPrefs.GetInt(_game.game.ToString() + "_isPlayed", 0) == 1)
			{
				_game.isPlayed = true;
			}

			if (World.instance.IsSkinActive(_game.lockItem.ToString()))
			{
				ActivateGame(_game.displayObject);

				// Showing an unlocked game in the list counts as notified, which stops
				// TryShowNotification from picking it.
				PlayerPrefs.SetInt("notif_" + _game.displaySprite.name, 1);
			}
			else
			{
				DeActivateGame(_game.displayObject);
			}
		}
	}

	public void ActivateGame(GameObject _game)
	{
		_game.GetComponent<GameListGame>().Enable();
	}

	public void DeActivateGame(GameObject _game)
	{
		_game.GetComponent<GameListGame>().Disable();
	}

	public void TryShowNotification()
	{
		foreach (LockedGames _game in selectedLockData)
		{
			// Games ruled out here get isPlayed set, so later calls skip them without reading
			// PlayerPrefs.
			if (_game.isPlayed == true)
			{
				continue;
			}

			if (PlayerPrefs.GetInt(_game.game.ToString() + "_isPlayed", 0) == 1)
			{
				_game.isPlayed = true;
				continue;
			}

			if (PlayerPrefs.GetInt("notif_" + _game.displaySprite.name, 0) == 1)
			{
				_game.isPlayed = true;
				continue;
			}

			if (World.instance.IsSkinActive(_game.lockItem.ToString()))
			{
				if(shopNotification.state == NotificationState.Enabled)
                {
					continue;
				}

				// Needs two animals, or one animal and one baby; the first unlocked game that
				// passes is shown and the search stops.
				if(World.instance.animals.Count >= 2)
                {
					gamesNotification.Show(NotificationType.NewGame, _game.displaySprite);
					return;
				}
                else if(World.instance.babyAnimals.Count >= 1 && World.instance.animals.Count >= 1)
                {
					gamesNotification.Show(NotificationType.NewGame, _game.displaySprite);
					return;
				}
			}
		}

		// Reached only when no game qualified.
		gamesNotification.Hide();
		return;
	}

	void Update()
    {
		// The shop notification wins: when both are on, the games notification is hidden.
		if (shopNotification.state == NotificationState.Enabled && gamesNotification.state == NotificationState.Enabled) {
			gamesNotification.Hide();
		} 
	}
}
