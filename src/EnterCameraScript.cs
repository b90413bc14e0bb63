/*
 * Sizes the orthographic camera once at start so the visible width is always 12 world units,
 * whatever the screen's aspect ratio.
 */
using UnityEngine;

public class EnterCameraScript : MonoBehaviour {
	public void Start () {
		Camera camera = GetComponent<Camera>();
		Transform thisTransform = GetComponent<Transform>();
		float screenRatio = (float)Screen.width / (float)Screen.height;
		const float targetRatio = 12f / 14f;
		float scaleRatio = screenRatio / targetRatio;
		// This works out to 7 / scaleRatio. A 12:14 screen gets size 7, which shows 14 units tall,
		// and wider screens get a smaller size so the width stays 12.
		camera.orthographicSize = GameManagerScript.NATIVE_HEIGHT / scaleRatio / 2 / GameManagerScript.PIXEL_PER_UNIT;
		float yAdjust = 0;
		thisTransform.position = new Vector3 (thisTransform.position.x, thisTransform.position.y + yAdjust, thisTransform.position.z);
	}
}
