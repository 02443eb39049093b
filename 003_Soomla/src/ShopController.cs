/*
 * Connects shop item buttons to animal data and handles buy and claim clicks. RefreshShop stores
 * the data, shows one button per entry and hides the rest. OnEnable rebuilds listeners from the
 * stored data and OnDisable strips them, so clicks work only while this object is active. Buy and
 * Claim find the item in World.instance.selectedShopItems whose name matches the animal type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShopController : MonoBehaviour
{
	[SerializeField] private List<ShopItemButton> shopButtons;
	
	public NewItemNotification newItemNotification;
	
	private IReadOnlyList<AnimalSpawnlData> data = new List<AnimalSpawnlData>();
	
	public void RefreshShop( IReadOnlyList<AnimalSpawnlData> _data )
	{
		data = _data;
		
		for ( int i = 0 ; i < shopButtons.Count ; i++ )
		{
			ShopItemButton button = shopButtons[ i ];

			// Buttons beyond the data count are hidden.
			if ( i >= _data.Count )
			{
				button.gameObject.SetActive( false );
			}
			else
			{
				AnimalSpawnlData animalData = _data[ i ];
				AddButtonListener( animalData , button );
				button.gameObject.SetActive( true );
				button.SetAnimalData( _data[ i ] , false );
			}
		}
	}

	public void CanPurchaseNewEgg()
	{
		foreach ( ShopItemData item in World.instance.selectedShopItems )
		{
			if ( item.canPurchase && !item.owned )
			{
				if ( !World.instance.AnimalExists( item.spawnData.animalType ) )
				{
					if ( World.instance._coinsBar.value >= item.price )
					{
						// If the notification cannot be enabled, the method returns and leaves the
						// notification as it is instead of hiding it.
						if ( newItemNotification.state == NotificationState.CanBeEnabled )
						{
							if ( World.instance.animals.Count > 0 )
							{
								// A nonzero "notif_<egg name>" value means this egg has already
								// been announced, so the loop moves on.
								if ( PlayerPrefs.GetInt( "notif_" + item.egg.name , 0 ) == 0 )
								{
									newItemNotification.Show( NotificationType.NewShopItem , item.egg );
									return;
								}
							}
						}
						else
						{
							return;
						}
					}
				}
			}
		}
		
		// Reached only when no item qualified, so any shown notification is hidden.
		newItemNotification.Hide();
	}

	private void OnEnable()
	{
		for ( int i = 0; i < data.Count && i < shopButtons.Count; i++ )
		{
			AddButtonListener( data[ i ], shopButtons[ i ] );
		}
	}

	private void OnDisable()
	{
		foreach ( ShopItemButton button in shopButtons )
		{
			button.OnClick.RemoveAllListeners();
		}
	}

	private void AddButtonListener( AnimalSpawnlData _animalData, ShopItemButton _button )
	{
		// Clearing first keeps repeated refreshes from stacking listeners on one button.
		_button.OnClick.RemoveAllListeners();
		if ( _animalData.CanPurchase )
		{
			_button.OnClick.AddListener( () => { Buy( _animalData.AnimalType ); } );
		}
		else
		{
			_button.OnClick.AddListener( () => { Claim( _animalData.AnimalType ); } );
		}
	}

	private void Buy( AnimalTypes _animalType )
	{
		foreach ( ShopItemData item in World.instance.selectedShopItems )
		{
			if ( item.name == _animalType.ToString() )
			{
				// An item whose animal already exists in the world is skipped.
				if ( World.instance.AnimalExists( item.spawnData.animalType ) )
				{
					continue;
				}
				
				// Buys when the coins cover the price and the item is not owned, then stores
				// "Shop<type>" = 1. An affordable-but-owned item does nothing. An unowned one that
				// cannot be afforded plays the not-enough feedback.
				if ( World.instance._coinsBar.value >= item.price && !item.owned )
				{
					item.Buy();
					PlayerPrefs.SetInt( "Shop" + _animalType , 1 );
					return;
				}

				if ( !item.owned )
				{
					World.instance._coinsBar.CoinsNotEnough();
					SoundController.instance.PlaySound( Sounds.NotEnough );
				}
			}
		}
	}

	public void Claim( AnimalTypes _animalType )
	{
		// Claiming does anything only when unlockAll is set.
		if ( World.instance.unlockAll )
		{
			foreach ( ShopItemData item in World.instance.selectedShopItems )
			{
				if ( item.name == _animalType.ToString() )
				{
					item.Claim();
					PlayerPrefs.SetInt( "Shop" + _animalType , 1 );
					return;
				}
			}
		}
	}
}
