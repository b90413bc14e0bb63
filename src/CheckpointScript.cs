/*
 * Marks a checkpoint as used and auto-saves the first time the player touches it. At start, the
 * checkpoint shows as used if its object name is already stored in the game manager's
 * usedGlobalsNames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckpointScript : MonoBehaviour {
	public GameObject goRespawnPoint;

	private bool used;
	private Animator animator;
	public AudioClip audioClip;

	void Start () {
		animator = GetComponent<Animator>();
		for(int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
			if (SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i].Equals(gameObject.name)) {
				used = true;
				animator.SetBool("used", used);
				break;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collider) {
		if (!used && collider.gameObject.GetComponent<PlayerMoveScript>()) {
			// primero mete una variable global como que el checkpoint se ha utilizado
			// luego toma al player y el nivel para hacer un save automático
			SingletonScript<GameManagerScript>.Instance.checkpoint = new Vector2(goRespawnPoint.transform.position.x, goRespawnPoint.transform.position.y);
			// The name goes into the first slot holding string.Empty. If no slot is free, the name
			// is not stored, but the checkpoint is still used for this session.
			for(int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
				if (SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i].Equals(string.Empty)) {
					SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i] = gameObject.name;
					break;
				}
			}
			SingletonScript<SoundManagerScript>.Instance.play(audioClip);
			// The save gets the active scene's name and the colliding player object.
			SingletonScript<GameManagerScript>.Instance.save(SceneManager.GetActiveScene().name, collider.gameObject);

			animator.SetBool("used", true);
			used = true;
		}
	}
}
