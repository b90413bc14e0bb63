/*
 * Caches the last shown lives, max lives, card shot, score, keys and big lives. Each LateUpdate
 * compares them with the player's components and calls updateGUI only when at least one value
 * changed.
 */
using UnityEngine;

public class PlayerGuiScript : MonoBehaviour {
    public SlotMachineScript slotMachineScript;
    
    int showLives;
    int showMaxLives;
    int showCardShot;
    int showScore;
    int showKeys;
    int showBigLives;

    DeathLivesScript dls;
    PlayerCardShotsScript pcss;
    PlayerScoreScript pss;
    PlayerKeyScript pks;
    PlayerBigLivesScript pbls;

    void Start () {
        // Because the cache starts at 0, a player whose values are all zero sends no update until
        // something changes.
        showLives = 0;
        showMaxLives = 0;
        showCardShot = 0;
        showScore = 0;
        showKeys = 0;
        showBigLives = 0;
        
        dls = GetComponent<DeathLivesScript> ();
        pcss = GetComponent<PlayerCardShotsScript> ();
        pss = GetComponent<PlayerScoreScript> ();
        pks = GetComponent<PlayerKeyScript> ();
        pbls = GetComponent<PlayerBigLivesScript> ();
    }
    
    void LateUpdate() {
        if (showLives != dls.lives
            || showMaxLives != dls.livesMax
            || showCardShot != pcss.currentCardShot
            || showScore != pss.score
            || showKeys != pks.keys
            || showBigLives != pbls.bigLives) {
            
            showLives = dls.lives;
            showMaxLives = dls.livesMax;
            showCardShot = pcss.currentCardShot;
            showScore = pss.score;
            showKeys = pks.keys;
            showBigLives = pbls.bigLives;
            
            // The argument order differs from the fields: keys come before score.
            slotMachineScript.updateGUI(showLives, showMaxLives, showCardShot, showKeys, showScore, showBigLives);
        }
    }
}
