/*
 * Plays the scrolling levels through the phone commands and checks what is printed and the game
 * state. Covered are the weapons (cannon swipe, lightning chain, bomb tap, two-finger shield),
 * each enemy kind, hit markers and lives, pause, hard mode, waves, trophies and scrolling art. A
 * few helpers read `look` output, whose lines are a name then x and y in screen pixels counted
 * from the top.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static World;

/// <summary>The normal levels played through the host: the ship, the weapons, the enemies, hits and pause.</summary>
public class LevelTests
{
	/// <summary>
	/// Looked up on each use rather than kept, so it follows whichever level the latest phone
	/// loaded.
	/// </summary>
	static LevelManager Manager { get { return Find<LevelManager>(); } }

	/// <summary>Where `look` shows the first object of that name.</summary>
	static Vector2 Spot(Phone phone, string name)
	{
		// Takes the first `look` line starting with the name and a space. words[1] is x and
		// words[2] is y. First throws if no such line exists.
		string[] words = phone.Do("look").Split('\n').First(l => l.StartsWith(name + " ")).Split(' ');
		return new Vector2(int.Parse(words[1]), int.Parse(words[2]));
	}

	/// <summary>A swipe down across the point, not from the ship: lightning.</summary>
	static string Zap(Phone phone, Vector2 at)
	{
		// For example, a point at (200, 300) gives a swipe from (200, 240) to (200, 420) over 0.2
		// s, then a 0.5 s wait.
		return phone.Do("swipe " + at.x + " " + (at.y - 60) + " " + at.x + " " + (at.y + 120) + " 0.2", "wait 0.5");
	}

	[Fact]
	public void ALevelRunsFromTheIntroToItsResults()
	{
		Phone phone = new Phone();
		// Goes from the menu into a normal new game and on into level 0, then plays until it is
		// running.
		string run = phone.Start("press newGameButton", "press normalGameButton", "wait 3", "tap 240 400", "wait 4", "tap 240 400", "wait 4", "tap 240 400", "wait 4");
		Assert.Contains("scene ScrollingLevel 0\nsound levelMusic\nsound respawn", run);
		Assert.Contains("sound running", run);
		Assert.Contains("PlayerShip 240 700", phone.Do("look"));
		Assert.Contains("basic(Clone)", phone.Do("wait 1", "look"));
		// A swipe starting at the ship's spot (240, 700) fires the cannon, and at least one point
		// is scored.
		phone.Do("swipe 240 700 200 400 0.5", "wait 2");
		int points = Manager.pointsAcquired;
		Assert.True(points > 0);
		Assert.Contains("scene Results", phone.Do("wait 40"));
		Assert.Equal(0, ProgressTracker.progressTracker.GetHighestLevelCompleted());
		Assert.Equal(points, ProgressTracker.progressTracker.GetLastEnemiesScore());
		// The progress file holds key=value lines, so a completed level 0 shows up as
		// HighestLevel=0.
		Assert.Contains("HighestLevel=0", System.IO.File.ReadAllText(phone.progressFile));
	}

	[Fact]
	public void ASwipeFromTheShipFiresTheCannon()
	{
		Phone phone = new Phone();
		phone.StartLevel(2);
		int swipeEnds = 0;
		// Counts swipe-end events: the one swipe must give exactly one.
		ClickTracker.clickTracker.SwipeEndListeners.Add(swipe => swipeEnds++);
		string fired = phone.Do("wait 2.5", "swipe 240 700 200 400 0.5", "wait 1.3");
		Assert.Equal(1, swipeEnds);
		Assert.Contains("sound cannon", fired);
		Assert.Contains("sound enemyDeath", fired);
		Assert.Equal(1, Manager.pointsAcquired);
	}

	[Fact]
	public void ASwipeAcrossEnemiesChainsLightning()
	{
		Phone phone = new Phone();
		phone.StartLevel(2);
		// A swipe down at x = 140 that does not start at the ship chains lightning. It gives two
		// zaps and two deaths, no cannon, and two points.
		string chain = phone.Do("wait 2.7", "swipe 140 0 140 250 0.3", "wait 1");
		Assert.Equal(2, chain.Split('\n').Count(l => l == "sound zap"));
		Assert.Equal(2, chain.Split('\n').Count(l => l == "sound enemyDeath"));
		Assert.DoesNotContain("sound cannon", chain);
		Assert.Equal(2, Manager.pointsAcquired);
	}

	[Fact]
	public void ATapPlacesABombThatGoesOffAfterItsFuse()
	{
		Phone phone = new Phone();
		phone.StartLevel(2);
		// A tap at screen (140, 150) puts the bomb at world (2, 0, -5). It is silent 1.2 s later
		// and has gone off by 2.0 s.
		phone.Do("wait 2.7", "tap 140 150");
		Bomb bomb = Find<Bomb>();
		Assert.Equal(new Vector3(2, 0, -5), bomb.transform.position);
		Assert.DoesNotContain("sound bomb", phone.Do("wait 1.2"));
		string blast = phone.Do("wait 0.8");
		Assert.Contains("sound bomb\nsound enemyDeath", blast);
		Assert.Equal(1, Manager.pointsAcquired);
	}

	[Fact]
	public void TwoFingersRaiseAShieldThatStopsShots()
	{
		Phone phone = new Phone();
		phone.StartLevel(2);
		// Two fingers held 1.9 s at (140, 600) and (340, 600), twice, raise the shield. It blocks
		// shots, so the ship keeps every hit.
		string held = phone.Do("wait 6", "two 140 600 340 600 1.9", "wait 0.5", "two 140 600 340 600 1.9");
		Assert.Contains("sound shieldHum", held);
		Assert.Contains("sound shieldHit", held);
		Assert.DoesNotContain("sound hit", held);
		Assert.Equal(PlayerShip.playerShip.maxHits, PlayerShip.playerShip.currentHits);

		// A shot the shield stops where it covers the ship does not hit the ship as well.
		Shield shield = PlayerShip.playerShip.shield;
		shield.gameObject.active = true;
		Vector3 ship = PlayerShip.playerShip.transform.position;
		// Stretches the shield 2 units either side of the ship and starts an enemy shot at the
		// ship itself. Within 0.03 s the shield must take it and the ship must not.
		shield.PositionShield(ship + Vector3.right * 2, ship - Vector3.right * 2);
		BaseProjectile shot = Named<ProjectilePool>("enemyShots").GetAvailable();
		shot.Reset(ship, Vector3.forward);
		string blocked = phone.Do("wait 0.03");
		Assert.Contains("sound shieldHit", blocked);
		Assert.DoesNotContain("sound hit", blocked);
		Assert.False(shot.gameObject.active);
	}

	[Fact]
	public void EnemyKindsActAsTheirClassesSay()
	{
		Phone phone = new Phone();
		phone.StartLevel(3);
		bool fired = false;
		// Up to 80 quarter seconds on level 3, until a teleporter and an enemy shot both appear in
		// `look`.
		for (int i = 0; i < 80 && !fired; i++)
			fired = phone.Do("wait 0.25", "look").Contains("teleporter(Clone)") && phone.Do("look").Contains("enemyShotsShot");
		Assert.True(fired);
		// Up to 20 s for an unarmoured squid at z of 0 or more.
		for (int i = 0; i < 40 && !Object.FindObjectsOfType<SquidBabyEnemy>().Any(s => !s.armored && s.transform.position.z >= 0); i++)
			phone.Do("wait 0.5");
		Assert.Contains(Object.FindObjectsOfType<SquidBabyEnemy>(), s => !s.armored && s.transform.position.z >= 0);

		phone = new Phone();
		phone.StartLevel(4);
		phone.Do("wait 10");
		BaseEnemy elite = Named<BaseEnemy>("elite(Clone)");
		// On level 4 the first zap breaks the elite's armour. A second later at least two walker
		// shots exist, and the next zap kills it.
		Assert.Contains("sound armorBreak", Zap(phone, Spot(phone, "elite(Clone)")));
		Assert.True(elite.gameObject.active);
		phone.Do("wait 1");
		Assert.True(Object.FindObjectsOfType<WalkerShotEnemy>().Length >= 2);
		Assert.Contains("sound enemyDeath", Zap(phone, Spot(phone, "elite(Clone)")));
		Assert.False(elite.gameObject.active);

		phone = new Phone();
		phone.StartLevel(1);
		phone.Do("wait 6");
		SkullEnemy skull = Find<SkullEnemy>();
		// The bomb goes off 1.5 s after the tap, when the skull has come about 140 px further down.
		Vector2 blast = Spot(phone, "skull(Clone)") + new Vector2(0, 140);
		Assert.Contains("sound bomb", phone.Do("tap " + blast.x + " " + blast.y, "wait 1.6"));
		Vector2 spot = Spot(phone, "skull(Clone)");
		Assert.True((spot - blast).magnitude < 50, "the blast missed the skull at " + spot);
		Assert.True(skull.gameObject.active);
		Assert.Contains("sound enemyDeath", Zap(phone, spot));
		Assert.False(skull.gameObject.active);
		Assert.Contains("deathEffectsEffect(Clone)", phone.Do("look"));

		// A manta taken back from its pool turns toward its first point before it moves.
		phone = new Phone();
		phone.StartLevel(2);
		EnemyWave mantas = Manager.enemyManager.waves.First(w => w.enemyPool.baseEnemy is MantaEnemy);
		mantas.totalEnemiesInWave = 3;
		// Cuts the manta wave to 3 enemies and plays in 0.03 s steps, up to 1500 of them (45 s),
		// refilling the ship until the wave completes.
		for (int i = 0; i < 1500 && !mantas.isComplete; i++, phone.Do("wait 0.03"))
			PlayerShip.playerShip.currentHits = PlayerShip.playerShip.maxHits;
		phone.Do("wait 0.1");
		// At least one manta must still be within 0.1 of the spawn point's z.
		Assert.Contains(Object.FindObjectsOfType<MantaEnemy>(), m => Mathf.Abs(m.transform.position.z - mantas.spawnPosition.position.z) < 0.1f);
	}

	/// <summary>The markers with that name that `look` shows on the screen.</summary>
	static string[] Markers(Phone phone, string name)
	{
		// Keeps lines whose name is followed directly by a digit, such as hp0, and whose y is
		// under 800, which is on the screen.
		return phone.Do("look").Split('\n').Where(l => l.StartsWith(name) && char.IsDigit(l[name.Length]) && int.Parse(l.Split(' ')[2]) < 800).ToArray();
	}

	/// <summary>Waits until that is printed; returns all printed meanwhile.</summary>
	static string Until(Phone phone, string printed)
	{
		string text = "";
		// At most 120 quarter seconds, that is 30 s.
		for (int i = 0; i < 120 && !text.Contains(printed); i++) text += phone.Do("wait 0.25");
		return text;
	}

	[Fact]
	public void HitsCostMarkersThenLivesThenTheLevel()
	{
		Phone phone = new Phone();
		phone.StartLevel(2);
		phone.Do("wait 3");
		// Level 2 starts with two hit-point markers on the right and one life on the left. A hit
		// removes hp0.
		Assert.Equal(new[] { "hp0 455 725", "hp1 455 775" }, Markers(phone, "hp"));
		Assert.Equal(new[] { "life0 25 725" }, Markers(phone, "life"));
		Assert.Contains("sound hit", Until(phone, "sound hit"));
		Assert.Equal(new[] { "hp1 455 775" }, Markers(phone, "hp"));
		Assert.Contains("sound death", Until(phone, "sound death"));
		Assert.Contains("sound respawn", Until(phone, "sound respawn"));
		// After the first death and respawn, no life marker is left and both hit-point markers are
		// back. The second death brings the fail popup.
		Assert.Empty(Markers(phone, "life"));
		Assert.Equal(2, Markers(phone, "hp").Length);
		Assert.Contains("sound death", Until(phone, "sound death"));
		phone.Do("wait 2");
		Assert.Contains("failPopup", phone.Do("look"));
		Assert.Contains("button menuButton", phone.Gui());
		Assert.Contains("scene ScrollingLevel 2", phone.Do("press retryButton"));
		// Key T ends the retried level as lost, as WasLevelLost confirms.
		phone.Do("wait 1", "key T", "wait 2");
		Assert.True(Manager.WasLevelLost());
		Assert.Contains("scene Menu", phone.Do("press menuButton"));
	}

	[Fact]
	public void PauseStopsTimeUntilResumed()
	{
		Phone phone = new Phone();
		phone.StartLevel(0);
		Color light = RenderSettings.ambientLight;
		phone.Do("wait 2", "key Escape");
		Assert.True(Manager.paused);
		// Pausing halves the red channel of the ambient light (to 3 digits) and stops time, so an
		// enemy stays put for a second. Resuming restores both.
		Assert.Equal(light.r * 0.5f, RenderSettings.ambientLight.r, 3);
		Assert.Equal(0, Time.timeScale);
		Vector3 enemy = Find<BaseEnemy>().transform.position;
		phone.Do("wait 1");
		Assert.Equal(enemy, Find<BaseEnemy>().transform.position);
		Assert.Contains("button resumeButton", phone.Gui());
		phone.Do("press resumeButton");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(light, RenderSettings.ambientLight);
		phone.Do("press pauseButton");
		Assert.True(Manager.paused);
		// Suspending and resuming the app right after a resume leaves the game paused again. The
		// menu button still restores the time scale to 1.
		phone.Do("press resumeButton", "suspend", "resume");
		Assert.True(Manager.paused);
		Assert.Contains("scene Menu", phone.Do("press menuButton"));
		Assert.Equal(1, Time.timeScale);
	}

	static T Named<T>(string name) where T : Component
	{
		// Takes the first active component with that name in creation order, which is the order
		// this FindObjectsOfType gives. It throws if there is none.
		return Object.FindObjectsOfType<T>().First(c => c.name == name);
	}

	[Fact]
	public void ArmourComesOffFirstAndElitesHitTwiceInHardMode()
	{
		Phone phone = new Phone();
		phone.Start("press newGameButton", "press normalGameButton");
		// Marks the new game as hard before level 4 loads, so the elite shows the eliteHard
		// texture.
		ProgressTracker.progressTracker.OnNewGame(true);
		phone.Do("load ScrollingLevel 4");
		phone.Do("wait 10");
		BaseEnemy elite = Named<BaseEnemy>("elite(Clone)");
		Assert.Equal("eliteHard", elite.renderer.material.mainTexture.name);
		// The first cannon hit only swaps eliteHard for eliteBare and breaks the armour. The
		// second kills for one point.
		elite.Kill(BaseEnemy.VulnerabilityTypes.CANNON);
		Assert.True(elite.gameObject.active);
		Assert.Equal("eliteBare", elite.renderer.material.mainTexture.name);
		Assert.Contains("sound armorBreak", phone.Do());
		elite.Kill(BaseEnemy.VulnerabilityTypes.CANNON);
		Assert.False(elite.gameObject.active);
		Assert.Equal(1, Manager.pointsAcquired);
		Assert.Equal("deathEffectsHard", Named<SpecialEffect>("deathEffectsEffect(Clone)").renderer.material.mainTexture.name);

		phone.Do("wait 1.5");
		BaseEnemy second = Named<BaseEnemy>("elite(Clone)");
		int hits = PlayerShip.playerShip.currentHits;
		second.HitPlayer();
		// A hard-mode elite costs the ship 2 hits, while on a normal game the same elite costs 1.
		Assert.Equal(hits - 2, PlayerShip.playerShip.currentHits);

		phone = new Phone();
		phone.StartLevel(4);
		phone.Do("wait 10");
		hits = PlayerShip.playerShip.currentHits;
		Named<BaseEnemy>("elite(Clone)").HitPlayer();
		Assert.Equal(hits - 1, PlayerShip.playerShip.currentHits);
	}

	[Fact]
	public void ABlockingEnemyStopsTheCannonBall()
	{
		Phone phone = new Phone();
		phone.StartLevel(0);
		phone.Do("wait 7", "swipe 240 700 240 500 0.5");
		CannonBall shot = Find<CannonBall>();
		BaseEnemy armoured = Named<BaseEnemy>("armoured(Clone)");
		// Moves the cannon ball onto the armoured enemy. Within 0.03 s the ball is gone and the
		// enemy is alive but marked as hit.
		shot.transform.position = armoured.transform.position;
		phone.Do("wait 0.03");
		Assert.False(shot.gameObject.active);
		Assert.True(armoured.gameObject.active);
		Assert.True(armoured.wasHit);
	}

	[Fact]
	public void AWaveCompletesOnlyOnceAllItsEnemiesWereHandedOut()
	{
		Phone phone = new Phone();
		phone.StartLevel(0);
		// Passing true includes inactive waves, so the basic wave is found before it starts. With
		// 6 enemies it is not complete at 6 s but is by 20 s.
		EnemyWave wave = Manager.enemyManager.GetComponentsInChildren<EnemyWave>(true).First(w => w.enemyPool.baseEnemy.name == "basic");
		wave.totalEnemiesInWave = 6;
		phone.Do("wait 6");
		Assert.False(wave.isComplete);
		phone.Do("wait 14");
		Assert.True(wave.isComplete);
	}

	[Fact]
	public void ALevelThatNeedsAllEnemiesDeadWaitsForThem()
	{
		Phone phone = new Phone();
		phone.StartLevel(0);
		Manager.allEnemiesMustDie = true;
		phone.Do("wait 37");
		// Takes an enemy from the pool after 37 s, places it at (3, 0, -9) with no path and resets
		// it. The level keeps running while it lives, and killing it reaches results within 2 s.
		BaseEnemy late = Named<EnemyPool>("basicPool").GetAvailable();
		late.transform.position = new Vector3(3, 0, -9);
		late.path = null;
		late.Reset();
		phone.Do("wait 5");
		Assert.True(late.gameObject.active);
		Assert.Equal(LevelManager.LevelState.Running, Manager.levelState);
		late.Kill(BaseEnemy.VulnerabilityTypes.BOMB);
		Assert.Contains("scene Results", phone.Do("wait 2"));
	}

	[Fact]
	public void TrophyPiecesAreRecordedOnAWinOnly()
	{
		Phone phone = new Phone();
		phone.StartLevel(0);
		phone.Do("wait 9");
		// A trophy killed 9 s in plays its sound and is listed as piece 0. A loss forced with key
		// T does not record it.
		Named<TrophyPieceItem>("trophyPiece(Clone)").Kill(BaseEnemy.VulnerabilityTypes.CANNON);
		Assert.Contains("sound trophy", phone.Do());
		Assert.Equal(new[] { 0 }, Manager.trophyPiecesAcquired);
		phone.Do("key T", "wait 2");
		Assert.False(ProgressTracker.progressTracker.IsTrophyPieceAcquired(0));
		phone.Do("press retryButton", "wait 9");
		Named<TrophyPieceItem>("trophyPiece(Clone)").Kill(BaseEnemy.VulnerabilityTypes.LIGHTNING);
		// On the retried run the trophy is taken with lightning. The win records piece 0 with a
		// trophy score of 10.
		Assert.Contains("scene Results", phone.Do("wait 35"));
		Assert.True(ProgressTracker.progressTracker.IsTrophyPieceAcquired(0));
		Assert.Equal(10, ProgressTracker.progressTracker.GetLastTrophyScore());
	}

	[Fact]
	public void ScrollingArtRunsAndComesBack()
	{
		Phone phone = new Phone();
		phone.StartLevel(1);
		GameObject ground = Named<LevelScrollWithTextureSwap>("ground").gameObject;
		Texture first = ground.renderer.material.mainTexture;
		Vector2 offset = Named<LevelScroll>("groundShadow").renderer.material.mainTextureOffset;
		Transform piece = Named<BackgroundElementScroll>("groundPiece1").transform;
		// 0.35 s in, the ground texture has swapped, the shadow offset has moved and the ground
		// piece is beyond z = 3.
		phone.Do("wait 0.35");
		Assert.NotEqual(first, ground.renderer.material.mainTexture);
		Assert.NotEqual(offset, Named<LevelScroll>("groundShadow").renderer.material.mainTextureOffset);
		Assert.True(piece.position.z > 3);
		System.Collections.Generic.HashSet<int> columns = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 15; i++, phone.Do("wait 0.3"))
			columns.Add((int)(Named<LevelScroll>("groundShadow").renderer.material.mainTextureOffset.x * 4 + 0.5f) % 4);
		Assert.Equal(4, columns.Count);
		Assert.True(piece.position.z < 0);
		Assert.NotEqual(Vector2.zero, Named<SimpleScrolling>("clouds").renderer.material.mainTextureOffset);
	}
}
