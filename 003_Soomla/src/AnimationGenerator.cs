/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

public class AnimationGenerator : MonoBehaviour
{

}
