/*
 * Full-screen fade panel: fifoLoad triggers the fade-out animation and loads the named scene after
 * LOAD_WAIT_SECONDS.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class PanelFIFOScript : MonoBehaviour {

	/// <summary>
	/// Delay before the scene load; WaitForSeconds uses scaled time, so the load waits longer when
	/// timeScale is below 1.
	/// </summary>
	public static float LOAD_WAIT_SECONDS = 1;

	Animator anim;

	public void Start () {
		// Turns the panel image on when the scene starts.
		GetComponent<Image> ().enabled = true;
		anim = GetComponent<Animator> ();
	}

	public void fadeOut () {
		anim.SetTrigger ("fadeOut");
	}

	public void fadeIn () {
		anim.SetTrigger ("fadeIn");
	}

	public void fifoLoad(string levelName) {
		fadeOut ();
		StartCoroutine (pendingLevelLoad (levelName));
	}

	IEnumerator pendingLevelLoad (string levelName) {
		yield return new WaitForSeconds (LOAD_WAIT_SECONDS);
		SceneManager.LoadScene(levelName);
	}
}
