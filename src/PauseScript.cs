/*
 * Toggles pause on the Start input: it shows or hides this object's sprite, sets timeScale to 0 or
 * 1, plays the button sound and shows the options child only while paused.
 */
using System.Collections;
using UnityEngine;

public class PauseScript : MonoBehaviour {
	private bool paused;
	private SpriteRenderer sr;

	public AudioClip acButton;

	private OptionsForPlatformScript ofps;

	private bool inputDelay;

	void Start () {
		sr = GetComponent<SpriteRenderer>();
		// The options child is found while it is still active, then hidden until the first pause.
		ofps = GetComponentInChildren<OptionsForPlatformScript> ();
		ofps.gameObject.SetActive(false);
    }

	void OnEnable() {
		inputDelay = false;
    }

	IEnumerator coroutineInputDelay() {
        inputDelay = true;

		float waitTimeBorder = Time.realtimeSinceStartup + 1.0f;
		yield return new WaitWhile(() => Time.realtimeSinceStartup < (waitTimeBorder));

		inputDelay = false;
    }
	
	void Update () {
		if (!inputDelay) {
			if(SingletonScript<InputManagerScript>.Instance.Startb) {
				paused = !paused;
				StartCoroutine(coroutineInputDelay());

				sr.enabled = paused;
				// A timeScale of 0 halts physics and scaled-time waits elsewhere, such as the shot
				// cooldown.
				Time.timeScale = (paused == true ? 0 : 1);

				if (acButton) {
					SingletonScript<SoundManagerScript>.Instance.play(acButton);
				}

				if(ofps) {
					ofps.gameObject.SetActive(paused);
					// reset runs both when pausing and when unpausing.
					ofps.reset();
                }
				
			}

		}
	}
}
