/*
 * While enabled, counts down to the object's death. It starts blinking after three quarters of
 * seconds and calls death when the time is up. Example: with 8 seconds, blinking starts at 6 and
 * death comes at 8. Each step is skipped if the component was disabled in the meantime, as
 * BonusScript does for pickups placed in the level.
 */
using UnityEngine;
using System.Collections;

public class DeathTimerBlinkScript : MonoBehaviour {
	public float seconds;
	public BlinkParamsScript blinkParamsScript;

	private DeathScript deathScript;
	private BlinkScript blinkScript;

	IEnumerator coroutineDeathBlink() {
		yield return new WaitForSeconds(seconds - seconds/4);
		if (enabled) {
			blinkScript.startBlinking(blinkParamsScript);
		}
		yield return new WaitForSeconds(seconds/4);
		if (enabled) {
			deathScript.death();
		}
	}

	void OnEnable () {
		deathScript = GetComponent<DeathScript>();
		blinkScript = GetComponent<BlinkScript>();

		if (deathScript) {
			StartCoroutine(coroutineDeathBlink());
		}
	}
}
