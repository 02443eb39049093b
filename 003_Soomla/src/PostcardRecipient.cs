/*
 * Sets up one recipient button per animal type. It shows the adult sprite when World reports an
 * adult, and enables the button only when the saved value under the type name is above 1. A click
 * sends the postcard to that animal, using the type name as id and the type as index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostcardRecipient : MonoBehaviour
{
	public Button button;
	public int id;//animal index
	public Image img;
	public Sprite spriteAdult;
	public string animalName;
	public AnimalTypes type;

	private void Start()
	{
		AnimalLifeTypes _lifeType = World.instance.GetAnimalLifeType(type);
		transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		if (_lifeType != AnimalLifeTypes.Null)
		{
			if (_lifeType == AnimalLifeTypes.Adult)
			{
				img.sprite = spriteAdult;
				img.SetNativeSize();
			}
		}
		button.interactable = PlayerPrefs.GetInt(type.ToString(), -1) > 1;
		string _id = type.ToString();
		id = (int)type;
		button.onClick.AddListener(() =>
		{
			PostcardController.instance.SendTo(_id, id);
		});
	}
}
