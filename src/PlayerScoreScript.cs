/*
 * Holds the player's score, spent at machines and halved on death.
 */
using UnityEngine;

public class PlayerScoreScript : MonoBehaviour {
    public int score;
}
