using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The boss levels played through the host.</summary>
public class BossTests
{
	/// <summary>
	/// Text printed while the latest level started. Level overwrites it, and the bomb-boss test
	/// reads it.
	/// </summary>
	static string started;

	static Phone Level(int number)
	{
		Phone phone = new Phone();
		started = phone.StartLevel(number);
		return phone;
	}

	static BaseEnemy[] Live()
	{
		LevelManager manager = Find<LevelManager>();
		// Gives an empty array when no LevelManager exists, for example once the results scene has
		// loaded. Otherwise it keeps only the manager's active enemies whose game objects are
		// active.
		return manager == null ? new BaseEnemy[0] : manager.enemyManager.activeEnemies.Where(e => e.gameObject.active).ToArray();
	}

	/// <summary>Plays on a quarter second at a time, at most that many times, until found gives something.</summary>
	static T WaitFor<T>(Phone phone, int tries, System.Func<T> found) where T : class
	{
		// Checks once before any waiting, so 20 tries means at most 5 s of game time.
		T thing = found();
		for (int i = 0; i < tries && thing == null; i++)
		{
			phone.Do("wait 0.25");
			thing = found();
		}
		return thing;
	}

	/// <summary>Cuts every web that can be cut now, leaves first.</summary>
	static void CutWebs()
	{
		// Live takes a snapshot, and killing a web can deactivate its branches in the same pass,
		// so each web's active flag is checked again before it is cut.
		foreach (Boss3Web web in Live().OfType<Boss3Web>())
			if (web.gameObject.active && web.IsVulnerable()) web.Kill(BaseEnemy.VulnerabilityTypes.LIGHTNING);
	}

	/// <summary>Plays on with the game's own hits until the level is over: webs, vulnerable heads and bodies, swinging arms, squids.</summary>
	static string Fight(Phone phone, float seconds)
	{
		string printed = "";
		// Stops after the given game time in 0.25 s steps, or as soon as "scene Results" has been
		// printed. For example, 40 s gives at most 160 waits.
		for (float t = 0; t < seconds && !printed.Contains("scene Results"); t += 0.25f)
		{
			printed += phone.Do("wait 0.25");
			// Refills the ship's hits every step so the fight cannot be lost.
			if (PlayerShip.playerShip) PlayerShip.playerShip.currentHits = PlayerShip.playerShip.maxHits;
			CutWebs();
			foreach (BaseEnemy e in Live())
			{
				Boss3Head head = e as Boss3Head;
				Boss4Arm arm = e as Boss4Arm;
				Boss4 boss = e as Boss4;
				// Each live enemy gets at most one kind of hit per step, checked in this order:
				// vulnerable head, swinging arm, vulnerable body, squid.
				if (head != null && head.state == Boss3Head.State.Vulnerable && head.body != null) head.Kill(BaseEnemy.VulnerabilityTypes.BOMB, head.transform.position);
				else if (arm != null && arm.state == Boss4Arm.State.Swinging) arm.Kill(BaseEnemy.VulnerabilityTypes.CANNON, arm.transform.position);
				else if (boss != null && boss.IsBodyVulnerable()) boss.Kill(BaseEnemy.VulnerabilityTypes.CANNON, boss.transform.position);
				else if (e is SquidBabyEnemy) { e.Kill(BaseEnemy.VulnerabilityTypes.CANNON); e.Kill(BaseEnemy.VulnerabilityTypes.CANNON); }
			}
		}
		// Do with no commands picks up what the last round of kills printed.
		return printed + phone.Do();
	}

	[Fact]
	public void BombBossBombsGrowThenExplodeOrTurnIntoEnemies()
	{
		Phone phone = Level(5);
		// Level 5 starts with boss music in place of the level music.
		Assert.Contains("scene ScrollingLevel 5\nsound bossMusic", started);
		Assert.DoesNotContain("levelMusic", started);
		// Waits up to 5 s for the first bomb, then checks that it grows over half a second.
		Boss2Bomb bomb = WaitFor(phone, 20, () => Find<Boss2Bomb>());
		Vector3 small = bomb.transform.localScale;
		phone.Do("wait 0.5");
		Assert.True(bomb.transform.localScale.x > small.x);
		string played = "";
		// Plays on in half seconds, at most 60 times (30 s). It stops once a bomb sound and a
		// clone have been printed and a live enemy other than a bomb exists.
		for (int i = 0; i < 60 && !(played.Contains("sound bossBomb") && played.Contains("(Clone)") && Live().Any(e => !(e is Boss2Bomb))); i++)
			played += phone.Do("wait 0.5", "look");
		Assert.Contains(Live(), e => e.name == "bombling(Clone)" || e.name == "bombSkull(Clone)");
		Assert.True(played.Contains("sound bossBomb"), played);
		Assert.Contains("scene Results", Fight(phone, 40));
	}

	[Fact]
	public void ABombShotAfterItArmedGrowsAgainWhenTheWaveTakesItBack()
	{
		Phone phone = Level(5);
		// Waits up to 20 s for an armed bomb that is not dying and whose screenPosition.y is below
		// 650.
		Boss2Bomb bomb = WaitFor(phone, 80, () => Live().OfType<Boss2Bomb>().FirstOrDefault(b => b.armed && !b.dying && b.screenPosition.y < 650));
		// The bomb weapon goes off 1.5 s after the tap; a live bomb walks about 160 px down the screen meanwhile.
		string played = phone.Do("tap 240 " + (960 - (int)bomb.screenPosition.y));
		// Gives the bomb up to 3 s to die.
		for (int i = 0; i < 12 && bomb.gameObject.active; i++) played += phone.Do("wait 0.25");
		Assert.Contains("sound enemyDeath", played);
		// What the wave does with the enemy its pool hands it.
		bomb.transform.position = new Vector3(0, 0, -6.5f);
		bomb.Reset();
		played += phone.Do("wait 0.5");
		Assert.DoesNotContain("exception", played);
		Assert.True(bomb.transform.localScale.x > 0.1f);
	}

	[Fact]
	public void WeaponsOnAVulnerableHeadMoveBoss3ToItsNextPhase()
	{
		Phone phone = Level(12);
		Boss3 boss = Find<Boss3>();
		Boss3Head head = boss.heads[0];
		Assert.Equal(1, boss.phase);
		// By 2.5 s in, the first head of Boss3 is spreading webs.
		phone.Do("wait 2.5");
		Assert.Equal(Boss3Head.State.Spreading, head.state);
		// Each of up to 80 rounds either waits 0.1 s for a cuttable web or swipes across one.
		for (int i = 0; i < 80 && head.state != Boss3Head.State.Vulnerable; i++)
		{
			Boss3Web leaf = head.webs.FirstOrDefault(w => w.gameObject.active && w.IsVulnerable());
			if (leaf == null)
			{
				phone.Do("wait 0.1");
				continue;
			}
			// Lightning across a web at the end of a strand, where the player sees it.
			Vector3 at = Camera.main.WorldToScreenPoint(leaf.transform.position);
			// WorldToScreenPoint counts y up from the bottom of the 800 px screen and swipes count
			// from the top, hence 800 - y. The swipe runs 40 px either side of the web in 0.1 s.
			int x = (int)at.x, y = 800 - (int)at.y;
			phone.Do("swipe " + (x - 40) + " " + y + " " + (x + 40) + " " + y + " 0.1", "wait 0.3");
		}
		Assert.Equal(Boss3Head.State.Vulnerable, head.state);
		// A swipe along the top of the screen, away from the ship, hits the vulnerable head and
		// moves the boss to phase 2.
		string hit = phone.Do("swipe 150 100 330 100 0.2", "wait 0.5");
		Assert.Contains("sound bossHit", hit);
		Assert.Equal(2, boss.phase);
		Assert.Contains("phase = 2", phone.Do("inspect Boss3"));
	}

	[Fact]
	public void Boss3DiesAfterThreePhases()
	{
		Phone phone = Level(12);
		string fight = Fight(phone, 120);
		Assert.Contains("sound bossDeath", fight);
		Assert.Contains("scene Results", fight);
		// Integer division rounds the enemy score down to hundreds, so 342 / 100 * 100 = 300. Any
		// score from 300 to 399 passes.
		Assert.Equal(300, ProgressTracker.progressTracker.GetLastEnemiesScore() / 100 * 100);
	}

	[Fact]
	public void ABoss4ArmStrikeCostsTheShipAHit()
	{
		Phone phone = Level(19);
		Boss4 boss = Find<Boss4>();
		// Level 19 opens in the flyby. Up to 20 s later the left arm swings and the boss is in its
		// tentacle state.
		Assert.Equal(Boss4.State.Flyby, boss.state);
		for (int i = 0; i < 80 && boss.leftArm.state != Boss4Arm.State.Swinging; i++) phone.Do("wait 0.25");
		Assert.Equal(Boss4.State.Tentacle, boss.state);
		PlayerShip ship = PlayerShip.playerShip;
		string struck = "";
		// Up to 15 s until the arm reaches clip 3, its strike. Squids are removed and hits
		// refilled every step so that only the arm can cost the hit.
		for (int i = 0; i < 60 && boss.leftArm.currentClip != 3; i++)
		{
			foreach (SquidBabyEnemy squid in Live().OfType<SquidBabyEnemy>()) squid.Deactivate();
			// Every death effect busy when the arm strikes.
			foreach (SpecialEffect effect in boss.leftArm.deathEffectPool.effects) effect.PlayEffect(effect.transform.position);
			ship.currentHits = ship.maxHits;
			struck = phone.Do("wait 0.25");
		}
		Assert.Equal(3, boss.leftArm.currentClip);
		Assert.Contains("sound hit", struck);
		Assert.DoesNotContain("exception", struck);
	}

	[Fact]
	public void Boss4LosesItsArmsAndArmourThenDiesAndCompletesTheGame()
	{
		Phone phone = Level(26);
		Boss4 boss = Find<Boss4>();
		// The first 30 s strip the left arm's armour, and a further 200 s at most must end the
		// fight.
		string fight = Fight(phone, 30);
		Assert.False(boss.leftArm.armored);
		fight += Fight(phone, 200);
		Assert.Contains("sound armorBreak", fight);
		Assert.Contains("sound bossDeath", fight);
		Assert.Contains("scene Results", fight);
		Assert.True(ProgressTracker.progressTracker.IsGameComplete());
		// Once the game is complete, the results screen's next button leads to the End scene.
		Assert.Contains("scene End", phone.Do("press nextButton"));
	}

	[Fact]
	public void WebsDieOnlyFromTheLeavesOrAsBombsAndTakeTheirBranches()
	{
		Phone phone = Level(12);
		Boss3Head head = Find<Boss3>().heads[0];
		Boss3Web parent = null;
		// Waits up to 10 s for a web with a parent and at least one live child.
		for (int i = 0; i < 40 && parent == null; i++)
		{
			phone.Do("wait 0.25");
			parent = head.webs.FirstOrDefault(w => w.parent != null && (w.children[0] || w.children[1]));
		}
		Assert.NotNull(parent);
		// Either child slot may be null or destroyed, and Unity's bool test covers both.
		Boss3Web child = parent.children[0] ? parent.children[0] : parent.children[1];
		Assert.False(parent.IsVulnerable());
		// A cannon hit on a web that still has branches leaves it alive.
		parent.Kill(BaseEnemy.VulnerabilityTypes.CANNON);
		Assert.True(parent.gameObject.active);
		Assert.False(child.IsVulnerable() && child.children.Any(c => c && c.gameObject.active));
		// A boss bomb kills the parent, takes its child with it and removes the parent from the
		// head's list.
		parent.Kill(BaseEnemy.VulnerabilityTypes.BOSSBOMB);
		Assert.False(parent.gameObject.active);
		Assert.False(child.gameObject.active);
		Assert.DoesNotContain(parent, head.webs);
		// The root ignores a boss bomb until BecomeBomb. After that a cannon hit clears every web,
		// and 1.5 s later the head is vulnerable.
		head.rootWeb.Kill(BaseEnemy.VulnerabilityTypes.BOSSBOMB);
		Assert.True(head.rootWeb.gameObject.active);
		head.rootWeb.BecomeBomb();
		Assert.True(head.rootWeb.IsVulnerable());
		head.rootWeb.Kill(BaseEnemy.VulnerabilityTypes.CANNON);
		Assert.DoesNotContain(head.webs, w => w.gameObject.active);
		phone.Do("wait 1.5");
		Assert.Equal(Boss3Head.State.Vulnerable, head.state);
	}

	/// <summary>
	/// Every quarter second, refills the ship and removes squids so the boss keeps cycling. It then
	/// checks that the level has not ended.
	/// </summary>
	static void Survive(Phone phone, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.25f)
		{
			PlayerShip.playerShip.currentHits = PlayerShip.playerShip.maxHits;
			foreach (SquidBabyEnemy squid in Live().OfType<SquidBabyEnemy>()) squid.Deactivate();
			phone.Do("wait 0.25");
		}
		Assert.False(Find<LevelManager>().IsLevelOver());
	}

	[Fact]
	public void Boss4ChoosesWhatFollowsAFlybyByItsArmsAndArmour()
	{
		Phone phone = Level(19);
		Boss4 boss = Find<Boss4>();
		// With both arms and the body armoured, the first flyby leads to the tentacle state.
		Survive(phone, 5.5f);
		Assert.Equal(Boss4.State.Tentacle, boss.nextState);
		// The next flybys follow on from each change. A bare left arm leads to shooting. A bare
		// body and right arm as well lead back to tentacles. With the right arm inactive, it is
		// shooting again.
		boss.leftArm.armored = false;
		boss.StartFlyby();
		Survive(phone, 5.6f);
		Assert.Equal(Boss4.State.Shooting, boss.nextState);
		boss.armored = false;
		boss.rightArm.armored = false;
		boss.StartFlyby();
		Survive(phone, 5.6f);
		Assert.Equal(Boss4.State.Tentacle, boss.nextState);
		boss.rightArm.gameObject.active = false;
		boss.StartFlyby();
		Survive(phone, 5.6f);
		Assert.Equal(Boss4.State.Shooting, boss.nextState);
	}
}
