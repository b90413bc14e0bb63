/*
 * Turns on-screen touch buttons into input flags on the input manager. Each button exists only in
 * the mobile app type, and its flags choose which inputs it drives, so one button can set several.
 * Update checks the raycast hits of each active touch for this object and updates the pressed
 * sprite and state. It then writes the chosen flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchButtonScript: MonoBehaviour {
	public bool start, up, down, left, right, jump, shot, select;

	Image image;
	Sprite spriteUp;
	public Sprite spriteDown;
	bool doDown;
	bool doUp;
	bool alreadyDown;
	public bool canPress;
	int noHitCount;

	void Start () {
		image = GetComponent<Image>();
		if (SingletonScript<GameManagerScript>.Instance.appType != GameManagerScript.AppType.MOBILE) {
			gameObject.SetActive (false);
		}
		// The sprite shown at start is kept as the released image.
		spriteUp = image.sprite;
	}

	void setKey(bool keyValue) {
		if (start) {
			SingletonScript<InputManagerScript>.Instance.start = keyValue;
		}
		if (up) {
			SingletonScript<InputManagerScript>.Instance.up = keyValue;
		}
		if (down) {
			SingletonScript<InputManagerScript>.Instance.down = keyValue;
		}
		if (left) {
			SingletonScript<InputManagerScript>.Instance.left = keyValue;
		}
		if (right) {
			SingletonScript<InputManagerScript>.Instance.right = keyValue;
		}
		if (jump) {
			SingletonScript<InputManagerScript>.Instance.jump = keyValue;
		}
		if (shot) {
			SingletonScript<InputManagerScript>.Instance.shot = keyValue;
		}
		if (select) {
			SingletonScript<InputManagerScript>.Instance.select = keyValue;
		}
	}

	void Update () {
		bool touchHit = false;
		foreach (InputManagerScript.Touch tsl in SingletonScript<InputManagerScript>.Instance.touchs) {
			if (tsl.active) {
				foreach (RaycastResult raycastResult in tsl.raycastResults) {
					if (raycastResult.gameObject == gameObject) {
						// A new touch always presses the button. A held touch presses it only when
						// canPress is set; any other hit releases it.
						if (tsl.down || (canPress && tsl.pressed)) {
							doDown = true;
							image.sprite = spriteDown;
						} else {
							doUp = true;
							image.sprite = spriteUp;
						}
						noHitCount = 0;
						touchHit = true;
					}
				}
			}
		}

		// A held canPress button with no touch on it is released on the eleventh frame in a row
		// without a hit. This lets a finger slide off briefly without letting go.
		if (canPress && alreadyDown && !touchHit) {
			if (noHitCount++ >= 10) {
				doUp = true;
				image.sprite = spriteUp;
				noHitCount = 0;
			}
		}

		// This check runs before the press step, so for a button without canPress the flags are
		// true for one frame and cleared the next.
		if (!canPress && alreadyDown) {
			setKey(false);
			alreadyDown = false;
		}

		if (doDown) {
			setKey(true);
			doDown = false;
			alreadyDown = true;
		}

		if (doUp) {
			setKey(false);
			doUp = false;
			alreadyDown = false;
		}
	}
}
