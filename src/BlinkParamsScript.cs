/*
 * Bundles the settings that one BlinkScript.startBlinking call reads to pick and run an effect.
 */
using UnityEngine;

public class BlinkParamsScript : MonoBehaviour {
	public BlinkScript.BlinkType blinkType;
	public float seconds;
	public float blinkPerSecond;
	public Color targetColor;
	public float quakePower;
}
