/*
 * A single persistent music player that crossfades one AudioSource: targetTrack is what should
 * play and track is what is playing. While they agree, Update raises the volume toward 0.6;
 * otherwise it fades down and, at silence, SwitchTrack loads the target. The Main track hands
 * playback to MainGameMusic. A duplicate instance destroys itself in Start.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class MusicController : MonoBehaviour {

	public static MusicController instance;

	public MainGameMusic mainMusic;
	public AudioSource sourceMusic;
	public AudioClip introMusic;
	public AudioClip[] basketball;
	public AudioClip jumper;

	public static Track track;
	public static Track targetTrack;
	private float fade;
	private float nextSongTimer;
	private int currentBasketballSound;
	
	void Awake() {
		
	}

	void Start() {
		currentBasketballSound = 0;
		// Duplicates are removed in Start, so a second copy still runs its own Awake.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		mainMusic.gameObject.SetActive(false);
		instance.PlayIntroMusic();
	}
	
	public void ActivateMainTrack () {
		// Only sets the target; the switch happens once Update has faded the current clip to
		// silence.
		targetTrack = Track.Main;
	}

	public void ActivateIntroMusic() {
		targetTrack = Track.Intro;
	}
	
	public void DisableMainTrack () {
		targetTrack = Track.None;
		track = Track.None;
		mainMusic.FadeOut();
	}

	public void PlayMaskSoundtrack () {
		
	}

	public void PlayDrawingSoundtrack () {
		
	}

	public void PlayJumperSoundtrack () {
		targetTrack = Track.Jumper;
		sourceMusic.clip = jumper;
		sourceMusic.Play();
	}

	public void PlayIntroMusic () {
		targetTrack = Track.Intro;
		sourceMusic.clip = introMusic;
		sourceMusic.Play();
	}

	public void PlayBasketballSoundtrack () {
		// Clips rotate round-robin: with three clips the order is 0, 1, 2, 0.
		track = targetTrack = Track.Basketball;
		sourceMusic.clip = basketball[currentBasketballSound];
		sourceMusic.Play();
		currentBasketballSound++;
		if (currentBasketballSound >= basketball.Length) {
			currentBasketballSound = 0;
		}
	}

	void Update () {
		nextSongTimer -= Time.deltaTime;
		if (nextSongTimer <= 0f) {
			nextSongTimer = Random.Range(200f, 4f * 60f);
		}
		// Example: from silence, the volume climbs by deltaTime and reaches the 0.6 cap after
		// about 0.6 s.
		if (track == targetTrack && targetTrack != Track.None) {
			fade += Time.deltaTime;
		} else {
			fade -= Time.deltaTime;
			if(fade <= 0f) {
				SwitchTrack(targetTrack);
			}
		}
		fade = Mathf.Clamp(fade, 0f, 0.6f);
		sourceMusic.volume = fade;
	}
	
	private void SwitchTrack(Track _track) {
		// track is set first, and the Play methods below reassign targetTrack, so the two agree
		// afterward and Update fades the new clip in.
		track = targetTrack;
		switch(_track) {
			case Track.Basketball:
				PlayBasketballSoundtrack();
			break;
			case Track.Jumper:
				PlayJumperSoundtrack();
			break;
			case Track.Drawing:
				PlayDrawingSoundtrack();
			break;
			case Track.Mask:
				PlayMaskSoundtrack();
			break;
			case Track.None:
				sourceMusic.Stop();
				sourceMusic.clip = null;
			break;
			case Track.Intro:
				PlayIntroMusic();
			break;
			case Track.Main:
                mainMusic.gameObject.SetActive(true);
				mainMusic.FadeIn();
				sourceMusic.Stop();
				sourceMusic.clip = null;
				// Both end as None, so each later frame fades to zero and calls the None case,
				// keeping sourceMusic stopped while MainGameMusic plays.
				targetTrack = Track.None;
				track = Track.None;
				break;
		}
	}
}
