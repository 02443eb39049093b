/*
 * Plays the intro clip on the assigned AudioSource, replacing its current clip.
 */
using UnityEngine;

public class IntroSoundController : MonoBehaviour {

    public AudioSource audioPlayer;
    public AudioClip intro;

    public void PlayIntroSound() {
        audioPlayer.clip = intro;
        audioPlayer.Play();
    }

}
