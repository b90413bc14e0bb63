/*
 * On start, gives the object's Rigidbody2D one push with random x and y forces from the configured
 * ranges. Objects without a body are left alone.
 */
using UnityEngine;

public class StartMoveScript : MonoBehaviour {
	public float xForceMin;
	public float xForceMax;
	public float yForceMin;
	public float yForceMax;

	void Start () {
		Rigidbody2D rb2d = GetComponent<Rigidbody2D>();
		if (rb2d) {
			float x = Random.Range (xForceMin, xForceMax);
			float y = Random.Range (yForceMin, yForceMax);
			rb2d.AddForce(new Vector2(x, y));
		}
	}
}
