/*
 * Serializable pairing of a name with a set of audio clips.
 */
using UnityEngine;

[System.Serializable]
public class Sound {
    public string name;
    public AudioClip[] clips;
}
