/*
 * Holds the player's big-lives count, which PlayerBonusScript caps at 99.
 */
using UnityEngine;

public class PlayerBigLivesScript : MonoBehaviour {
	public int bigLives;
}
