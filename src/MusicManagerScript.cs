/*
 * Music singleton with a global on/off switch, an immediate play() and a cross-fade queue.
 * playFIFO only records the next clip and pause; a coroutine started on enable checks every 0.2 s,
 * fading the current clip out by fadeStep per tick, pausing, switching clips and then fading back
 * up. Stopping music through canPlay also freezes the fade loop.
 */
using UnityEngine;
using System.Collections;

public class MusicManagerScript : SingletonScript<MusicManagerScript> {

	public float fadeStep = 0.1F;

	/// <summary>
	/// Clip waiting to be faded in; null when nothing is queued.
	/// </summary>
	AudioClip audioClipNew;
	bool canPlay = true;
	AudioSource audioSource;
	float fadePause;

	/// <summary>
	/// Looks up the AudioSource lazily on first use.
	/// </summary>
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

	void OnEnable() {
		StartCoroutine (coroutineFIFO ());
	}

	public void startPlaying() {
		canPlay = true;
		AudioSource.Play ();
	}

	public void stopPlaying () {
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

	/// <summary>
	/// Clears any queued clip so the fade coroutine does not replace this clip, then plays at full
	/// volume if music is on.
	/// </summary>
	public void play (AudioClip ac) {
		audioClipNew = null;
		AudioSource.Stop ();
		AudioSource.clip = ac;
		AudioSource.volume = 1f;
		if (canPlay) {
			AudioSource.Play ();
		}
	}

	public AudioClip getClip() {
		return AudioSource ? AudioSource.clip : null;
	}

	public void playFIFO (AudioClip ac, float fadePause) {
		this.fadePause = fadePause;
		audioClipNew = ac;
	}

	/// <summary>
	/// With fadeStep 0.1 and a 0.2 s tick, a clip at volume 1 fades out over about ten ticks,
	/// roughly 2 s, before the pause and switch.
	/// </summary>
	IEnumerator coroutineFIFO () {
		while (true) {
			if (canPlay && AudioSource != null) {
				// With no clip loaded yet, the queued one starts straight away at the current
				// volume.
				if (AudioSource.clip == null && audioClipNew != null) {
					AudioSource.clip = audioClipNew;
					if (canPlay) {
						AudioSource.Play ();
					}
				} else if (AudioSource.clip != null && audioClipNew != null) {
					if (AudioSource.clip != audioClipNew) {
						if (AudioSource.volume > 0.01f) {
							AudioSource.volume -= fadeStep;
						} else {
							AudioSource.Stop ();
							yield return new WaitForSeconds (fadePause);
							// play() may clear the queue during the pause; the loop then restarts
							// without switching.
							if (audioClipNew == null) {
								continue;
							}
							AudioSource.clip = audioClipNew;
							if (canPlay) {
								AudioSource.Play ();
							}
						}
					} else {
						// Once the queued clip is playing, later ticks raise the volume back
						// towards 1, starting near zero after a switch.
						if (AudioSource.volume < 1f) {
							AudioSource.volume += fadeStep;
						}
					}
				}
			}
			yield return new WaitForSeconds (0.2f);
		}
	}
}
