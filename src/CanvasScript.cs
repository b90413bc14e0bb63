/*
 * At start, scales the UI canvas so 192 reference pixels span the screen width, with 16 pixels per
 * unit. For example, a 1920-pixel-wide screen gives a scale factor of 10.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScript : MonoBehaviour {
	CanvasScaler canvasScaler;

	void Start () {
		canvasScaler = GetComponent<CanvasScaler>();
		canvasScaler.scaleFactor = Screen.width / GameManagerScript.NATIVE_WIDTH;
		canvasScaler.referencePixelsPerUnit = GameManagerScript.PIXEL_PER_UNIT;
	}
}
