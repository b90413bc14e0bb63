/*
 * Holds a weighted table of bonus prefabs whose chances must sum to exactly 100. On start, it
 * marks its key as blocked if this object's name is in the game manager's used names. getBonus
 * first rolls against failChance and returns null on failure, then walks the cumulative chances to
 * pick a prefab.
 */
using System;
using UnityEngine;

public class BonusSetScript : MonoBehaviour {
    public float failChance;
    public GameObject[] bonuses;
    public float[] chances;
    public bool blockKey;

    void Start () {
        if (bonuses.Length != chances.Length) {
            throw new Exception("bonuses.Length != chances.Length");
        }

        float summ = 0f;
        foreach (float chance in chances) {
            summ += chance;
        }
        // The sum is compared exactly, so a set like 50 + 50 passes, but values whose float sum
        // drifts from 100 throw.
        if (summ != 100f) {
            throw new Exception("summ != 100 " + gameObject.name);
        }

        // ключ этого набора уже использован
        string[] usedNames = SingletonScript<GameManagerScript>.Instance.usedGlobalsNames;
        for (int i = 0; i < usedNames.Length; i++) {
            if (usedNames[i].Equals(gameObject.name)) {
                blockKey = true;
                break;
            }
        }
    }

    public GameObject getBonus () {
        if (UnityEngine.Random.Range(0f, 100f) < failChance) {
            return null;
        }

        float roll = UnityEngine.Random.Range(0f, 100f);
        float threshold = 0f;
        // Cumulative walk: with chances {20, 80}, a roll of 35 passes threshold 20, reaches 100
        // and returns bonuses[1].
        for (int i = 0; i < chances.Length; i++) {
            threshold += chances[i];
            if (roll <= threshold) {
                return bonuses[i];
            }
        }
        throw new Exception("BAD rnd");
    }
}
