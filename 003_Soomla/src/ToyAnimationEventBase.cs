/*
 * An empty component base class; ToyAnimationEventSkate derives from it.
 */
using UnityEngine;

public class ToyAnimationEventBase : MonoBehaviour
{
}
