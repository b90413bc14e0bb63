/*
 * When the player touches a bubble, zeroes the player's velocity, applies the bubble's upward
 * force, kills the bubble and plays the bubble sound.
 */
using UnityEngine;

public class PlayerBubbleInteractScript : MonoBehaviour {
	public AudioClip acBubble;

	private Rigidbody2D rb2d;

	void Start () {
		rb2d = GetComponent<Rigidbody2D> ();
    }

	void OnTriggerEnter2D(Collider2D collider) {
		BubbleScript bubble = collider.gameObject.GetComponent<BubbleScript> ();
		if (bubble) {
			// Zeroing first makes the bounce the same whatever speed the player was falling at.
			rb2d.velocity = new Vector2 (0, 0);
			rb2d.AddForce (new Vector2 (0, bubble.force));
			bubble.gameObject.GetComponent<DeathScript> ().death ();

			SingletonScript<SoundManagerScript>.Instance.play (acBubble);
        }
	}
}
