/*
 * Moves the camera to follow the player inside the map bounds and can add a random shake. setup
 * must run before Update, because it caches the transform, sizes the camera to a 12-unit-wide
 * view, and works out the clamp bounds. It also computes yAdjust, which moves the 14-unit-tall
 * play area within the real view. Named children and the gamepad panel are then shifted or resized
 * to match that offset. quake feeds offsets to Update through xQuake and yQuake.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraScript : MonoBehaviour {
	public Transform playerTransform;
	public float xOffUnits = 0, yOffUnits = 0;
	public float mapX = 0, mapY = 0, mapWidth = 0, mapHeight = 0;
	private Camera thisCamera;
	private Transform thisTransform;
	private float minX, maxX, minY, maxY;
	private float xUnits = 0;
	private float yUnits = 0;
	private float xQuake = 0, yQuake = 0;
	private float yAdjust = 0;
	public RectTransform rtGamepad;

	public float XUnits {
		get {
			return xUnits;
		}
	}

	public float YUnits {
		get {
			return yUnits;
		}
	}

	public void setup () {
		thisCamera = GetComponent<Camera>();
		thisTransform = GetComponent<Transform>();
		float screenRatio = (float)Screen.width / (float)Screen.height;
		const float targetRatio = 12f / 14f;
		float scaleRatio = screenRatio / targetRatio;
		thisCamera.orthographicSize = GameManagerScript.NATIVE_HEIGHT / scaleRatio / 2 / GameManagerScript.PIXEL_PER_UNIT;

		// The camera center stays half a view (6 by 7 units) inside the map. The map runs right
		// from mapX and down from mapY.
		float yOff = 7;
		float xOff = 6;
		minX = mapX + xOff;
		maxX = mapX + mapWidth - xOff;
		minY = mapY - yOff;
		maxY = mapY - mapHeight + yOff;
		xUnits = 12;
		yUnits = 14;
		// yAdjust is 0 on a 12:14 screen. On a 9:16 screen the size is about 10.67, so the view is
		// 21.33 units tall and yAdjust is about -3.67, which moves the camera down so the extra
		// space is below the play area.
		yAdjust = -(thisCamera.orthographicSize * 2 - yUnits) / 2;

		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach (Transform trans in transforms) {
			if (trans != thisTransform) {
				if (trans.gameObject.name.Equals ("SlotMachine") || trans.gameObject.name.Equals ("Pause")) {
					// These children move opposite to yAdjust so they stay placed on the play
					// area.
					trans.transform.position = new Vector3(trans.transform.position.x, trans.transform.position.y - yAdjust, trans.transform.position.z);
				}
			}
		}
		// Make Gamepad smaller for mobile
		rtGamepad.sizeDelta = new Vector2(0f, -yAdjust * 2 * GameManagerScript.PIXEL_PER_UNIT);
	}

	void Update () {
		Vector3 newCameraPos = new Vector3 (playerTransform.position.x + xOffUnits, playerTransform.position.y + yOffUnits + yAdjust, playerTransform.position.z);
		newCameraPos.x += xQuake;
		newCameraPos.y += yQuake;

		// Shake is added before clamping, so at map edges part of the shake is clipped.
		newCameraPos.x = Mathf.Clamp (newCameraPos.x, minX, maxX);
		// maxY is the lower bound here because the map extends downward.
		newCameraPos.y = Mathf.Clamp (newCameraPos.y, maxY + yAdjust, minY + yAdjust);
		newCameraPos.z = -2;

		thisTransform.position = newCameraPos;
	}

	/// <summary>
	/// Calls are not stopped on a new quake. Overlapping shakes write the same offsets, and the
	/// first one to finish sets them to zero.
	/// </summary>
	IEnumerator coroutineQuake(float seconds, float movesPerSecond, float power) {
		float secondWait = 1 / movesPerSecond;
		for (int i = 0; i < movesPerSecond * seconds; i++) {
			xQuake = UnityEngine.Random.Range(-power, power);
			yQuake = UnityEngine.Random.Range(-power, power);
			yield return new WaitForSeconds(secondWait);
		}
		xQuake = 0;
		yQuake = 0;
	}
	
	public void quake(float seconds, float movesPerSecond, float power) {
		StartCoroutine(coroutineQuake(seconds, movesPerSecond, power));
	}
}
