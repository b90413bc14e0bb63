/*
 * Singleton that turns input into per-frame flags in LateUpdate. On platforms other than mobile it
 * clears and then sets the eight button and direction flags from the input manager. On mobile it
 * quits on Escape and instead fills up to ten touch slots, each with its phase flags and a UI
 * raycast of everything under the touch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputManagerScript : SingletonScript<InputManagerScript> {

	public bool start = false;
	public bool up = false;
	public bool down = false;
	public bool left = false;
	public bool right = false;
	public bool jump = false;
	public bool shot = false;
	public bool select = false;
	/// <summary>
	/// Fixed at ten slots in Awake; touches beyond the tenth are ignored.
	/// </summary>
	public Touch[] touchs;

	public bool Startb { get { return start; } }
	public bool Up { get { return up; } }
	public bool Down { get { return down; } }
	public bool Left { get { return left; } }
	public bool Right { get { return right; } }
	public bool Jump { get { return jump; } }
	public bool Shot { get { return shot; } }
	public bool Select { get { return select; } }

	public override void Awake () {
		base.Awake ();
		if (this) {
			touchs = new Touch[10];
		}
	}

	void LateUpdate () {
		if (SingletonScript<GameManagerScript>.Instance.appType != GameManagerScript.AppType.MOBILE) {
			// Flags are cleared first so a button only reports on the frame it went down.
			start = false;
			up = false;
			down = false;
			left = false;
			right = false;
			jump = false;
			shot = false;
			select = false;
			start = Input.GetButtonDown ("Start");
			jump = Input.GetButtonDown ("Jump");
			shot = Input.GetButtonDown ("Shot");
			select = Input.GetButtonDown ("Select");
			// Raw axes give -1, 0 or 1, so a held direction stays true on every frame, unlike the
			// buttons.
			float verticalAxis = Input.GetAxisRaw ("Vertical");
			float horizontalAxis = Input.GetAxisRaw ("Horizontal");
			if (verticalAxis < 0) {
				down = true;
			} else if (verticalAxis > 0) {
				up = true;
			}
			if (horizontalAxis < 0) {
				left = true;
			} else if (horizontalAxis > 0) {
				right = true;
			}
		} else {
			if (Input.GetKeyDown (KeyCode.Escape))
				Application.Quit ();
			for (int i = 0; i < touchs.Length; i++) {
				// Every slot is marked inactive first; a slot past touchCount or with a cancelled
				// touch stays inactive.
				touchs [i].active = false;
				if (i < Input.touchCount) {
					if (!Input.GetTouch (i).phase.Equals (TouchPhase.Canceled)) {
						touchs [i].active = true;
						// down is true only on the touch's first frame, and pressed stays true
						// until its last frame.
						touchs [i].down = Input.GetTouch (i).phase.Equals (TouchPhase.Began);
						touchs [i].pressed = !Input.GetTouch (i).phase.Equals (TouchPhase.Ended);
						PointerEventData pd = new PointerEventData (EventSystem.current);
						pd.position = Input.GetTouch (i).position;
						// A new result list is made per touch each frame, holding every UI element
						// the raycast hit at the touch position.
						touchs [i].raycastResults = new List<RaycastResult> ();
						EventSystem.current.RaycastAll (pd, touchs [i].raycastResults);
					}
				}
			}
		}
	}

	public struct Touch
	{
		public bool active;
		public bool down;
		public bool pressed;
		public List<RaycastResult> raycastResults;
	}
}
