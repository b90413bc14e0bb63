/*
 * Handles an object's death: it spawns a blast, removes the object, and plays a sound, optionally
 * on any collision. A global object records its name in usedGlobalsNames when it dies. At the next
 * scene start, that record removes the object at once, so it stays gone.
 */
using UnityEngine;

public class DeathScript : MonoBehaviour {
	public GameObject blast;
	public bool deathWhenCollide;
	public bool noDestroy;
	public bool disableInsteadDestroy;
	public bool global;
	public AudioClip deathSound;

	protected virtual void Start () {
		if (global) {
			for(int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
				if (SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i].Equals(gameObject.name)) {
					SingletonScript<PoolManagerScript>.Instance.destroy(gameObject);
					break;
				}
			}
		}
	}

	public virtual void death() {
		if (blast) {
			SingletonScript<PoolManagerScript>.Instance.create(blast, transform.position, Quaternion.identity);
		}

		// With noDestroy set, the blast and sound still happen, but the object stays and no name
		// is recorded.
		if (!noDestroy) {
			if (global) {
				for(int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
					// The name takes the first slot holding string.Empty. If no slot is free, the
					// name is not recorded.
					if (SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i].Equals(string.Empty)) {
						SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i] = gameObject.name;
						break;
					}
				}
			}
			if (disableInsteadDestroy) {
				gameObject.SetActive(false);
			} else {
				SingletonScript<PoolManagerScript>.Instance.destroy(gameObject);
			}
		}

		if (deathSound) {
			SingletonScript<SoundManagerScript>.Instance.play(deathSound);
		}
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if (deathWhenCollide) {
			death();
		}
	}
}
