/*
 * Tests drive a level's slot machine by stepping frames: each test starts a level whose bonus set
 * holds one bonus at chance 100, spins the machine, then counts active objects by name. Start and
 * Spin are shared helpers that set up the blast prefabs and run a spin to the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotMachineTests : Game {
	/// <summary>
	/// The bonus is found by name under the prefabs, so every roll that doesn't fail picks it. The
	/// two steps let the level settle before a test acts.
	/// </summary>
	static Level Start(string bonus) {
		Level.Start();
		Level l = Level.current;
		l.bonusSet.bonuses = new[] { Level.prefabs.transform.Find(bonus).gameObject };
		l.bonusSet.chances = new[] { 100f };
		l.slotMachine.goFailBonusBlast = Prefab("FailBlast");
		l.slotMachine.goGroundBonusBlast = Prefab("GroundBlast");
		l.slotMachine.goBlockBonusBlast = Prefab("BlockBlast");
		Host.Step(2);
		return l;
	}

	/// <summary>
	/// Tests treat the 80 frames as enough for the spin to finish and its bonus or blast to appear.
	/// </summary>
	static void Spin(Level l) {
		l.slotMachine.generateBonus();
		Host.Step(80);
	}

	[Fact]
	public void AJumpSpinsTheMachineThenSpawnsTheRolledBonusAtTheSpawnPoint() {
		Level l = Start("Score");
		SpriteRenderer machine = l.slotMachine.GetComponent<SpriteRenderer>();
		Press("Jump");
		bool blinked = false;
		// The test passes only if the machine sprite turns off in at least one of the first 20
		// frames after the jump.
		for (int i = 0; i < 20; i++) {
			Host.Step(1);
			blinked |= !machine.enabled;
		}
		Assert.True(blinked);
		Assert.Equal("Score", l.slotMachine.slotTransforms[2].GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(Active("Score"));
		// The reel already shows the bonus, but the bonus itself appears only after 60 more
		// frames.
		Host.Step(60);
		GameObject[] bonuses = Active("Score");
		Assert.InRange(bonuses.Length, 1, 3);
		Assert.Equal(l.slotMachine.spawnPointTransform.position.x, bonuses[0].transform.position.x);
		Assert.Same(SingletonScript<PoolManagerScript>.Instance.transform, bonuses[0].transform.parent);
	}

	[Fact]
	public void ABlockBetweenMachineAndSpawnPointOrAFailedRollGivesThreeBlasts() {
		Level l = Start("CardShot0");
		l.slotMachine.prefsSmEnemies = new[] { Level.cardBonus };
		Spin(l);
		Assert.Single(Active("CardShot0"));
		Assert.True(l.slotMachine.GetComponent<Animator>().GetBool("en"));

		// A wall on the Blocks layer between the machine and the spawn point makes the next spin
		// give ground blasts instead of a bonus.
		GameObject wall = Level.Make("Wall", null, 6, 10.5f);
		wall.layer = LayerMask.NameToLayer("Blocks");
		Level.Box(wall, 1, 0.5f, false);
		Spin(l);
		Assert.Equal(3, Active("GroundBlast").Length);
		Object.Destroy(wall);
		// With failChance 100 the roll fails, and the card count stays at one.
		l.bonusSet.failChance = 100;
		Spin(l);
		Assert.Equal(3, Active("FailBlast").Length);
		Assert.Single(Active("CardShot0"));
	}

	[Fact]
	public void AKeyIsBlockedWhileOneIsOutOrTheSetsKeyIsUsed() {
		Level l = Start("Key");
		Spin(l);
		GameObject key = Assert.Single(Active("Key"));
		Assert.Same(l.bonusSet, key.GetComponent<BonusScript>().bssParent);
		// While the first key is still active, a second spin gives a block blast instead of
		// another key.
		Spin(l);
		Assert.Single(Active("BlockBlast"));
		key.GetComponent<DeathScript>().death();
		Host.Step(30);
		Spin(l);
		Assert.Single(Active("Key"));
		// Once the key is gone, blockKey alone blocks the roll again, so the blast count rises to
		// two.
		l.bonusSet.blockKey = true;
		Spin(l);
		Assert.Equal(2, Active("BlockBlast").Length);
	}

	[Fact]
	public void EnteringABorderZoneSwitchesTheSetAndTheKeyAnimationShowsWhileTheKeyIsFree() {
		Level l = Start("Score");
		BonusSetScript other = Level.Make("BonusSet1", null, 0, 0).AddComponent<BonusSetScript>();
		other.bonuses = new[] { Level.keyBonus };
		other.chances = new[] { 100f };
		GameObject zone = Level.Make("Border", null, 2, 1.5f);
		Level.Box(zone, 2, 2, true);
		zone.AddComponent<SlotMachineBorderScript>().bonusSetScript = other;
		Host.Step(101);
		Assert.Same(other, l.slotMachine.bonusSetScript);
		Assert.True(l.slotMachine.GetComponent<Animator>().GetBool("ke"));
		other.blockKey = true;
		Host.Step(100);
		Assert.False(l.slotMachine.GetComponent<Animator>().GetBool("ke"));
	}

	[Fact]
	public void BonusSetChecksItsChancesAndTakesItsKeyAsUsedFromTheSavedNames() {
		Level.Managers();
		// The set's object name is put in the saved names, so the set marks its key used on its
		// first step.
		SingletonScript<GameManagerScript>.Instance.usedGlobalsNames[0] = "Set";
		BonusSetScript bss = new GameObject("Set").AddComponent<BonusSetScript>();
		bss.bonuses = new[] { Level.scoreBonus };
		bss.chances = new[] { 100f };
		Host.Step(1);
		Assert.True(bss.blockKey);
		BonusSetScript uneven = new GameObject("Uneven").AddComponent<BonusSetScript>();
		uneven.chances = new[] { 100f };
		Assert.Contains("Length", Assert.Throws<System.Exception>(() => Host.Step(1)).Message);
		// This clears the Length error, so the next throw can come only from the 90 sum.
		uneven.bonuses = new[] { Level.scoreBonus };
		BonusSetScript short90 = new GameObject("Short").AddComponent<BonusSetScript>();
		short90.bonuses = new[] { Level.scoreBonus };
		short90.chances = new[] { 90f };
		Assert.Contains("summ != 100", Assert.Throws<System.Exception>(() => Host.Step(1)).Message);
	}
}
