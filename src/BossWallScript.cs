/*
 * In each LateUpdate, checks whether every listed boss is gone. A null or empty list counts as
 * gone. When they are all gone, it plays the end music and kills this object through its
 * DeathScript.
 */
using UnityEngine;

public class BossWallScript : MonoBehaviour {
	public GameObject[] bosses;
	public AudioClip acEndMusic;

	private DeathScript ds;

	void Start () {
		ds = GetComponent<DeathScript>();
	}

	void LateUpdate () {
		bool endLevel = true;
		if (bosses != null) {
			for (int i = 0; i < bosses.Length; i++) {
				if (bosses[i] != null) {
					endLevel = false;
					break;
				}
			}
		}

		if (endLevel) {
			SingletonScript<MusicManagerScript>.Instance.play(acEndMusic);
			ds.death();
		}
	}
}
