/*
 * Mixes animal skins into a new runtime skin. NextBaseAnimal, NextCombineAnimal and
 * ChangeBaseAnimal put named skins from the AnimalSkin enum onto the base and combine preview
 * skeletons, and the Next methods also put them onto donorA and donorB. Combine then builds a skin
 * for skeletonAnimation: donorA's skin is the starting point, slots whose names match a
 * switched-on toggle take the combine animal's attachment, and the other slots take the base
 * animal's. Reset puts skeletonAnimation back on the bear skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using System;

public class CustomAnimal : MonoBehaviour
{
    public Text baseAnimalText;
    public Text combineAnimalText;
    public List<Toggle> slotFilterToggle;
    public List<string> slotFilter;
    public SkeletonAnimation skeletonAnimation, baseAnimal, combineAnimal, donorA, donorB;
    private Skin generatedSkin;
    /// <summary>
    /// Cycle positions for the Next methods; each holds the index that the next call will use.
    /// </summary>
    private int baseAnimalNum, combineAnimalNum;

    public void NextCombineAnimal()
    {
        // The counter is used and then incremented, so indices 0 to 16 are shown in turn, and the
        // call after index 16 starts again at 0.
        if(combineAnimalNum >= 17)
        {
            combineAnimalNum = 0;
        }
        string _animal = GetAnimalKindByIndex(combineAnimalNum);
        donorB.skeleton.SetSkin(_animal);
        combineAnimal.skeleton.SetSkin(_animal);
        // SetSlotsToSetupPose drops attachments left over from the previous skin so the new skin's
        // attachments show, and Update(0f) reapplies the animation without advancing time.
        combineAnimal.skeleton.SetSlotsToSetupPose();
        combineAnimal.Update(0f);
        combineAnimalText.text = "Base Animal: " + _animal;
        combineAnimalNum++;
    }

    public void NextBaseAnimal()
    {
        if (baseAnimalNum >= 17)
        {
            baseAnimalNum = 0;
        }
        string _animal = GetAnimalKindByIndex(baseAnimalNum);
        donorA.skeleton.SetSkin(_animal);
        baseAnimal.skeleton.SetSkin(_animal);
        baseAnimal.skeleton.SetSlotsToSetupPose();
        baseAnimal.Update(0f);
        baseAnimalText.text = "Base Animal: " + _animal;
        baseAnimalNum++;
    }

    public void Combine()
    {
        // A fresh skin is made on each call, so attachments from an earlier Combine don't carry
        // over.
        generatedSkin = new Skin("generatedSkin");
        generatedSkin.AddSkin(donorA.skeleton.Skin ?? donorA.skeleton.Data.DefaultSkin);  //This base skin is the main skin that has the default attachments pointed at image sources
        // Toggle GameObject names are the slot names to take from the combine animal; the list is
        // rebuilt from the toggles' current state on every call.
        slotFilter = new List<string>();
        foreach (Toggle _toggle in slotFilterToggle)
        {
            if (_toggle.isOn == true)
            {
                slotFilter.Add(_toggle.name);
            }
        }
        // Only slots that currently show an attachment on skeletonAnimation are replaced. The
        // attachment is looked up under the slot's own name, and the slot index found on the
        // source skeleton is used as is on the generated skin, so these skeletons need the same
        // slot order. SetAttachment replaces whatever donorA's skin held under the same slot and
        // name.
        foreach (Slot slot in skeletonAnimation.skeleton.Slots)
        {
            if (slot.Attachment != null)
            {
                bool foundMatch = false;
                foreach (string str in slotFilter)
                {
                    if(str == slot.Data.Name)
                    {
                        foundMatch = true;
                        break;
                    }
                }
                if (foundMatch == false)
                {
                    int slotIndex = baseAnimal.skeleton.FindSlotIndex(slot.Data.Name);
                    Attachment genericAttachment = baseAnimal.skeleton.GetAttachment(slotIndex, slot.Data.Name);
                    if (genericAttachment != null)
                    {
                        generatedSkin.SetAttachment(slotIndex, slot.Data.Name, genericAttachment);
                    }
                }
                else
                {
                    // For a chosen slot the combine animal's attachment is used, with the base
                    // animal's as the fallback when the combine skin has none there. If neither
                    // has one, donorA's entry stays.
                    int slotIndex = combineAnimal.skeleton.FindSlotIndex(slot.Data.Name);
                    Attachment genericAttachment = combineAnimal.skeleton.GetAttachment(slotIndex, slot.Data.Name);
                    if (genericAttachment != null)
                    {
                        generatedSkin.SetAttachment(slotIndex, slot.Data.Name, genericAttachment);
                    }
                    else
                    {
                        slotIndex = baseAnimal.skeleton.FindSlotIndex(slot.Data.Name);
                        genericAttachment = baseAnimal.skeleton.GetAttachment(slotIndex, slot.Data.Name);
                        if (genericAttachment != null)
                        {
                            generatedSkin.SetAttachment(slotIndex, slot.Data.Name, genericAttachment);
                        }
                    }
                }
            }
        }
        skeletonAnimation.skeleton.SetSkin(generatedSkin);
        skeletonAnimation.skeleton.SetSlotsToSetupPose();
        skeletonAnimation.Update(0f);
    }

    public void ChangeBaseAnimal()
    {
        // Random.Range with int arguments excludes the upper bound, so this picks an index from 0
        // to 17.
        string _animal = GetAnimalKindByIndex(UnityEngine.Random.Range(0,18));
        baseAnimal.skeleton.SetSkin(_animal);
        baseAnimal.skeleton.SetSlotsToSetupPose();
        baseAnimal.Update(0f);
        baseAnimalText.text = "Change Base To: " + _animal;
    }

    public void Reset()
    {
        //This will remove the attachments applied from the current skin, and prepare to set the skeleton with a new skin
        skeletonAnimation.skeleton.SetSkin("bear");//Set a skin by name.
        skeletonAnimation.skeleton.SetSlotsToSetupPose();//Use the pose from setup pose.
        skeletonAnimation.Update(0f);
    }

    public static String GetAnimalKindByIndex(int _index)
    {
        // Enum.GetNames lists the AnimalSkin names in order of their values; an index past the end
        // makes GetValue throw IndexOutOfRangeException.
        Array _enumArray = Enum.GetNames(typeof(AnimalSkin));
        return _enumArray.GetValue(_index) as String;
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
