/*
 * Base for manager singletons that live across scenes: Instance finds the object of type T on
 * first use and caches it, and Awake destroys any extra copy so one survives scene loads.
 */
using UnityEngine;

public abstract class SingletonScript<T> : MonoBehaviour where T:MonoBehaviour {

	protected static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				// Finds the first active object of type T and caches it. If none exists, an error
				// is logged and null is returned, and the search runs again on the next access.
				instance = (T)FindObjectOfType (typeof(T));
				if (instance == null) {
					Debug.LogError ("No " + typeof(T) + " instance");
				}
			}
			return instance;
		}
	}

	public virtual void Awake() {
		// When a scene brings a second copy, this copy destroys itself at once, so subclasses test
		// this before setting up.
		T[] managers = (T[])FindObjectsOfType (typeof(T));
		if (managers.Length > 1) {
			DestroyImmediate (this.gameObject);
		}
		if (this)
			DontDestroyOnLoad (this.gameObject);
	}
}
