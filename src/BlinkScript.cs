/*
 * Runs timed visual effects on a sprite: shaking its local position, toggling visibility, flashing
 * a color, or fading to a color and back. startBlinking picks one effect from a BlinkParamsScript.
 * Each effect runs as its own coroutine, and its handle is kept separately, so different effects
 * can overlap. Starting the same effect again stops the running one and restores the sprite first,
 * so repeated calls restart it rather than stack. Start must have run before startBlinking,
 * because it caches the renderer and transform.
 */
using UnityEngine;
using System.Collections;

public class BlinkScript : MonoBehaviour {
	public enum BlinkType { NONE, QUAKE, BLINK, BLINK_COLOR, BLINK_COLOR_SMOOTH };
	
	private SpriteRenderer spriteRenderer;
	private Transform objectTransform;
	private Coroutine coroutineBlinkColorSmoothObject;
	private Coroutine coroutineBlinkColorObject;
	private Coroutine coroutineBlinkObject;
	private Coroutine coroutineQuakeObject;
	private Vector3 originalLocalPosition;

	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		objectTransform = GetComponent<Transform> ();
	}

	public void startBlinking(BlinkParamsScript blinkParams) {
		switch(blinkParams.blinkType) {
		case BlinkType.NONE:
			break;
		case BlinkType.QUAKE:
			quake(blinkParams.seconds, blinkParams.blinkPerSecond, blinkParams.quakePower);
			break;
		case BlinkType.BLINK:
			blink(blinkParams.seconds, blinkParams.blinkPerSecond);
			break;
		case BlinkType.BLINK_COLOR:
			blinkColor(blinkParams.seconds, blinkParams.blinkPerSecond, blinkParams.targetColor);
			break;
		case BlinkType.BLINK_COLOR_SMOOTH:
			blinkColorSmooth(blinkParams.seconds, blinkParams.blinkPerSecond, blinkParams.targetColor);
			break;
		}
	}
	
	/// <summary>
	/// Each blink fades in 5 steps and back in 5 steps, then pauses one blink period. Example: 2
	/// seconds at 3 per second gives 6 blinks, steps of about 0.033 s, and 0.333 s per fade pair
	/// plus a 0.333 s pause, so the run lasts about 4 seconds. The step color is recomputed from
	/// the starting color each blink, and the run ends on white.
	/// </summary>
	IEnumerator coroutineBlinkColorSmooth(float seconds, float blinkPerSecond, Color targetColor) {
		float blinks = seconds * blinkPerSecond;
		float stepsSide = 5;
		float stepWait = (seconds / blinks) / stepsSide / 2;
		Color colorDif;
		Color originalColor = spriteRenderer.material.color;
		
		for (int i = 0; i < (int)blinks; i++) {
			colorDif = (targetColor - originalColor) / stepsSide;
			for (int j = 0; j < (int)stepsSide; j++) {
				spriteRenderer.material.color += colorDif;
				yield return new WaitForSeconds(stepWait);
			}
			colorDif = ((originalColor - targetColor) / stepsSide);
			for (int j = 0; j < (int)stepsSide; j++) {
				spriteRenderer.material.color += colorDif;
				yield return new WaitForSeconds(stepWait);
			}
			yield return new WaitForSeconds(seconds / blinks);
		}
		
		spriteRenderer.material.color = Color.white;
	}
	
	/// <summary>
	/// Each iteration switches the color and waits 1 / blinkPerSecond, so blinkPerSecond counts
	/// switches and starts with white. Example: 2 seconds at 4 gives 8 switches, 0.25 s apart. The
	/// sprite is left white afterward.
	/// </summary>
	IEnumerator coroutineBlinkColor(float seconds, float blinkPerSecond, Color targetColor) {
		bool white = false;
		float secondWait = 1 / blinkPerSecond;
		for (int i = 0; i < blinkPerSecond * seconds; i++) {
			if (white) {
				spriteRenderer.material.color = targetColor;
			} else {
				spriteRenderer.material.color = Color.white;
			}
			white = !white;
			yield return new WaitForSeconds(secondWait);
		}
		spriteRenderer.material.color = Color.white;
	}
	
	/// <summary>
	/// Toggles the renderer on and off blinkPerSecond × seconds times and always leaves it visible.
	/// </summary>
	IEnumerator coroutineBlink(float seconds, float blinkPerSecond) {
		float secondWait = 1 / blinkPerSecond;
		for (int i = 0; i < blinkPerSecond * seconds; i++) {
			spriteRenderer.enabled = !spriteRenderer.enabled;
			yield return new WaitForSeconds(secondWait);
		}
		spriteRenderer.enabled = true;
	}
	
	/// <summary>
	/// Each move places the object at a random offset of up to ±power on x and y from the saved
	/// position, then returns it there at the end.
	/// </summary>
	IEnumerator coroutineQuake(float seconds, float movesPerSecond, float power) {
		float secondWait = 1 / movesPerSecond;
		originalLocalPosition = objectTransform.localPosition;
		for (int i = 0; i < movesPerSecond * seconds; i++) {
			objectTransform.localPosition = new Vector3 (originalLocalPosition.x + Random.Range(-power, power), originalLocalPosition.y + Random.Range(-power, power), originalLocalPosition.z);
			yield return new WaitForSeconds(secondWait);
		}
		objectTransform.localPosition = originalLocalPosition;
		coroutineQuakeObject = null;
	}
	
	/// <summary>
	/// Restarting the effect stops the previous run and resets the color to white before beginning
	/// a new one.
	/// </summary>
	protected void blinkColorSmooth(float seconds, float blinkPerSecond, Color targetColor) {
		if (coroutineBlinkColorSmoothObject != null) {
			StopCoroutine(coroutineBlinkColorSmoothObject);
			spriteRenderer.material.color = Color.white;
		}
		coroutineBlinkColorSmoothObject = StartCoroutine(coroutineBlinkColorSmooth(seconds, blinkPerSecond, targetColor));
	}
	
	protected void blinkColor(float seconds, float blinkPerSecond, Color targetColor) {
		if (coroutineBlinkColorObject != null) {
			StopCoroutine(coroutineBlinkColorObject);
			spriteRenderer.material.color = Color.white;
		}
		coroutineBlinkColorObject = StartCoroutine(coroutineBlinkColor(seconds, blinkPerSecond, targetColor));
	}
	
	protected void blink(float seconds, float blinkPerSecond) {
		if (coroutineBlinkObject != null) {
			StopCoroutine(coroutineBlinkObject);
			spriteRenderer.enabled = true;
		}
		coroutineBlinkObject = StartCoroutine(coroutineBlink(seconds, blinkPerSecond));
	}
	
	/// <summary>
	/// Restarting the effect stops the previous shake and puts the object back at the saved
	/// position first.
	/// </summary>
	protected void quake(float seconds, float movesPerSecond, float power) {
		if (coroutineQuakeObject != null) {
			StopCoroutine(coroutineQuakeObject);
			transform.localPosition = originalLocalPosition;
		}
		coroutineQuakeObject = StartCoroutine(coroutineQuake(seconds, movesPerSecond, power));
	}
}
