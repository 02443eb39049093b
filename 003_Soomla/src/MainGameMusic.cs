/*
 * Keeps three groups of music sources (garden, room and beach) alive across scene loads and fades
 * them together. Each MusicAndVolume pairs its sources with a volume that serves as the fade
 * ceiling and the resting level. FadeIn and FadeOut stop any running fade before starting, and do
 * nothing while the object is inactive. Beach sources can be dropped to 0.3 and brought back to
 * their group volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class MusicAndVolume {

    [SerializeField]
    private List<AudioSource> sources;
    public List<AudioSource> Sources {
        get { return sources; }
    }

    public float Volume {
        get { return volume; }
    }

    [SerializeField]
    private float volume = 1f;
}


public class MainGameMusic : MonoBehaviour {

    private WaitForEndOfFrame frame = new WaitForEndOfFrame();

    [SerializeField]
    private MusicAndVolume gardenMusic;
    [SerializeField]
    private MusicAndVolume roomMusic;
    [SerializeField]
    private MusicAndVolume beachMusic;

    /// <summary>
    /// Filled once in Awake, in the order garden, room, beach.
    /// </summary>
    private List<MusicAndVolume> allSources = new List<MusicAndVolume>();

    void Awake() {
        allSources.Add(gardenMusic);
        allSources.Add(roomMusic);
        allSources.Add(beachMusic);
        DontDestroyOnLoad(gameObject);
    }

    public void FadeIn() {
        if (gameObject.activeSelf) {
            // Stopping the other fade first keeps two fades from fighting over the same volumes.
            StopAllCoroutines();
            StartCoroutine(FadeInRoutine());
        }
    }

    public void FadeOut() {
        if (gameObject.activeSelf) {
            StopAllCoroutines();
            StartCoroutine(FadeOutRoutine());
        }
    }

    public void DecreaseBeachMusicVolume() {
        for (int i = 0; i < beachMusic.Sources.Count; i++) {
            beachMusic.Sources[i].volume = .3f;
        }
    }

    public void ResetBeachMusicVolume() {
        for (int i = 0; i < beachMusic.Sources.Count; i++) {
            beachMusic.Sources[i].volume = beachMusic.Volume;
        }
    }

    /// <summary>
    /// Every source restarts from silence, then gains deltaTime per frame, capped at its group
    /// Volume, for about one second. Example: with Volume 0.5, a source reaches 0.5 after roughly
    /// half a second and holds there.
    /// </summary>
    private IEnumerator FadeInRoutine() {
        float timer = 0f;
        for (int i = 0; i < allSources.Count; i++) {
            for (int p = 0; p < allSources[i].Sources.Count; p++) {
                allSources[i].Sources[p].volume = 0f;
                allSources[i].Sources[p].Play();
            }
        }
        while (timer < 1f) {
            timer += Time.deltaTime;
            if (timer > 1f) {
                timer = 1f;
            }
            for (int i = 0; i < allSources.Count; i++) {
                for (int p = 0; p < allSources[i].Sources.Count; p++) {
                    allSources[i].Sources[p].volume = Mathf.Clamp(allSources[i].Sources[p].volume + Time.deltaTime, 0f, allSources[i].Volume);
                }
            }
            yield return frame;
        }
    }

    /// <summary>
    /// Volumes drop by deltaTime per frame for about one second, so a source at 1 reaches 0.
    /// </summary>
    private IEnumerator FadeOutRoutine() {
        float timer = 0f;
        while (timer < 1f) {
            timer += Time.deltaTime;
            if (timer > 1f) {
                timer = 1f;
            }
            for (int i = 0; i < allSources.Count; i++) {
                for (int p = 0; p < allSources[i].Sources.Count; p++) {
                    allSources[i].Sources[p].volume = Mathf.Clamp(allSources[i].Sources[p].volume - Time.deltaTime, 0f, allSources[i].Volume);
                }
            }
            yield return frame;
        }
        // Once silent, each source is stopped and its volume reset to the group level, ready for
        // the next play.
        for (int i = 0; i < allSources.Count; i++) {
            for (int p = 0; p < allSources[i].Sources.Count; p++) {
                allSources[i].Sources[p].Stop();
                allSources[i].Sources[p].volume = allSources[i].Volume;   
            }
        }
    }
}
