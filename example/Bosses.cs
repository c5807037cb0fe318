/*
 * Builds the boss levels. BossLevel starts a level with a duration of 5 and allEnemiesMustDie set,
 * adds the boss track, then picks the boss by level number. Boss parts come from Part and are
 * gathered into predefined pools; minions come from EnemyPool. Any field that needs the
 * EnemyManager is queued in level.wiring, because LevelEnd creates that manager only after all
 * pools exist. Scrolling adds the background last.
 */
using UnityEngine;

/// <summary>The boss levels: 5 bombs, 12 Boss3, 19 and 26 Boss4, each with the boss track.</summary>
public static partial class Scenes
{
	static void BossLevel(int number)
	{
		// managerLast is false, so the level manager exists before the parts, and Enemy copies it
		// into each of them.
		Level level = LevelStart<LevelManager>(number, 5, true);
		SoundGroup track = Group(null, "bossTrack", "bossMusic");
		track.specialTrack = true;
		// Any number other than 5 or 12 gets the squid boss.
		if (number == 5) BombBoss(level);
		else if (number == 12) WebBoss(level);
		else SquidBoss(level);
		LevelEnd(level);
		Scrolling(number);
	}

	/// <summary>A pool of enemies placed in the scene rather than cloned, so the weapons can reach them.</summary>
	static void Predefined(Level level, string name, params BaseEnemy[] enemies)
	{
		// The pool object sits under the enemy root, while the listed enemies keep their own
		// parents.
		EnemyPool pool = Obj(name, Vector3.zero, level.enemyRoot.transform).AddComponent<EnemyPool>();
		pool.predefined = true;
		pool.enemies = enemies;
	}

	/// <summary>A boss part of type T placed in the scene with its collision.</summary>
	static T Part<T>(Level level, string name, Vector3 position, float worldRadius) where T : BaseEnemy
	{
		// Enemy is called with no parent, so the part is a root object; its motion and rotation
		// are zeroed so it stays where placed.
		T part = Enemy<T>(level, name, position, worldRadius);
		part.moveSpeed = 0;
		part.rotationRate = 0;
		part.large = true;
		return part;
	}

	static void BombBoss(Level level)
	{
		GameObject body = Obj("boss2Body", P(0, -7), level.enemyRoot.transform, true);
		body.transform.localScale = new Vector3(2, 1, 2);
		BaseEnemy bombling = EnemyPool<BaseEnemy>(level, "bombling", 5);
		SkullEnemy skull = EnemyPool<SkullEnemy>(level, "bombSkull", 3);
		skull.lightningAnimation = Sprite("skullLightning", P(0, -20), skull.transform).GetComponent<AnimationController>();
		Boss2Bomb bomb = EnemyPool<Boss2Bomb>(level, "boss2Bomb", 5);
		// The bomb's parent is the pool object made by EnemyPool; reparenting that pool under the
		// body keeps the bomb pool with the body.
		bomb.transform.parent.parent = body.transform;
		bomb.targetScale = Vector3.one;
		bomb.worldBlastRadius = 1.5f;
		bomb.rotationRate = 0;
		bomb.spawnedEnemyPath = Path(level, "bombSpread", false, P(2, -2), P(-2, 3), P(-4, 10));
		// Each template's parent holds its EnemyPool, so this hands the bomb the bombling and
		// skull pools.
		bomb.enemyPools = new[] { bombling.transform.parent.GetComponent<EnemyPool>(), skull.transform.parent.GetComponent<EnemyPool>() };
		// Deferred: the EnemyManager exists only once LevelEnd runs the wiring list.
		level.wiring.Add(manager => bomb.enemyManager = manager);
		// Five bombs, the first after 1 second and then one every 3 seconds, spawned just above
		// the body at z -7.
		Wave(level, bomb, 5, 1, 3, P(0, -6.5f));
	}

	static Boss3Head Head(Level level, string name, Vector3 position, Boss3 body)
	{
		Boss3Head head = Part<Boss3Head>(level, name, position, 0.8f);
		head.body = body;
		// Each head gets its own acid pool of 3. ShotPool also records the template in
		// shotTemplates, so LevelEnd gives it the EnemyManager.
		head.acidPool = ShotPool(level, level.enemyRoot.transform, name + "Acid", 3);
		head.webPool = WebPool(level, name + "Web");
		level.wiring.Add(manager => head.enemyManager = manager);
		return head;
	}

	static EnemyPool WebPool(Level level, string name)
	{
		Boss3Web web = EnemyPool<Boss3Web>(level, name, 8, 0.4f);
		web.rotationRate = 0;
		web.moveSpeed = 0;
		// The flags are combined with a bitwise OR and stored as an int.
		web.vulnerabilities = (int)(BaseEnemy.VulnerabilityTypes.ALL | BaseEnemy.VulnerabilityTypes.BOSSBOMB);
		AnimationController frames = web.GetComponent<AnimationController>();
		frames.useCustomFrames = true;
		frames.customFrames = new Rect[5];
		// Five frames, each a fifth of the texture's width; frame 2 spans x 0.4 to 0.6.
		for (int i = 0; i < 5; i++) frames.customFrames[i] = new Rect(0.2f * i, 0, 0.2f, 1);
		// The connector and overlay are children of the web template, parked at z -20 like the
		// other templates.
		web.connector = Obj(name + "Connector", P(0, -20), web.transform, true);
		web.connectorOverlay = Obj(name + "Overlay", P(0, -20), web.transform, true);
		web.bombEffect = EffectPool(name + "Blasts");
		// Returns the pool rather than the template, because heads store pools.
		return web.transform.parent.GetComponent<EnemyPool>();
	}

	static void WebBoss(Level level)
	{
		Boss3 boss = Part<Boss3>(level, "Boss3", P(0, -7), 2);
		boss.transform.localScale = new Vector3(6, 1, 2);
		// The heads sit 1 unit above the body: one at the centre and one 2.5 to either side.
		boss.heads = new[] { Head(level, "head0", P(0, -6), boss), Head(level, "head1", P(2.5f, -6), boss), Head(level, "head2", P(-2.5f, -6), boss) };
		// The body and all three heads go into one predefined pool.
		Predefined(level, "boss3Parts", boss, boss.heads[0], boss.heads[1], boss.heads[2]);
	}

	static Boss4Arm Arm(Level level, Boss4 boss, string name, float side)
	{
		// A side of 1 places the arm at x 9 and a side of -1 at x -9; the end point lies halfway
		// toward the centre.
		Boss4Arm arm = Part<Boss4Arm>(level, name, P(9 * side, 4), 0.5f);
		arm.transform.localScale = new Vector3(1, 1, 11);
		LineCollisionInfo line = arm.gameObject.AddComponent<LineCollisionInfo>();
		line.worldRadius = 0.5f;
		// One LineCollisionInfo fills both fields and replaces the circle that Enemy set as the
		// part's collision.
		arm.collision = arm.lineCollision = line;
		arm.boss = boss;
		arm.startPoint = Obj(name + "Start", P(9 * side, 4)).transform;
		arm.endPoint = Obj(name + "End", P(4.5f * side, 4)).transform;
		arm.armored = true;
		arm.armoredTexture = Tex(name + "Armour");
		arm.unarmoredTexture = Tex(name + "Bare");
		arm.hardModeTexture = Tex(name + "Hard");
		arm.armoredDeathPool = level.armour;
		arm.maxHits = 3;
		// Each range spans 0.5 radians on either side of 0 for side 1 and of pi for side -1; for
		// example, the right arm covers pi - 0.5 to pi + 0.5.
		arm.angleRangeMin = side > 0 ? -0.5f : Mathf.PI - 0.5f;
		arm.angleRangeMax = side > 0 ? 0.5f : Mathf.PI + 0.5f;
		arm.distanceOffset = 5;
		return arm;
	}

	static void SquidBoss(Level level)
	{
		// The boss is placed at the same point as leftPosition.
		Boss4 boss = Part<Boss4>(level, "Boss4", P(7, -5), 2);
		boss.transform.localScale = new Vector3(4, 1, 4);
		boss.armored = true;
		boss.armoredTexture = Tex("boss4Armour");
		boss.unarmoredTexture = Tex("boss4Bare");
		boss.hardModeTexture = Tex("boss4Hard");
		boss.armoredDeathPool = level.armour;
		boss.startPosition = Obj("boss4Start", P(0, -14)).transform;
		boss.phase1Position = Obj("boss4Phase1", P(0, -6)).transform;
		boss.phase2Position = Obj("boss4Phase2", P(0, -5)).transform;
		boss.leftPosition = Obj("boss4Left", P(7, -5)).transform;
		boss.rightPosition = Obj("boss4Right", P(-7, -5)).transform;
		SquidBabyEnemy squid = EnemyPool<SquidBabyEnemy>(level, "bossSquid", 6);
		squid.eggAnimation = Sprite("egg", P(0, -20), squid.transform).GetComponent<AnimationController>();
		level.wiring.Add(manager => squid.enemyManager = manager);
		boss.squidPool = squid.transform.parent.GetComponent<EnemyPool>();
		boss.inkPool = EnemyPool<BaseEnemy>(level, "ink", 3).transform.parent.GetComponent<EnemyPool>();
		boss.leftArm = Arm(level, boss, "leftArm", 1);
		boss.rightArm = Arm(level, boss, "rightArm", -1);
		// The spawners are Boss3Heads with no body, each with its own acid and web pools.
		boss.leftSpawner = Head(level, "leftSpawner", P(2, -4), null);
		boss.rightSpawner = Head(level, "rightSpawner", P(-2, -4), null);
		// Both spawners start inactive.
		boss.leftSpawner.gameObject.active = boss.rightSpawner.gameObject.active = false;
		// The boss, both arms and both spawners share one predefined pool.
		Predefined(level, "boss4Parts", boss, boss.leftArm, boss.rightArm, boss.leftSpawner, boss.rightSpawner);
	}
}
