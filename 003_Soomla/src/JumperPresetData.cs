/*
 * Asset holding one jumper preset: platform prefabs, a gift prefab and icon, popup gift images,
 * and a sky gradient and material. The serialized lists are exposed only as IReadOnlyList, and the
 * other values only through getters.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Game Data/Jumper Preset Data", order = 100)]
public class JumperPresetData : ScriptableObject
{
    [SerializeField] private List<GameObject> platformPrefabs;
    [SerializeField] private GameObject giftPrefab;
    [SerializeField] private Sprite giftIcon;
    [SerializeField] private List<Sprite> popupGiftImages;
    [SerializeField] private Gradient skyGradient;
    [SerializeField] private Material skyMaterial;

    public IReadOnlyList<GameObject> PlatformPrefabs => platformPrefabs;
    public IReadOnlyList<Sprite> PopupGiftImages => popupGiftImages;
    public GameObject GiftPrefab => giftPrefab;
    public Sprite GiftIcon => giftIcon;
    public Gradient SkyGradient => skyGradient;
    public Material SkyMaterial => skyMaterial;
}
