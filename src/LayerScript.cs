/*
 * Holds one layer's parallax factors, which BackgroundScript multiplies by the player position.
 */
using UnityEngine;

public class LayerScript : MonoBehaviour {
	public float xFactor = 1;
	public float yFactor = 1;
}
