using UnityEngine;

// Simple object for holding a bunch of sounds that can either be specified or randomized during playback
public class SoundGroup : MonoBehaviour
{
	public AudioClip[] clips;
	public bool specialTrack = false;

	private float fadeDuration = 0.5f;
	private float fadeStart;
	private bool fadingOut = false;

	// Use this for initialization
	void Start ()
	{
		// Store if this is special track so it can override normal music
		if(specialTrack && SoundManager.soundManager)
		{
			SoundManager.soundManager.specialTrack = this;
			SoundManager.soundManager.PlaySpecialSong();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Handle fading out the volume when stopped
		if(fadingOut && audio.isPlaying)
		{
			// A linear fade from 1 to 0 over fadeDuration. It only advances while the audio is
			// still playing.
			float newVolume = 1.0f - Mathf.Clamp01((Time.time - fadeStart) / fadeDuration);
			audio.volume = newVolume;

			// Stop and end fading when no volume left
			if(newVolume <= 0.0f)
			{
				audio.Stop();
				fadingOut = false;
			}
		}
	}

	void OnDestroy()
	{
		// If special track is destroyed, remove the reference from manager
		if(SoundManager.soundManager && SoundManager.soundManager.specialTrack == this)
		{
			SoundManager.soundManager.specialTrack = null;
		}
	}

	public void PlayClip()
	{
		if(clips.Length == 0)
			return;

		// The integer upper bound is exclusive, so any clip can be picked.
		int randInd = Random.Range(0, clips.Length);

		audio.PlayOneShot(clips[randInd]);
	}

	public void PlayClip(int index)
	{
		if(index < 0 || index >= clips.Length)
			return;

		audio.PlayOneShot(clips[index]);
	}

	public void PlayLooping(int index)
	{
		if(index < 0 || index >= clips.Length)
			return;

		audio.clip = clips[index];
		// The only place volume returns to 1 after a fade.
		audio.volume = 1;
		// Cancels a pending fade, so StopPlaying followed by PlayLooping on the same group cuts
		// straight to the new clip.
		fadingOut = false;
		audio.Play();
	}

	// To be called when level loads/ends
	// Fades out any playing sound
	public void StopPlaying()
	{
		// Does nothing if the group is already silent.
		if(audio.isPlaying)
		{
			fadeStart = Time.time;
			fadingOut = true;
		}
	}
}
