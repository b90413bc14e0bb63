/*
 * Attaches an empty per-frame Update hook to its game object.
 */
using UnityEngine;

public class ControlsManagerScript : MonoBehaviour {
	void Update () {
	
	}
}
