/*
 * A paid slot machine. When a player with a score component stands in its trigger and shoots, the
 * price is deducted and a coroutine spins the slot sprite, then spawns the rolled bonus from the
 * pool. A key that is blocked by its set, or by the previous spawned key still being active,
 * spawns the blast object instead. generationActive prevents a second purchase until the coroutine
 * ends. Another coroutine syncs the animator's "havekey" flag every two seconds.
 */
using System.Collections;
using UnityEngine;

public class MinismScript : MonoBehaviour {
    public int price;
    public BonusSetScript bonusSetScript;
    public Transform spawnPointTransform;
    public GameObject goSlot;
    public BlinkParamsScript blinkParamsSlotMachine;
    public BlinkParamsScript blinkParamsSlots;
    public GameObject goBlockBonusBlast;
    public AudioClip sound;

    [HideInInspector]
    public bool generationActive;

    Animator anim;
    BlinkScript thisBlinkScript;
    BlinkScript slotBlinkScript;
    SpriteRenderer slotSpriteRenderer;
    GameObject goCurrentKey;

    public GameObject goSign;

    bool isPlayerShotDown;

    void Start () {
        anim = GetComponent<Animator> ();
        thisBlinkScript = GetComponent<BlinkScript> ();
        slotBlinkScript = goSlot.GetComponent<BlinkScript> ();
        slotSpriteRenderer = goSlot.GetComponent<SpriteRenderer> ();

        if (bonusSetScript && bonusSetScript.failChance != 0f) {
            print("WARNING failChance != 0 in Minism " + gameObject.name);
        }
    }

    void OnEnable () {
        StartCoroutine(coroutineAnimation());
    }

    /// <summary>
    /// The flag is taken from the first key bonus in the set and is left untouched if the set has
    /// no key.
    /// </summary>
    IEnumerator coroutineAnimation () {
        while (true) {
            if (bonusSetScript != null && bonusSetScript.bonuses != null) {
                foreach (GameObject go in bonusSetScript.bonuses) {
                    if (go == null) {
                        continue;
                    }
                    BonusScript bs = go.GetComponent<BonusScript>();
                    if (bs != null && bs.type == BonusScript.BonusType.Key) {
                        if (anim != null) {
                            anim.SetBool("havekey", !bonusSetScript.blockKey);
                        }
                        break;
                    }
                }
            }
            yield return new WaitForSeconds(2f);
        }
    }

    Sprite randomSlotSprite (BonusSetScript bss) {
        // Picks any bonus uniformly, ignoring chances, and serves only the spinning frames.
        GameObject go = bss.bonuses[Random.Range(0, bss.bonuses.Length)];
        return go.GetComponent<SpriteRenderer>().sprite;
    }

    IEnumerator coroutineGenerateBonus () {
        // The set is captured once, so the whole spin uses it even if the field is reassigned
        // meanwhile.
        BonusSetScript bssCurrent = bonusSetScript;
        GameObject prefabBonus = bssCurrent.getBonus();

        // перебрасываем, если выпал заблокированный ключ
        for (int i = 0; i < 7; i++) {
            prefabBonus = bssCurrent.getBonus();
            if (!prefabBonus) {
                break;
            }
            BonusScript rolled = prefabBonus.GetComponent<BonusScript>();
            if (!rolled || rolled.type != BonusScript.BonusType.Key || !bssCurrent.blockKey) {
                break;
            }
        }

        if (sound) {
            SingletonScript<SoundManagerScript>.Instance.play(sound);
        }
        thisBlinkScript.startBlinking(blinkParamsSlotMachine);
        slotBlinkScript.startBlinking(blinkParamsSlots);

        // Three frames at a third of a second each give about one second of spinning before the
        // real result shows.
        for (int spin = 0; spin < 3; spin++) {
            slotSpriteRenderer.sprite = randomSlotSprite(bssCurrent);
            yield return new WaitForSeconds(1f / 3f);
        }
        slotSpriteRenderer.sprite = prefabBonus.GetComponent<SpriteRenderer>().sprite;
        yield return new WaitForSeconds(0.5f);

        BonusScript bs = prefabBonus.GetComponent<BonusScript>();
        bool isKey = bs && bs.type == BonusScript.BonusType.Key;
        // A key is blocked if the previously spawned key is still active in the hierarchy or the
        // set's key was already used.
        bool blockBonus = isKey && ((goCurrentKey != null && goCurrentKey.activeInHierarchy) || bssCurrent.blockKey);

        Vector3 spawnPosition = spawnPointTransform.position;
        if (blockBonus) {
            SingletonScript<PoolManagerScript>.Instance.create(goBlockBonusBlast, spawnPosition, Quaternion.identity);
        }
        else {
            GameObject goBonus = SingletonScript<PoolManagerScript>.Instance.create(prefabBonus, spawnPosition, Quaternion.identity);
            if (isKey) {
                // The key is linked back to its set and remembered, so no second key spawns while
                // this one is active.
                goBonus.GetComponent<BonusScript>().bssParent = bssCurrent;
                goCurrentKey = goBonus;
            }
        }
        generationActive = false;
    }

    void Update () {
        // The shot is latched and stays true until a trigger handler consumes or clears it, so a
        // press between physics steps is kept.
        if (!isPlayerShotDown) {
            isPlayerShotDown = SingletonScript<InputManagerScript>.Instance.Shot;
        }
    }

    void OnTriggerStay2D(Collider2D collider) {
        if (generationActive || !isPlayerShotDown) {
            return;
        }
        PlayerScoreScript playerScore = collider.gameObject.GetComponent<PlayerScoreScript>();
        if (playerScore) {
            if (playerScore.score >= price) {
                playerScore.score -= price;
                generationActive = true;
                StartCoroutine(coroutineGenerateBonus());
            }
            // The shot is consumed whether or not the player could afford the price.
            isPlayerShotDown = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        PlayerScoreScript playerScore = collider.gameObject.GetComponent<PlayerScoreScript>();
        if (playerScore) {
            goSign.SetActive(true);
            isPlayerShotDown = false;
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        PlayerScoreScript playerScore = collider.gameObject.GetComponent<PlayerScoreScript>();
        if (playerScore) {
            goSign.SetActive(false);
            isPlayerShotDown = false;
        }
    }
}
