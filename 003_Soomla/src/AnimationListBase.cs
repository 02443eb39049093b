/*
 * Base for animation lists: subclasses override Init to build a controller, keep it in actions and
 * return it; the base returns null.
 */
using Spine.Unity;
using UnityEngine;

public class AnimationListBase : MonoBehaviour
{
    [HideInInspector]
    public SpineAnimationsController actions;

    public virtual SpineAnimationsController Init() {
        return null;
    }
}
