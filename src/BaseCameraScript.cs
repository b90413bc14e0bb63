/*
 * Fits the orthographic camera to the screen so the 192-unit native width always fills the width,
 * then moves the camera vertically and resizes the gamepad panel so the playfield and panel share
 * the remaining height.
 */
using UnityEngine;

public class BaseCameraScript : MonoBehaviour {

	public RectTransform rtGamepad;

	public void Start () {
		Camera c = GetComponent<Camera> ();
		Transform trans = GetComponent<Transform> ();

		float currentRate = (float)Screen.width / (float)Screen.height;
		float targetRate = GameManagerScript.NATIVE_WIDTH / GameManagerScript.NATIVE_HEIGHT;
		float targetRateDelta = currentRate / targetRate;
		// Dividing the native height by the ratio of screen aspect to native aspect gives the
		// visible height. On a 1080x1920 screen the ratio is 0.5625/0.857≈0.656, so the size is
		// 224/0.656/2/16≈10.67 units. The view is then 21.33 units tall against the 14-unit
		// playfield, so the camera drops 3.67 units and the gamepad panel gets 3.67*2*16≈117
		// pixels of height.
		c.orthographicSize = GameManagerScript.NATIVE_HEIGHT / targetRateDelta / 2 / GameManagerScript.PIXEL_PER_UNIT;
		float UIY = GameManagerScript.NATIVE_HEIGHT / GameManagerScript.PIXEL_PER_UNIT;
		float cameraYOffsetNow = c.orthographicSize * 2f - UIY;
		float cameraYOffsetTotal = -(cameraYOffsetNow / 2f);
		trans.position = new Vector3 (trans.position.x, trans.position.y + cameraYOffsetTotal, trans.position.z);
		rtGamepad.sizeDelta = new Vector2 (0, -cameraYOffsetTotal * 2 * GameManagerScript.PIXEL_PER_UNIT);
	}
}
