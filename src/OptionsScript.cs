/*
 * Vertical menu controller: it collects the OptionScript children, moves a cursor between enabled
 * entries with a short delay between moves, and blinks the selected entry. Pressing Shot, or Start
 * when allowed, runs the selected entry's action; its return value is stored in neverUsed, so an
 * action that returns true stops all further menu input. Timing uses real time.
 */
using UnityEngine;
using System.Collections;

public class OptionsScript : MonoBehaviour {

	public GameObject goCursor;
	public bool allowStartToShot = false;

	/// <summary>
	/// Filled in Start, in the order GetComponentsInChildren returns.
	/// </summary>
	OptionScript[] optionScripts;
	int currentOption;
	bool inputDelay;
	/// <summary>
	/// Blocks all input until the first Update has placed the cursor, and again after an action
	/// returns true.
	/// </summary>
	bool neverUsed = true;
	public AudioClip acOptionChange;
	public AudioClip acOptionPress;
	bool firstUpdateDone = false;

	void Start() {
		OptionScript[] oss = GetComponentsInChildren<OptionScript> ();
		optionScripts = new OptionScript[oss.Length];
		for (int i = 0; i < oss.Length; i++) {
			optionScripts [i] = oss [i];
		}
	}

	/// <summary>
	/// Blinks the selected entry off for 0.1 s and on for 0.4 s using real time. The renderer is
	/// fetched again each cycle, so the blink follows the cursor.
	/// </summary>
	IEnumerator coroutineOptionBlink () {
		SpriteRenderer srCurrent = null;
		SpriteRenderer srCursor = null;
		float waitTimeBorder;
		while (true) {
			if (optionScripts != null && optionScripts [currentOption] != null) {
				srCurrent = optionScripts [currentOption].GetComponent<SpriteRenderer> (); 
			}
			if (goCursor != null) {
				srCursor = goCursor.GetComponent<SpriteRenderer> (); 
			}
			// The entry is hidden only when the cursor also has a renderer.
			if (srCurrent && srCursor) {
				srCurrent.enabled = false;
			}
			waitTimeBorder = Time.realtimeSinceStartup + 0.1f;
			yield return new WaitWhile (() => Time.realtimeSinceStartup < waitTimeBorder);
			if (srCurrent) {
				srCurrent.enabled = true;
			}
			waitTimeBorder = Time.realtimeSinceStartup + 0.4f;
			yield return new WaitWhile (() => Time.realtimeSinceStartup < waitTimeBorder);
		}
	}

	void OnEnable() {
		// Clears the delay flag because a delay coroutine stopped while disabled would never reset
		// it.
		inputDelay = false;
		StartCoroutine (coroutineOptionBlink ());
	}

	/// <summary>
	/// Selects the first entry, turns every entry renderer back on so none is left hidden by the
	/// blink, and moves the cursor to it.
	/// </summary>
	public void reset () {
		currentOption = 0;
		if (optionScripts != null) {
			foreach (OptionScript optionScript in optionScripts) {
				optionScript.gameObject.GetComponent<SpriteRenderer> ().enabled = true;
			}
			if (optionScripts [currentOption] != null) {
				goCursor.transform.position = new Vector3 (goCursor.transform.position.x, optionScripts [currentOption].transform.position.y, goCursor.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Keeps navigation blocked for the given real-time seconds.
	/// </summary>
	IEnumerator coroutineInputDelay(float seconds) {
		inputDelay = true;
		float waitTimeBorder = Time.realtimeSinceStartup + seconds;
		yield return new WaitWhile (() => Time.realtimeSinceStartup < waitTimeBorder);
		inputDelay = false;
	}

	/// <summary>
	/// Searches from the target index for an enabled entry, going backwards when moving up and
	/// forwards otherwise, wrapping both ways. With three entries at 0 and target -1, the indices
	/// tried are (-1+3-i)%3 = 2, 1, 0. With current 2 and target 3 they are 0, 1, 2. If no entry is
	/// enabled, nothing moves.
	/// </summary>
	void go(int targetOptionIndex) {
		if (optionScripts != null) {
			for (int i = 0; i < optionScripts.Length; i++) {
				int iCycle = (targetOptionIndex + 
					(targetOptionIndex < currentOption ? 
						optionScripts.Length - i : 
						i) ) % optionScripts.Length;
				if (optionScripts [iCycle] != null && optionScripts [iCycle].isEnabled) {
					goCursor.transform.position = new Vector3 (goCursor.transform.position.x, 
						optionScripts [iCycle].transform.position.y, goCursor.transform.position.z);
					currentOption = iCycle;
					break;
				}
			}
		}
	}

	void Update () {
		if (!firstUpdateDone) {
			// Places the cursor on the first enabled entry before any input is accepted.
			go (0);
			neverUsed = false;
			firstUpdateDone = true;
		}
		if (!neverUsed) {
			if (!inputDelay) {
				// On mobile, left and right also move up and down.
				if (SingletonScript<InputManagerScript>.Instance.Up || (SingletonScript<InputManagerScript>.Instance.Left && SingletonScript<GameManagerScript>.Instance.appType == GameManagerScript.AppType.MOBILE)) {
					go (currentOption - 1);
					StartCoroutine (coroutineInputDelay (0.2f));
					if (acOptionChange) {
						SingletonScript<SoundManagerScript>.Instance.play (acOptionChange);
					}
				}
				if (SingletonScript<InputManagerScript>.Instance.Down || (SingletonScript<InputManagerScript>.Instance.Right && SingletonScript<GameManagerScript>.Instance.appType == GameManagerScript.AppType.MOBILE)) {
					go (currentOption + 1);
					StartCoroutine (coroutineInputDelay (0.2f));
					if (acOptionChange) {
						SingletonScript<SoundManagerScript>.Instance.play (acOptionChange);
					}
				}
			}
			// Runs even while the navigation delay is active.
			if (SingletonScript<InputManagerScript>.Instance.Shot || (allowStartToShot && SingletonScript<InputManagerScript>.Instance.Startb)) {
				// A true result stops further input; scene-loading actions return true.
				neverUsed = optionScripts [currentOption].action ();
				if (acOptionPress) {
					SingletonScript<SoundManagerScript>.Instance.play (acOptionPress);
				}
			}
		}
	}
}
