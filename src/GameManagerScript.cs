/*
 * Persistent game state singleton: it holds the native-resolution constants, the player's starting
 * and current stats, and the save and settings logic built on PlayerPrefs. Awake loads the
 * settings and resets the current stats from the start values. save() reads live stats from the
 * player object's components, while load() writes the saved values back into the current fields
 * and returns the level name for the caller to load. Settings (crt, sound, music) are stored apart
 * from the game save, and a save is detected only by the playerMaxLives key.
 */
using UnityEngine;

public class GameManagerScript : SingletonScript<GameManagerScript> {

	/// <summary>
	/// Native playfield size in pixels; with PIXEL_PER_UNIT this gives 12 by 14 world units.
	/// </summary>
	public const float NATIVE_WIDTH = 192f;
	public const float NATIVE_HEIGHT = 224f;
	public const float TARGET_WIDTH = 576f;
	public const float TARGET_HEIGHT = 672f;
	public const float PIXEL_PER_UNIT = 16f;

	public enum AppType
	{
		WEB,
		PC,
		MOBILE
	}

	public AppType appType;
	public bool shaderActive = true;
	/// <summary>
	/// Start values are copied into the matching current fields by reset().
	/// </summary>
	public int startPlayerMaxLives;
	public int startPlayerLives;
	public int startPlayerCardShotType;
	public int startPlayerScore;
	public int startPlayerKeys;
	public int startPlayerBigLives;
	public int playerMaxLives;
	public int playerLives;
	public int playerCardShotType;
	public int playerScore;
	public int playerKeys;
	public int playerBigLives;
	/// <summary>
	/// Each entry is saved and loaded under the key usedGlobalsNames_ plus its index, and cleared
	/// to empty by reset().
	/// </summary>
	public string[] usedGlobalsNames;
	/// <summary>
	/// Saved and loaded as two separate floats, and set to zero by reset().
	/// </summary>
	public Vector2 checkpoint;

	public override void Awake () {
		
		base.Awake ();
		// base.Awake destroys a duplicate immediately, so this test skips setup on that destroyed
		// copy.
		if (this) {
			// On mobile the CRT shader starts off until a saved crt setting exists; loadParams
			// then applies any saved value.
			if (appType == AppType.MOBILE && !PlayerPrefs.HasKey ("crt")) {
				SingletonScript<GameManagerScript>.Instance.shaderActive = false;
			}
			loadParams ();
			reset ();
		}
	}

	public void reset() {
		playerMaxLives = startPlayerMaxLives;
		playerLives = startPlayerLives;
		playerCardShotType = startPlayerCardShotType;
		playerScore = startPlayerScore;
		playerKeys = startPlayerKeys;
		playerBigLives = startPlayerBigLives;
		// Clears the names in place, so the array keeps its length.
		for (int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
			SingletonScript<GameManagerScript>.Instance.usedGlobalsNames [i] = string.Empty;
		}
		checkpoint = Vector2.zero;
	}

	/// <summary>
	/// Settings are written as 1 or 0 from the current state of the CRT flag and both audio
	/// managers.
	/// </summary>
	public void saveParams() {
		PlayerPrefs.SetInt ("crt", SingletonScript<GameManagerScript>.Instance.shaderActive ? 1 : 0);
		PlayerPrefs.SetInt ("sound", SingletonScript<SoundManagerScript>.Instance.isPlaying ? 1 : 0);
		PlayerPrefs.SetInt ("music", SingletonScript<MusicManagerScript>.Instance.isPlaying ? 1 : 0);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Missing keys leave the current setting as it is. For audio the managers expose only a
	/// toggle, so each stored value is compared with the current state and inversePlaying is called
	/// just when they differ.
	/// </summary>
	public void loadParams() {
		if (PlayerPrefs.HasKey ("crt")) {
			SingletonScript<GameManagerScript>.Instance.shaderActive = PlayerPrefs.GetInt ("crt") != 0;
		}
		if (PlayerPrefs.HasKey ("sound")) {
			if (PlayerPrefs.GetInt ("sound") == 0) {
				if (SingletonScript<SoundManagerScript>.Instance.isPlaying) {
					SingletonScript<SoundManagerScript>.Instance.inversePlaying ();
				}
			} else {
				if (!SingletonScript<SoundManagerScript>.Instance.isPlaying) {
					SingletonScript<SoundManagerScript>.Instance.inversePlaying ();
				}
			}
		}
		if (PlayerPrefs.HasKey ("music")) {
			if (PlayerPrefs.GetInt ("music") == 0) {
				if (SingletonScript<MusicManagerScript>.Instance.isPlaying) {
					SingletonScript<MusicManagerScript>.Instance.inversePlaying ();
				}
			} else {
				if (!SingletonScript<MusicManagerScript>.Instance.isPlaying) {
					SingletonScript<MusicManagerScript>.Instance.inversePlaying ();
				}
			}
		}
	}

	/// <summary>
	/// Only the playerMaxLives key is checked, not the other save keys.
	/// </summary>
	public bool isSavesExist() {
		return PlayerPrefs.HasKey ("playerMaxLives");
	}

	public void flushSaves() {
		// DeleteAll also erases the settings, so they are written straight back from the current
		// state.
		PlayerPrefs.DeleteAll ();
		saveParams ();
	}

	/// <summary>
	/// Each of the five components must be on the player object; the values come from them, not
	/// from the current fields.
	/// </summary>
	public void save(string levelName, GameObject goPlayer) {
		PlayerCardShotsScript pcss = goPlayer.GetComponent<PlayerCardShotsScript>();
		PlayerScoreScript pss = goPlayer.GetComponent<PlayerScoreScript>();
		PlayerBigLivesScript pbls = goPlayer.GetComponent<PlayerBigLivesScript>();
		PlayerKeyScript pks = goPlayer.GetComponent<PlayerKeyScript>();
		DeathLivesImmortalScript dlis = goPlayer.GetComponent<DeathLivesImmortalScript>();
		PlayerPrefs.SetString ("levelName", levelName);
		PlayerPrefs.SetInt ("playerMaxLives", dlis.livesMax);
		PlayerPrefs.SetInt ("playerLives", dlis.lives);
		PlayerPrefs.SetInt ("playerCardShotType", pcss.currentCardShot);
		PlayerPrefs.SetInt ("playerScore", pss.score);
		PlayerPrefs.SetInt ("playerKeys", pks.keys);
		PlayerPrefs.SetInt ("playerBigLives", pbls.bigLives); 
		PlayerPrefs.SetFloat("checkpoint_x", checkpoint.x);
		PlayerPrefs.SetFloat("checkpoint_y", checkpoint.y);
		for (int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
			PlayerPrefs.SetString ("usedGlobalsNames_" + i, SingletonScript<GameManagerScript>.Instance.usedGlobalsNames [i]);
		}
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// GetInt, GetFloat and GetString return 0 or an empty string for keys that were never saved.
	/// </summary>
	public string load() {
		string levelName = PlayerPrefs.GetString("levelName");
		playerMaxLives = PlayerPrefs.GetInt("playerMaxLives");
		playerLives = PlayerPrefs.GetInt("playerLives");
		playerCardShotType = PlayerPrefs.GetInt("playerCardShotType");
		playerScore = PlayerPrefs.GetInt("playerScore");
		playerKeys = PlayerPrefs.GetInt("playerKeys");
		playerBigLives = PlayerPrefs.GetInt ("playerBigLives");
		checkpoint.x = PlayerPrefs.GetFloat ("checkpoint_x");
		checkpoint.y = PlayerPrefs.GetFloat ("checkpoint_y");
		for (int i = 0; i < SingletonScript<GameManagerScript>.Instance.usedGlobalsNames.Length; i++) {
			SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[i] = PlayerPrefs.GetString ("usedGlobalsNames_" + i);
		}
		return levelName;
	}
}
