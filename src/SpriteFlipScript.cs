/*
 * Mirrors the object horizontally by negating its x scale whenever the Rigidbody2D's horizontal
 * velocity points against facingRight, then updates the flag to match.
 */
using UnityEngine;

public class SpriteFlipScript : MonoBehaviour {
	private Rigidbody2D rb2d;
	public bool facingRight = true;

	void Start () {
		rb2d = GetComponent<Rigidbody2D> ();

		if (!facingRight) {
			flip();
        }
	}

	void FixedUpdate () {
		if(rb2d != null) {
			// The 0.001 dead zone keeps a near-zero velocity from flipping the sprite back and
			// forth.
			if((rb2d.velocity.x > 0.001f && !facingRight) || (rb2d.velocity.x < -0.001f && facingRight)) {
				flip();
				facingRight = !facingRight;
			}
		}
	}

	public void flip() {
		transform.localScale = new Vector3 (transform.localScale.x * -1,
		                                    transform.localScale.y,
		                                    transform.localScale.z);
	}
}
