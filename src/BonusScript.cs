/*
 * Describes a pickup: its kind, its sound, and whether it was placed in the level rather than
 * spawned. A placed pickup is pinned in place at start: its body stops moving under physics, its
 * despawn timer is turned off, and its solid parts are switched off. Only its trigger colliders
 * stay active.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {
	public enum BonusType {Lives1, Lives2, MaxLives1, CardShot0, CardShot1, CardShot2, CardShot3, CardShot4, Score, Key, BigLive};

	public BonusType type;
	public bool onLevel;
	public AudioClip audioClip;
	public BonusSetScript bssParent;

	void Start () {
		if (onLevel) {
			GetComponent<Rigidbody2D>().isKinematic = true;
			GetComponent<DeathTimerBlinkScript>().enabled = false;

			OneWayEffectorScript oneWayEffectorScript = GetComponentInChildren<OneWayEffectorScript>();
			if (oneWayEffectorScript) {
				oneWayEffectorScript.gameObject.SetActive(false);
			}
			
			BoxCollider2D[] bc2ds = GetComponentsInChildren<BoxCollider2D>();
			foreach(BoxCollider2D bc2d in bc2ds) {
				if (!bc2d.isTrigger) {
					bc2d.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Plays the pickup sound through the sound manager, but only when a clip is assigned.
	/// </summary>
	public void playSound() {
		if (audioClip) {
			SingletonScript<SoundManagerScript>.Instance.play(audioClip);
		}
	}
}
