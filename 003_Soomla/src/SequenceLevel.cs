/*
 * Serializable settings for one level, with animal, jump and coin counts.
 */
using UnityEngine;

[System.Serializable]
public class SequenceLevel
{
    public int animalCount;
    public int jumpCount;
    public int coins;
}
