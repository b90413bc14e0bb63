/*
 * Sound-effect singleton with an on/off switch; play() fires one-shot clips only while sound is
 * on.
 */
using UnityEngine;

public class SoundManagerScript : SingletonScript<SoundManagerScript> {

	bool canPlay = true;
	AudioSource audioSource;

	AudioSource AudioSource{
		get { if (!audioSource)
				audioSource = GetComponent<AudioSource> ();
			return audioSource;
		}
	}

	public bool isPlaying{
		get { return canPlay; }
	}

	public override void Awake () {
		base.Awake ();
		if (this) {
		}
	}

	/// <summary>
	/// Only allows sounds again; nothing plays until the next play().
	/// </summary>
	public void startPlaying() {
		canPlay = true;
	}

	public void stopPlaying () {
		// Stops any one-shots currently playing from this source.
		AudioSource.Stop ();
		canPlay = false;
	}

	public void inversePlaying () {
		if (canPlay) {
			stopPlaying ();
		} else {
			startPlaying ();
		}
	}

	public void play (AudioClip audioClip) {
		if (canPlay) {
			AudioSource.PlayOneShot (audioClip);
		}
	}
}
