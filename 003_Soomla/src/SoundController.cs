/*
 * Plays all audio and survives scene loads as a singleton. A second instance destroys itself in
 * Awake. Plain one-shots use the shared source with a small random pitch. Spatial, delayed,
 * custom-pitch and looping sounds instead instantiate prefabSound at y 2.2, z -6 and x positionX.
 * A Sounds value indexes sounds, each holding clips picked at random. Looping sources are recorded
 * in loopingSounds by sound name so StopLoopSound can find and destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CustomAudioSource
{
    public AudioSource src;
    public string identifier;
    public GameObject gameObject;
}

public class SoundController : MonoBehaviour
{
	public static SoundController instance;
	public AudioSource source;
	public GameObject prefabSound;
	public Sound[] sounds;
	public List<CustomAudioSource> loopingSounds;

	private void Awake()
	{
		// The first instance wins; later copies are destroyed before they touch instance.
		if ( instance != null && instance != this )
		{
			Destroy( gameObject );
			return;
		}

		instance = this;
		DontDestroyOnLoad( instance );
		// Replaces whatever list was assigned in the inspector with an empty one.
		loopingSounds = new List<CustomAudioSource>();
	}

	public void StopLoopSound(Sounds sound)
	{
		string soundName = sound.ToString();
		CustomAudioSource stoppedSource = null;

		// Only the first matching loop is stopped. The break right after Remove keeps the
		// enumeration from continuing over a changed list.
		foreach (CustomAudioSource loopingSound in loopingSounds)
		{
			if (loopingSound.identifier == soundName)
			{
				loopingSounds.Remove(loopingSound);
				stoppedSource = loopingSound;
				break;
			}
		}

		if (stoppedSource != null)
		{
			Destroy(stoppedSource.src.gameObject);
			Destroy(stoppedSource.gameObject);
		}
	}

	public void StopSourceSound()
	{
		source.Stop();
	}

	public void StopLoopSound(AudioSource src)
	{
		CustomAudioSource stoppedSource = null;

		foreach (CustomAudioSource loopingSound in loopingSounds)
		{
			if (loopingSound.src == src)
			{
				loopingSounds.Remove(loopingSound);
				src.Stop();
				src.volume = 0.0f;
				stoppedSource = loopingSound;
				break;
			}
		}

		if (stoppedSource != null)
		{
			Destroy(stoppedSource.src.gameObject);
			Destroy(stoppedSource.gameObject);
		}
	}

	public AudioSource PlayLoopSound(Sounds sound, bool isSpatial = false, float positionX = 0.0f, float _volume = 1.0f)
	{
		// The sound's clip array must not be empty, or the random pick fails.
		AudioClip clip = sounds[(int)sound].clips[Random.Range(0, sounds[(int)sound].clips.Length)];

		AudioSource source = Instantiate(
			prefabSound, new Vector3(positionX, 2.2f, -6.0f), Quaternion.identity).GetComponent<AudioSource>();

		// The SoundSource auto-destroy is turned off, so the loop lasts until StopLoopSound
		// removes it.
		source.gameObject.GetComponent<SoundSource>().enabled = false;
		// Pitch varies between 0.95 and 1.05 so repeated sounds do not sound identical.
		source.pitch = Random.Range(0.95f, 1.05f);
		source.clip = clip;
		source.Play();
		source.loop = true;
		source.volume = _volume;

		CustomAudioSource loopingSource = new CustomAudioSource();
		
		loopingSource.src = source;
		loopingSource.identifier = sound.ToString();
		
		loopingSounds.Add(loopingSource);

		return source;
	}

	public AudioSource PlaySound(AudioClip clip, bool isSpatial = false, float positionX = 0.0f)
	{
		source.pitch = Random.Range(0.95f, 1.05f);
		source.PlayOneShot(clip);
		return source;
	}

	public AudioSource PlaySound(AudioClip[] clip, bool isSpatial = false, float positionX = 0.0f)
	{
		source.pitch = Random.Range(0.95f, 1.05f);
		source.PlayOneShot(clip[Random.Range(0,clip.Length)]);
		return source;
	}

	public void PlaySoundCustomPitch(AudioClip clip, float _customPitch, float delay = 0.0f, float positionX = 0.0f)
	{
		AudioSource audioSource = Instantiate(prefabSound, new Vector3(positionX, 2.2f, -6.0f), Quaternion.identity).GetComponent<AudioSource>();

		audioSource.pitch = _customPitch;
		audioSource.clip = clip;

		// A delayed source leaves canDestroy unset. SoundSource sets it once playback starts, so
		// the object survives the wait.
		if (delay > 0.0f)
		{
			audioSource.PlayDelayed(delay);
		}
		else
		{
			audioSource.Play();
			audioSource.GetComponent<SoundSource>().canDestroy = true;
		}
	}

	public void PlaySoundCustomPitch(Sounds sound, float _customPitch)
	{
		// The shared source keeps this pitch until the next call that sets it. This overload
		// always plays the sound's first clip.
		source.pitch = _customPitch;
		source.PlayOneShot(sounds[(int) sound].clips[0]);
	}

	public AudioSource PlaySound(
		Sounds sound, float volume = 1.0f, bool isSpatial = false, float positionX = 0.0f, float delay = 0.0f)
	{
		if (isSpatial)
		{
			AudioSource spatialSource = Instantiate(prefabSound, new Vector3(positionX, 2.2f, -6.0f), Quaternion.identity)
				.GetComponent<AudioSource>();
			spatialSource.pitch = Random.Range(0.95f, 1.05f);
			spatialSource.clip = sounds[(int) sound].clips[Random.Range(0, sounds[(int) sound].clips.Length)];

			if (delay > 0.0f)
			{
				spatialSource.PlayDelayed(delay);
			}
			else
			{
				spatialSource.Play();
				spatialSource.GetComponent<SoundSource>().canDestroy = true;
			}

			return spatialSource;
		}
		else
		{
			source.pitch = Random.Range(0.95f, 1.05f);
			// volume scales only this one-shot; the spatial branch above does not use it.
			source.PlayOneShot(sounds[(int) sound].clips[Random.Range(0, sounds[(int) sound].clips.Length)], volume);
			return source;
		}
	}
}
