/*
 * Holds the name of the level that a door leads to; it has no behaviour.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {
	public string levelName;
}
