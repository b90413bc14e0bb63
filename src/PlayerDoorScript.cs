/*
 * On start, score, lives, card shot, keys and position are loaded from the game manager, and the
 * state is saved for the active scene. LateUpdate handles running out of lives: it spends a big
 * life, stores a refilled state with half the score, resets the pool and either loses or restarts.
 * Touching a door either wins (empty level name) or carries the current state into the named
 * level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDoorScript : MonoBehaviour {
    
    public LevelManagerScript lms;
    
    PlayerCardShotsScript pcss;
    PlayerScoreScript pss;
    PlayerBigLivesScript pbls;
    PlayerKeyScript pks;
    DeathLivesImmortalScript dlis;

    void Start () {
        pcss = GetComponent<PlayerCardShotsScript> ();
        pss = GetComponent<PlayerScoreScript> ();
        pbls = GetComponent<PlayerBigLivesScript> ();
        pks = GetComponent<PlayerKeyScript> ();
        dlis = GetComponent<DeathLivesImmortalScript> ();
        
        // при старте игрока загружаем его состояние из gameManager
        pss.score = SingletonScript<GameManagerScript>.Instance.playerScore;
        pbls.bigLives = SingletonScript<GameManagerScript>.Instance.playerBigLives;
        dlis.livesMax = SingletonScript<GameManagerScript>.Instance.playerMaxLives;
        dlis.lives = SingletonScript<GameManagerScript>.Instance.playerLives;
        pcss.currentCardShot = SingletonScript<GameManagerScript>.Instance.playerCardShotType;
        pks.keys = SingletonScript<GameManagerScript>.Instance.playerKeys;
        
        // Only x and y come from the checkpoint; z is kept from the scene.
        gameObject.transform.position = new Vector3(
            SingletonScript<GameManagerScript>.Instance.checkpoint.x,
            SingletonScript<GameManagerScript>.Instance.checkpoint.y,
            gameObject.transform.position.z);
        
        SingletonScript<GameManagerScript>.Instance.save(SceneManager.GetActiveScene().name, gameObject);
    }

    void LateUpdate () {
        if (dlis.lives == 0) {
            // Decremented before the check below, so a player with 0 big lives loses, while one
            // with 1 restarts with 0.
            pbls.bigLives--;
            SingletonScript<GameManagerScript>.Instance.playerMaxLives = dlis.livesMax;
            // Lives are stored as the maximum, so the restart begins with full lives.
            SingletonScript<GameManagerScript>.Instance.playerLives = dlis.livesMax;
            SingletonScript<GameManagerScript>.Instance.playerCardShotType = pcss.currentCardShot;
            // Integer halving: a score of 7 becomes 3 after the restart.
            SingletonScript<GameManagerScript>.Instance.playerScore = pss.score / 2;
            SingletonScript<GameManagerScript>.Instance.playerKeys = pks.keys;
            SingletonScript<GameManagerScript>.Instance.playerBigLives = pbls.bigLives;
            SingletonScript<PoolManagerScript>.Instance.reset();
            
            if (pbls.bigLives < 0) {
                lms.lose();
            }
            else {
                lms.restartLocal();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        DoorScript ds = collider.gameObject.GetComponent<DoorScript>();
        if (ds) {
            if (ds.levelName.Equals("")) {
                lms.win();
            }
            else {
                SingletonScript<GameManagerScript>.Instance.playerMaxLives = dlis.livesMax;
                SingletonScript<GameManagerScript>.Instance.playerLives = dlis.lives;
                SingletonScript<GameManagerScript>.Instance.playerCardShotType = pcss.currentCardShot;
                SingletonScript<GameManagerScript>.Instance.playerScore = pss.score;
                // Keys are dropped and used names blanked, so no set name matches in
                // BonusSetScript.Start and every key in the next level starts unblocked.
                SingletonScript<GameManagerScript>.Instance.playerKeys = 0;
                SingletonScript<GameManagerScript>.Instance.playerBigLives = pbls.bigLives;
                for (int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
                    SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i] = "";
                }
                // A zero checkpoint makes the next Start place the player at x 0, y 0.
                SingletonScript<GameManagerScript>.Instance.checkpoint = Vector2.zero;
                SingletonScript<PoolManagerScript>.Instance.reset();
                lms.loadLocal(ds.levelName);
            }
        }
    }
}
