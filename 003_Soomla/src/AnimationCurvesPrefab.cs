/*
 * Returns the inspector-assigned curve at the index equal to the AnimationCurves enum value, so
 * the array order must match the enum order.
 */
using UnityEngine;

public class AnimationCurvesPrefab : MonoBehaviour
{
    public AnimationCurve[] animationCurves;

    public AnimationCurve GetCurveByType(AnimationCurves _type)
    {
        return animationCurves [(int)_type];
    }

}
