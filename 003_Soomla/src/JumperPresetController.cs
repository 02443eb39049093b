/*
 * Picks the level's visual preset by its type and applies its sky material, gift icon and popup
 * gift sprites. Awake builds a type-to-data lookup and falls back to the first preset, so the
 * prefab and gradient properties work even before Init runs. Init then switches to the configured
 * preset and updates the visuals. UpdatePopups chooses popup sprites from the player's portal
 * progress.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class JumperPresetController : MonoBehaviour 
{
    [SerializeField]
    private JumperPresetTypes presetType;

    [Serializable]
    private class JumperPresetWithType
    {
      public JumperPresetData presetData;
      public JumperPresetTypes presetType;
    }

    [SerializeField]
    private System.Collections.Generic.List<JumperPresetWithType> presets;

    private System.Collections.Generic.IDictionary<JumperPresetTypes, JumperPresetData> presetMap;
    private JumperPresetData currentPreset;

    [SerializeField]
    private SkeletonGraphic winPopupFallSkeleton;

    public JumperPresetTypes PresetType {get => presetType;}

    [SerializeField]
    private Image progrssGiftIcon;

    [SerializeField]
    private MeshRenderer skyRenderer;

    [SerializeField]
    private System.Collections.Generic.List<Image> popupGiftImages;

    private void Awake()
    {
      // ToDictionary throws if two entries share a preset type.
      presetMap = 
      presets.ToDictionary
      (
        _k=> _k.presetType,
        _v=> _v.presetData
      );

      // First() throws on an empty list. This entry stays current if Init finds no match.
      currentPreset = presets.First().presetData;
    }

    public System.Collections.Generic.IReadOnlyList<GameObject> PlatformPrefabs { get => currentPreset.PlatformPrefabs;}
    public GameObject GiftPrefab { get => currentPreset.GiftPrefab;}
    
    /// <summary>
    /// Init later overwrites this sprite with the preset's own icon.
    /// </summary>
    public void SetGiftIcon(Sprite _giftIcon)
    {
      progrssGiftIcon.sprite = _giftIcon;
    }

    public Gradient SkyGradient { get => currentPreset.SkyGradient;}
    
    public void Init()
    {
      JumperPresetData preset;
      if(!(presetMap.TryGetValue(presetType, out preset)))
      {
        // An unknown type leaves the first preset current and all visuals unchanged.
        return;
      }

      currentPreset = preset;
      if(presetType == JumperPresetTypes.Portal)
      {
        // Plays on track 0 and loops.
        winPopupFallSkeleton.AnimationState.SetAnimation(0, "SpaceUmbrellaFall", true);
      }

      progrssGiftIcon.sprite = preset.GiftIcon;
      skyRenderer.material = currentPreset.SkyMaterial;
      UpdatePopups(presetType);
    }

    private void UpdatePopups(JumperPresetTypes _preset)
    {
      // This case is checked before the preset type, so any preset shows the portal preset's
      // second popup image and hides the rest of the images.
      if(!PlayerDataManager.Instance.CollectedJumperPortalStar && PlayerDataManager.Instance.PortalState == PortalStates.SpawnStar)
      {
        popupGiftImages.First().sprite = presetMap[JumperPresetTypes.Portal].PopupGiftImages[1];
        
        for (int i = 1; i < popupGiftImages.Count; i++)
        {
          popupGiftImages[i].gameObject.SetActive(false);
        }

        return;
      }

      if(_preset == JumperPresetTypes.Portal)
      {
        var firstGiftImage = popupGiftImages.First();

        if(PlayerDataManager.Instance.PortalState == PortalStates.SpawnEgg)
        {
          firstGiftImage.sprite = currentPreset.PopupGiftImages[0];
          // Multiplies the current sizes, so each pass through this branch enlarges the images
          // again.
          firstGiftImage.rectTransform.sizeDelta *= 1.2f;
          progrssGiftIcon.rectTransform.sizeDelta *= 1.8f;

          for (int i = 1; i < popupGiftImages.Count; i++)
          {
            popupGiftImages[i].gameObject.SetActive(false);
          }

          return;
        }
      }
      else
      {
        for (int i = 0; i < popupGiftImages.Count; i++)
        {
          var img = popupGiftImages[i];
          
          // With three images and two preset sprites, the first two get sprites and the third is
          // hidden. Nothing here re-activates an image.
          if(i  < currentPreset.PopupGiftImages.Count)
          {
            img.sprite = currentPreset.PopupGiftImages[i];
          }
          else
          {
            img.gameObject.SetActive(false);
          }
        }
      }
    }
}
