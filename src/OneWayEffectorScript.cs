/*
 * Gives a body one-way behaviour with every platform tagged OneWayTag that comes near it. A
 * trigger three times the size of the body's collider detects platforms. Each enter or stay event
 * then switches physics collision between the body's collider and that platform on or off.
 */
using UnityEngine;

public class OneWayEffectorScript : MonoBehaviour {
	public BoxCollider2D parentCollider;
	private Transform parentTransform;
	private BoxCollider2D bc2d;

	void Start () {
		parentTransform = parentCollider.gameObject.transform;
		bc2d = GetComponent<BoxCollider2D> ();
		// Tripling both the offset and the size keeps the same shape, scaled out from the object's
		// origin; for example, size (1,2) becomes (3,6), so platforms are handled before contact.
		bc2d.offset = new Vector2(parentCollider.offset.x * 3, parentCollider.offset.y * 3);
		bc2d.size = new Vector2 (parentCollider.size.x * 3, parentCollider.size.y * 3);
    }

	void processOneWay(Collider2D collider) {
		if (collider.gameObject.tag == "OneWayTag") {
			BoxCollider2D oneWayCollider = collider.gameObject.GetComponent<BoxCollider2D> ();
			Transform oneWayTransform = collider.gameObject.transform;
			// Collision stays on only while the bottom of the body's collider is at or above the
			// platform's transform y.
			bool ignoreCollision = 
				!(parentTransform.position.y + parentCollider.offset.y - parentCollider.size.y / 2 >= oneWayTransform.position.y);
			Physics2D.IgnoreCollision (parentCollider, 
			                           oneWayCollider, 
			                           ignoreCollision);
		}
	}

	void OnTriggerEnter2D(Collider2D collider) {
		processOneWay (collider);
	}


	void OnTriggerStay2D(Collider2D collider) {
		processOneWay (collider);
	}
}
