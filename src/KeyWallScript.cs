/*
 * Carries no data or behaviour; it only marks an object by its presence.
 */
using UnityEngine;

public class KeyWallScript : MonoBehaviour {
}
