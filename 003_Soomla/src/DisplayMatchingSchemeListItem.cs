/*
 * Shows one recipe row of the matching scheme: two input animals and their result, as Spine
 * graphics. Each graphic is switched to the skin named after its animal type. It is drawn at half
 * opacity when World reports that skin as inactive.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class DisplayMatchingSchemeListItem : DisplayBase
{
    public SkeletonGraphic spineObject1;
    public SkeletonGraphic spineObject2;
    public SkeletonGraphic spineResult;

    public AnimalTypes type1;
    public AnimalTypes type2;
    public AnimalTypes result;

    void Start()
    {
        
    }

    public void Init()
    {
        // Builds the skeleton only when none exists yet, so Init can run again without rebuilding
        // it.
        if (spineObject1.Skeleton == null)
        {
            spineObject1.Initialize(false);
        }

        if (spineObject2.Skeleton == null)
        {
            spineObject2.Initialize(false);
        }

        if (spineResult.Skeleton == null)
        {
            spineResult.Initialize(false);
        }

        
        spineObject1.Skeleton.SetSkin(type1.ToString());
        // Resets the slots to the setup pose so that the attachments of the newly set skin appear.
        spineObject1.Skeleton.SetSlotsToSetupPose();
        spineObject1.color = World.instance.IsSkinActive(type1.ToString()) ? Color.white : new Color(1,1,1,0.5f);
        
        spineObject2.Skeleton.SetSkin(type2.ToString());
        spineObject2.Skeleton.SetSlotsToSetupPose();
        spineObject2.color = World.instance.IsSkinActive(type2.ToString()) ? Color.white : new Color(1,1,1,0.5f);
        
        spineResult.Skeleton.SetSkin(result.ToString());
        spineResult.Skeleton.SetSlotsToSetupPose();
        spineResult.color = World.instance.IsSkinActive(result.ToString()) ? Color.white : new Color(1,1,1,0.5f);
        
    }
}
