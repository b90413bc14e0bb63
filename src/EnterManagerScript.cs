/*
 * Each time the object is enabled, it waits 1.3 seconds and then asks the panel script's fifoLoad
 * to load the Title scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class EnterManagerScript : MonoBehaviour {
	public PanelFIFOScript pffs;

	void OnEnable() {
		StartCoroutine (coroutineEnter());
	}

	IEnumerator coroutineEnter() {
		yield return new WaitForSeconds (1.3f);
		pffs.fifoLoad ("Title");
	}
}
