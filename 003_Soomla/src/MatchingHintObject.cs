/*
 * Holds the three sprite slots that PopupMatchingHint fills with a hint's two inputs and its
 * result.
 */
using UnityEngine;
using UnityEngine.UI;
public class MatchingHintObject : DisplayBase
{
    public SpriteRenderer animal1;
    public SpriteRenderer animal2;
    public SpriteRenderer result;
}
