/*
 * Marks an object as dealing a set amount of damage of a given type, optionally killing outright;
 * onDamage is an empty hook that subclasses override.
 */
using UnityEngine;

public class DamagerScript : MonoBehaviour {
	public enum DamageType {
		ForAll,
		ForPlayer,
		ForEnemy
	}

	public int damage;
	public DamageType damageType;

	public bool instantKill;

	public virtual void onDamage() {

	}
} 
