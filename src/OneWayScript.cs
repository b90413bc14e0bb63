/*
 * Makes one platform solid for one player only from above: every frame, after movement, it ignores
 * their collision unless the bottom of the player's box collider is at or above the platform's
 * position.
 */
using UnityEngine;

public class OneWayScript : MonoBehaviour {
	public GameObject player;
	private Transform playerTransform;
	private BoxCollider2D playerCollider;
	private BoxCollider2D thisCollider;

	void Start () {
		playerTransform = player.GetComponent<Transform> ();
		playerCollider = player.GetComponent<BoxCollider2D> ();
		thisCollider = GetComponent<BoxCollider2D> ();
    }
	
	void LateUpdate () {
		bool ignoreCollision = 
			!(playerTransform.position.y + playerCollider.offset.y - playerCollider.size.y / 2 >= transform.position.y);
		Physics2D.IgnoreCollision (playerCollider, 
		                           thisCollider, 
		                           ignoreCollision);
	}
}
