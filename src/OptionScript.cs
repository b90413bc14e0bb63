/*
 * Subclasses implement action; their on/off display reads and writes the Animator's "state" bool.
 */
using UnityEngine;

public abstract class OptionScript : MonoBehaviour {

	private Animator animator;
	[HideInInspector]
	public bool isEnabled = true;

	/// <summary>
	/// Caches this GameObject's Animator for both state helpers below.
	/// </summary>
	void Awake() {
		animator = GetComponent<Animator> ();
	}
	public abstract bool action();

	protected bool getAnimationState()
	{
		return animator.GetBool ("state");
	}

	protected void setAnimationState(bool animationState)
	{
		animator.SetBool ("state", animationState);
	}
}
