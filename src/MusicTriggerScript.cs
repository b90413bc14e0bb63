/*
 * Asks the music manager to fade to audioClip, after fadeWait, when the player enters.
 */
using UnityEngine;

public class MusicTriggerScript : MonoBehaviour {

	public AudioClip audioClip;
	public float fadeWait;
	public bool once = true;

	void OnTriggerEnter2D (Collider2D collider){
		if (audioClip && collider.gameObject.GetComponent<PlayerMoveScript>()) {
			MusicManagerScript.Instance.playFIFO(audioClip,fadeWait);
			if (once) {
				// Deactivating the object stops any later entry from retriggering the music.
				gameObject.SetActive(false);
			}
		}
	}

}
