// The engine's part for one small level, as a scene would hold it: the objects that the game keeps
// for its whole run, the prefabs, and the level "Level0", each built inactive, wired, then
// activated. Sprites and clips are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level {
	public static Level current;
	public static GameObject prefabs;
	public static GameObject scoreBonus, cardBonus, keyBonus, blast, cardShot, keyFlag;
	public static BlinkParamsScript blinkParams;

	public GameObject root, player, door;
	public CameraScript cameraScript;
	public LevelManagerScript levelManager;
	public PanelFIFOScript panel;
	public SlotMachineScript slotMachine;
	public BonusSetScript bonusSet;

	public static GameObject Make(string name, Transform parent, float x, float y) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	public static BoxCollider2D Box(GameObject go, float width, float height, bool isTrigger) {
		BoxCollider2D bc2d = go.AddComponent<BoxCollider2D>();
		bc2d.size = new Vector2(width, height);
		bc2d.isTrigger = isTrigger;
		return bc2d;
	}

	public static SpriteRenderer Show(GameObject go) {
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = new Sprite(go.name, new Vector2(1, 1));
		return sr;
	}

	static GameObject Prefab(string name) {
		GameObject go = Make(name, prefabs.transform, 0, 0);
		Show(go);
		go.AddComponent<PoolerScript>();
		go.AddComponent<DeathScript>();
		return go;
	}

	static GameObject Bonus(string name, BonusScript.BonusType type) {
		GameObject go = Prefab(name);
		go.AddComponent<BonusScript>().type = type;
		go.AddComponent<Rigidbody2D>();
		Box(go, 1, 1, true);
		go.AddComponent<BlinkScript>();
		DeathTimerBlinkScript dtbs = go.AddComponent<DeathTimerBlinkScript>();
		dtbs.seconds = 8;
		dtbs.blinkParamsScript = blinkParams;
		Box(Make("Solid", go.transform, 0, 0), 0.5f, 0.5f, false);
		return go;
	}

	static T Manager<T>(string name) where T : MonoBehaviour, new() {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		return go.AddComponent<T>();
	}

	// Builds the whole run's objects and the level, as the engine loads the first scene.
	public static void Start() {
		Managers();
		Host.scene = "Level0";
		Build();
	}

	// The prefabs and the managers that the game keeps for its whole run, on a clean engine.
	public static void Managers(GameManagerScript.AppType appType = GameManagerScript.AppType.PC) {
		Host.Clear();
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		Object.DontDestroyOnLoad(prefabs);
		blinkParams = Make("BlinkParams", prefabs.transform, 0, 0).AddComponent<BlinkParamsScript>();
		blinkParams.blinkType = BlinkScript.BlinkType.BLINK;
		blinkParams.seconds = 1;
		blinkParams.blinkPerSecond = 10;
		scoreBonus = Bonus("Score", BonusScript.BonusType.Score);
		cardBonus = Bonus("CardShot0", BonusScript.BonusType.CardShot0);
		keyBonus = Bonus("Key", BonusScript.BonusType.Key);
		blast = Prefab("Blast");
		blast.AddComponent<Animator>();
		blast.AddComponent<DeathTimerScript>().seconds = 0.5f;
		cardShot = Prefab("CardShot");
		cardShot.AddComponent<Rigidbody2D>().gravityScale = 0;
		Box(cardShot, 0.5f, 0.25f, true);
		cardShot.AddComponent<DamagerScript>().damageType = DamagerScript.DamageType.ForEnemy;
		cardShot.AddComponent<DeathTimerScript>().seconds = 1;
		keyFlag = Make("KeyFlag", prefabs.transform, 0, 0);
		Show(keyFlag);

		SoundManagerScript sound = Manager<SoundManagerScript>("SoundManager");
		MusicManagerScript music = Manager<MusicManagerScript>("MusicManager");
		InputManagerScript input = Manager<InputManagerScript>("InputManager");
		PoolManagerScript pool = Manager<PoolManagerScript>("PoolManager");
		pool.pools = new[] { scoreBonus, cardBonus, keyBonus, blast, cardShot }.Select(p => new PoolManagerScript.Pool { psPrefab = p.GetComponent<PoolerScript>(), count = 4 }).ToArray();
		GameManagerScript gm = Manager<GameManagerScript>("GameManager");
		gm.appType = appType;
		gm.usedGlobalsNames = new string[8];
		gm.startPlayerMaxLives = 3;
		gm.startPlayerLives = 3;
		gm.startPlayerCardShotType = -1;
		gm.startPlayerBigLives = 2;
		foreach (MonoBehaviour manager in new MonoBehaviour[] { sound, music, input, pool, gm }) {
			manager.gameObject.SetActive(true);
		}

		SceneManager.sceneBuilder = sceneName => {
			if (sceneName == "Level0") Build();
		};
	}

	// Floor and walls on "Blocks", the camera with the HUD slot machine, the level manager and
	// its fade panel, the player, and a door at the far end that leads to "Win".
	public static Level Build() {
		Level l = current = new Level();
		GameObject root = l.root = new GameObject("Level0");
		root.SetActive(false);
		int blocks = LayerMask.NameToLayer("Blocks");
		Box(Make("Floor", root.transform, 20, 0.5f), 42, 1, false).gameObject.layer = blocks;
		Box(Make("WallLeft", root.transform, -0.5f, 7), 1, 14, false).gameObject.layer = blocks;
		Box(Make("WallRight", root.transform, 40.5f, 7), 1, 14, false).gameObject.layer = blocks;
		GameObject borders = Make("CameraBorders", root.transform, 0, 14);
		borders.transform.localScale = new Vector3(40, 14, 1);

		GameObject cam = Make("Main Camera", root.transform, 6, 7);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		l.cameraScript = cam.AddComponent<CameraScript>();
		l.cameraScript.rtGamepad = Make("Gamepad", cam.transform, 6, 0).AddComponent<RectTransform>();

		l.panel = Panel(cam.transform);

		l.bonusSet = Make("BonusSet0", root.transform, 0, 0).AddComponent<BonusSetScript>();
		l.bonusSet.bonuses = new[] { scoreBonus, cardBonus, keyBonus };
		l.bonusSet.chances = new[] { 60f, 20f, 20f };
		l.slotMachine = SlotMachine(cam.transform, l.bonusSet);

		l.player = Player(root.transform, l);
		l.door = Make("Door", root.transform, 38, 1.5f);
		Box(l.door, 1, 1, true);
		l.door.AddComponent<DoorScript>();

		l.levelManager = Make("LevelManager", root.transform, 0, 0).AddComponent<LevelManagerScript>();
		l.levelManager.panelFifoScript = l.panel;
		l.levelManager.goCameraBorders = borders;
		l.levelManager.goLevelMarker = Make("LevelMarker", root.transform, 2, 1.5f);
		l.levelManager.pds = l.player.GetComponent<PlayerDoorScript>();
		l.levelManager.pds.lms = l.levelManager;
		l.cameraScript.playerTransform = l.player.transform;
		root.SetActive(true);
		return l;
	}

	// The fade panel that scene changes go through.
	public static PanelFIFOScript Panel(Transform parent) {
		GameObject go = Make("Panel", parent, 6, 7);
		go.AddComponent<Image>();
		go.AddComponent<Animator>();
		return go.AddComponent<PanelFIFOScript>();
	}

	static SlotMachineScript SlotMachine(Transform parent, BonusSetScript bonusSet) {
		GameObject go = Make("SlotMachine", parent, 6, 12);
		Show(go);
		go.AddComponent<Animator>();
		go.AddComponent<BlinkScript>();
		SlotMachineScript sms = go.AddComponent<SlotMachineScript>();
		sms.bonusSetScript = bonusSet;
		sms.blinkParamsSlotMachine = sms.blinkParamsSlots = blinkParams;
		sms.slotTransforms = new Transform[3];
		for (int i = 0; i < 3; i++) {
			GameObject slot = Make("Slot" + i, go.transform, 5 + i, 12);
			Show(slot);
			slot.AddComponent<BlinkScript>();
			sms.slotTransforms[i] = slot.transform;
		}
		sms.spawnPointTransform = Make("SpawnPoint", go.transform, 6, 9).transform;
		sms.keyFlagsSpawnPoint = Make("KeyFlags", go.transform, 9, 12).transform;
		sms.heartsAnimators = new Animator[6];
		for (int i = 0; i < sms.heartsAnimators.Length; i++) {
			sms.heartsAnimators[i] = Make("Heart" + i, go.transform, 1 + i * 0.5f, 13).AddComponent<Animator>();
		}
		sms.goKeyFlag = keyFlag;
		sms.cardShotFlagAnimator = Make("CardShotFlag", go.transform, 4, 13).AddComponent<Animator>();
		Text[] texts = new[] { "ScoreText", "ScoreTextBack", "BigLivesText", "BigLivesTextBack" }.Select(n => Make(n, go.transform, 10, 13).AddComponent<Text>()).ToArray();
		sms.scoreText = texts[0];
		sms.scoreTextBack = texts[1];
		sms.bigLivesText = texts[2];
		sms.bigLivesTextBack = texts[3];
		sms.goBlockBonusBlast = sms.goGroundBonusBlast = sms.goFailBonusBlast = blast;
		return sms;
	}

	static GameObject Player(Transform parent, Level l) {
		GameObject go = Make("Player", parent, 2, 1.5f);
		go.AddComponent<Rigidbody2D>().gravityScale = 4;
		Box(go, 0.75f, 1, false);
		go.AddComponent<Animator>();
		Show(go);
		go.AddComponent<BlinkScript>();
		PlayerMoveScript pms = go.AddComponent<PlayerMoveScript>();
		pms.moveForce = 20;
		pms.jumpForce = 500;
		pms.xVelMax = 4;
		pms.yVelMax = 12;
		pms.slotMachineScript = l.slotMachine;
		go.AddComponent<SpriteFlipScript>();
		PlayerCardShotsScript pcss = go.AddComponent<PlayerCardShotsScript>();
		pcss.cardShots = Enumerable.Repeat(cardShot, 5).ToArray();
		pcss.shotPoint = Make("ShotPoint", go.transform, 2.75f, 1.5f);
		pcss.shotCooldown = 0.2f;
		go.AddComponent<PlayerScoreScript>();
		go.AddComponent<PlayerKeyScript>();
		go.AddComponent<PlayerBigLivesScript>();
		DeathLivesImmortalScript dlis = go.AddComponent<DeathLivesImmortalScript>();
		dlis.noDestroy = true;
		dlis.immortalTime = 1;
		dlis.damageJumpForce = 200;
		dlis.blinkParamsScript = blinkParams;
		go.AddComponent<FearDamagerScript>().damageType = DamagerScript.DamageType.ForPlayer;
		go.AddComponent<PlayerBonusScript>();
		go.AddComponent<PlayerGuiScript>().slotMachineScript = l.slotMachine;
		go.AddComponent<PlayerDoorScript>();
		go.AddComponent<PlayerSlotMachineScript>().slotMachineScript = l.slotMachine;
		return go;
	}

	// Holds the named buttons and keys; Left, Right, Up and Down set the raw axes.
	public static void Hold(string[] names) {
		Input.held.Clear();
		Input.held.UnionWith(names);
		Input.axes["Horizontal"] = (Input.held.Contains("Right") ? 1 : 0) - (Input.held.Contains("Left") ? 1 : 0);
		Input.axes["Vertical"] = (Input.held.Contains("Up") ? 1 : 0) - (Input.held.Contains("Down") ? 1 : 0);
	}

	public static string Status() {
		string line = SceneManager.GetActiveScene().name;
		GameObject p = current.player;
		if (p) {
			DeathLivesScript dls = p.GetComponent<DeathLivesScript>();
			line += " " + p.transform.position + " lives " + dls.lives + "/" + dls.livesMax + " score " + p.GetComponent<PlayerScoreScript>().score
				+ " keys " + p.GetComponent<PlayerKeyScript>().keys + " card " + p.GetComponent<PlayerCardShotsScript>().currentCardShot
				+ " big " + p.GetComponent<PlayerBigLivesScript>().bigLives + " hud " + current.slotMachine.scoreText.text;
		}
		return line;
	}
}
