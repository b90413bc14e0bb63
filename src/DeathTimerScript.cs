/*
 * Each time the object is enabled with a DeathScript, waits the set seconds, then calls death if
 * this component is still enabled.
 */
using System.Collections;
using UnityEngine;

public class DeathTimerScript : MonoBehaviour {
	public float seconds;
	private DeathScript deathScript;

	private IEnumerator coroutineDeath() {
		yield return new WaitForSeconds (seconds);
		if (enabled) {
			deathScript.death ();
		}
	}

	void OnEnable() {
		deathScript = GetComponent<DeathScript> ();
		if (deathScript) {
			StartCoroutine (coroutineDeath ());
		}
	}
}
