/*
 * Holds the building blocks every combat level uses, plus the normal-level layout. LevelStart adds
 * bounds, input, the level manager (possibly deferred), effect pools, the enemy shot pool and the
 * enemy root, and returns a Level that carries what later steps need. Pools, enemies, paths and
 * waves then go under the enemy root. Anything that needs the EnemyManager is queued in
 * shotTemplates or wiring. LevelEnd must run last: it creates the EnemyManager after all pools,
 * runs the queued wiring, and builds the ship, weapons and any deferred manager. NormalLevel
 * chooses one of five enemy mixes from the level's place and area.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The level scenes: what every level holds, and the waves of the normal levels.</summary>
public static partial class Scenes
{
	/// <summary>The parts of a level that its waves and weapons are wired to.</summary>
	class Level
	{
		/// <summary>
		/// Null until addManager runs; Enemy copies this at creation, so a template gets the
		/// manager only if the manager was added first.
		/// </summary>
		public LevelManager manager;
		/// <summary>
		/// Run by LevelStart, or by LevelEnd when managerLast is set.
		/// </summary>
		public System.Action addManager;
		public GameObject enemyRoot;
		public SpecialEffectPool deaths, armour;
		public ProjectilePool shots;
		/// <summary>
		/// Filled by ShotPool; LevelEnd gives each one the EnemyManager.
		/// </summary>
		public List<BaseProjectile> shotTemplates = new List<BaseProjectile>();
		/// <summary>
		/// Callbacks held until LevelEnd has created the EnemyManager.
		/// </summary>
		public List<System.Action<EnemyManager>> wiring = new List<System.Action<EnemyManager>>();
		public EnemyManager enemies;
		public PlayerShip player;
		public CannonBall cannon;
		public Bomb bomb;
		public Lightning lightning;
	}

	/// <summary>
	/// Places a point on the ground plane with y 0, the plane the downward camera sees.
	/// </summary>
	static Vector3 P(float x, float z) { return new Vector3(x, 0, z); }

	static GameObject Sprite(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = Obj(name, position, parent, true);
		go.AddComponent<AnimationController>();
		return go;
	}

	/// <summary>ScreenBounds with markers at the screen's corners, then the touch input every level reads.</summary>
	static void BoundsAndInput()
	{
		ScreenBounds bounds = Add<ScreenBounds>("ScreenBounds");
		// The markers sit at the extremes of the camera's view: x 4.8 and -4.8, z -8 and 8.
		bounds.inGameMarker1 = Obj("marker1", P(4.8f, -8), bounds.transform).transform;
		bounds.inGameMarker2 = Obj("marker2", P(-4.8f, 8), bounds.transform).transform;
		Add<TouchHandler>("TouchHandler");
		Add<ClickTracker>("ClickTracker");
	}

	/// <summary>
	/// Bounds, input, the level manager, effect and shot pools, and the enemy root (its manager comes after the pools).
	/// With managerLast the level manager is added after the ship and weapons, so they start before it.
	/// </summary>
	static Level LevelStart<T>(int number, float duration, bool allEnemiesMustDie, bool managerLast = false) where T : LevelManager
	{
		BoundsAndInput();
		Level level = new Level();
		GameObject managerObject = new GameObject("LevelManager");
		// Made before the manager and captured by the closure along with number, duration and the
		// flag, so the closure can run later.
		GameObject failPopup = Obj("failPopup", P(0, -2), null, true);
		level.addManager = () =>
		{
			level.manager = managerObject.AddComponent<T>();
			level.manager.levelNumber = number;
			level.manager.levelDuration = duration;
			level.manager.allEnemiesMustDie = allEnemiesMustDie;
			level.manager.failPopup = failPopup;
		};
		if (!managerLast) level.addManager();
		level.deaths = EffectPool("deathEffects");
		level.armour = EffectPool("armourEffects");
		GameObject shotRoot = new GameObject("Projectiles");
		// A pool of 6 enemy shots goes under Projectiles; ProjectileManager is added after the
		// pool.
		level.shots = ShotPool(level, shotRoot.transform, "enemyShots", 6);
		shotRoot.AddComponent<ProjectileManager>();
		level.enemyRoot = new GameObject("Enemies");
		return level;
	}

	static SpecialEffectPool EffectPool(string name)
	{
		GameObject pool = new GameObject(name);
		// The template effect is parked at z -20, outside the visible range of -8 to 8.
		GameObject effect = Sprite(name + "Effect", P(0, -20), pool.transform);
		SpecialEffect special = effect.AddComponent<SpecialEffect>();
		special.animationController = effect.GetComponent<AnimationController>();
		special.randomRotation = true;
		HardModeEffectSwapper swapper = effect.AddComponent<HardModeEffectSwapper>();
		swapper.effect = special;
		// The hard texture name is the pool name plus "Hard", for example "deathEffectsHard".
		swapper.hardModeTexture = Tex(name + "Hard");
		SpecialEffectPool effects = pool.AddComponent<SpecialEffectPool>();
		effects.baseEffect = special;
		return effects;
	}

	static ProjectilePool ShotPool(Level level, Transform root, string name, int size)
	{
		GameObject pool = Obj(name, Vector3.zero, root);
		GameObject shot = Sprite(name + "Shot", P(0, -20), pool.transform);
		BaseProjectile projectile = shot.AddComponent<BaseProjectile>();
		projectile.moveSpeed = 4;
		// Recorded so LevelEnd can give it the EnemyManager.
		level.shotTemplates.Add(projectile);
		ProjectilePool shots = pool.AddComponent<ProjectilePool>();
		shots.baseProjectile = projectile;
		shots.maxProjectiles = size;
		return shots;
	}

	/// <summary>An enemy of type T with its collision, wired to the level.</summary>
	static T Enemy<T>(Level level, string name, Vector3 position, float worldRadius, Transform parent = null) where T : BaseEnemy
	{
		GameObject enemy = Sprite(name, position, parent);
		BaseCollisionInfo collision = enemy.AddComponent<BaseCollisionInfo>();
		collision.worldRadius = worldRadius;
		T template = enemy.AddComponent<T>();
		template.collision = collision;
		template.levelManager = level.manager;
		template.deathEffectPool = level.deaths;
		return template;
	}

	/// <summary>An enemy template of type T in a pool under the enemy root.</summary>
	static T EnemyPool<T>(Level level, string name, int size, float worldRadius = 0.5f) where T : BaseEnemy
	{
		// The template becomes a child of its pool object, so callers and Wave find the EnemyPool
		// through transform.parent.
		GameObject pool = Obj(name + "Pool", Vector3.zero, level.enemyRoot.transform);
		T template = Enemy<T>(level, name, P(0, -20), worldRadius, pool.transform);
		template.armorEffectPool = level.armour;
		// These are defaults that callers change afterwards, as the skull's moveSpeed of 2 does.
		template.moveSpeed = 3;
		template.turningRate = 0.15f;
		template.pathReachedThreshold = 0.4f;
		EnemyPool enemies = pool.AddComponent<EnemyPool>();
		enemies.baseEnemy = template;
		enemies.maxEnemies = size;
		enemies.hardModeTexture = Tex(name + "Hard");
		return template;
	}

	static EnemyPath Path(Level level, string name, bool toPlayer, params Vector3[] points)
	{
		GameObject go = Obj(name, Vector3.zero, level.enemyRoot.transform);
		EnemyPath path = go.AddComponent<EnemyPath>();
		path.toPlayer = toPlayer;
		path.pathPoints = new Transform[points.Length];
		// Each point is a child transform named with its index, such as "sweep0".
		for (int i = 0; i < points.Length; i++) path.pathPoints[i] = Obj(name + i, points[i], go.transform).transform;
		return path;
	}

	static EnemyWave Wave(Level level, BaseEnemy template, int count, float delay, float interval, Vector3 spawn, EnemyPath path = null)
	{
		GameObject go = Obj("wave " + template.name, Vector3.zero, level.enemyRoot.transform);
		EnemyWave wave = go.AddComponent<EnemyWave>();
		// Needs a template made by EnemyPool, whose parent holds the pool.
		wave.enemyPool = template.transform.parent.GetComponent<EnemyPool>();
		wave.totalEnemiesInWave = count;
		wave.spawnStartDelay = delay;
		wave.spawnInterval = interval;
		wave.spawnPosition = Obj("spawn " + template.name, spawn, go.transform).transform;
		wave.path = path;
		// With no path, toPlayer is false.
		wave.toPlayer = path != null && path.toPlayer;
		return wave;
	}

	/// <summary>The enemy manager after its pools, then the ship and the four weapons, live from the start.</summary>
	static void LevelEnd(Level level)
	{
		// Added only after every pool under the enemy root exists.
		level.enemies = level.enemyRoot.AddComponent<EnemyManager>();
		foreach (BaseProjectile shot in level.shotTemplates) shot.enemyManager = level.enemies;
		foreach (System.Action<EnemyManager> wire in level.wiring) wire(level.enemies);

		GameObject ship = Sprite("PlayerShip", P(0, 6));
		PlayerShip player = level.player = ship.AddComponent<PlayerShip>();
		player.levelManager = level.manager;
		player.enteringPosition = Obj("entering", P(0, 9)).transform;
		player.endingPosition = Obj("ending", P(0, 6)).transform;
		player.deathPosition = Obj("death", P(0, 10)).transform;
		player.pill = Sprite("pill", P(0, 9)).transform;
		player.pillAnimationController = player.pill.GetComponent<AnimationController>();
		player.explosionAnimation = Sprite("explosion", P(0, 6)).GetComponent<AnimationController>();
		GameObject shieldObject = Sprite("shield", P(0, -20));
		Shield shield = shieldObject.AddComponent<Shield>();
		shield.width = 3;
		shield.end1 = Sprite("shieldEnd1", P(0, -20)).transform;
		shield.end2 = Sprite("shieldEnd2", P(0, -20)).transform;
		player.shield = shield;
		player.hpPanel = Obj("hpPanel", P(0, 8), null, true).transform;
		player.livesPanel = Obj("livesPanel", P(0, 8), null, true).transform;
		player.hpMarkers = new Transform[5];
		// Markers are spaced 1 apart from z 8.5 to 12.5; the life markers below use the same
		// spacing.
		for (int i = 0; i < 5; i++) player.hpMarkers[i] = Obj("hp" + i, P(0, 8.5f + i), player.hpPanel, true).transform;
		player.lifeMarkers = new Transform[4];
		for (int i = 0; i < 4; i++) player.lifeMarkers[i] = Obj("life" + i, P(0, 8.5f + i), player.livesPanel, true).transform;

		level.cannon = Sprite("CannonBall", P(0, -20)).AddComponent<CannonBall>();
		level.cannon.hitRadius = 0.5f;
		level.bomb = Sprite("Bomb", P(0, -20)).AddComponent<Bomb>();
		level.bomb.fuseDuration = 1.5f;
		Lightning lightning = level.lightning = Add<Lightning>("Lightning");
		lightning.lightningEffect = Sprite("lightningEffect", Vector3.zero);
		lightning.lightningEffect.active = false;
		// Lightning sets the length of the bolt array; each slot gets its own inactive display.
		for (int i = 0; i < lightning.bolt.Length; i++)
		{
			GameObject bolt = Obj("bolt" + i, Vector3.zero, null, true);
			lightning.bolt[i] = bolt.AddComponent<LightningBoltDisplay>();
			bolt.active = false;
		}
		// A deferred manager is added here, after the ship and weapons.
		if (level.manager == null) level.addManager();
		level.manager.enemyManager = level.enemies;
	}

	/// <summary>The scrolling ground, two drifting pieces on it and a layer of clouds.</summary>
	static void Scrolling(int number)
	{
		GameObject ground = Obj("ground", P(0, 0), null, true);
		ground.transform.localScale = new Vector3(10, 1, 16);
		// Odd levels get a ground that swaps between 3 textures, and a second "groundShadow"
		// object takes the LevelScroll. Even levels scroll their single ground.
		if (number % 2 == 1)
		{
			LevelScrollWithTextureSwap swap = ground.AddComponent<LevelScrollWithTextureSwap>();
			swap.frames = Textures("groundFrame", 3);
			swap.state = LevelScrollWithTextureSwap.State.OscilateForward;
			ground = Obj("groundShadow", P(0, 0), null, true);
			ground.transform.localScale = new Vector3(10, 1, 16);
		}
		LevelScroll scroll = ground.AddComponent<LevelScroll>();
		scroll.fitToScreen = true;
		scroll.scrollSpeed = new Vector2(0, 0.1f);
		for (int i = 0; i < 2; i++)
		{
			// The two pieces start at (2, -3) and (-2, 3).
			BackgroundElementScroll piece = Obj("groundPiece" + i, P(2 - 4 * i, -3 + 6 * i), null, true).AddComponent<BackgroundElementScroll>();
			piece.mainLevel = scroll;
			// Finds the ScreenBounds that BoundsAndInput created.
			piece.screenBounds = (ScreenBounds)Object.FindObjectOfType(typeof(ScreenBounds));
			piece.angleRangeMax = 360;
		}
		Obj("clouds", P(0, 0), null, true).AddComponent<SimpleScrolling>().scrollSpeed = new Vector2(0.02f, 0.05f);
	}

	/// <summary>Levels 0-4 of each area of seven: waves of the regular enemy kinds and a trophy piece.</summary>
	static void NormalLevel(int number)
	{
		// Level 9 gives place 2 in area 1; Build sends only places 0 to 4 here.
		int place = number % 7, area = number / 7;
		// Only place 4 requires every enemy to die.
		Level level = LevelStart<LevelManager>(number, 40, place == 4);

		BaseEnemy basic = EnemyPool<BaseEnemy>(level, "basic", 4);
		// Four basics, the first at 1 second and then one every second, on the sweep path.
		Wave(level, basic, 4, 1, 1, P(2, -9), Path(level, "sweep", false, P(2, -4), P(-2, 0), P(-3, 10)));
		BaseEnemy rammer = EnemyPool<BaseEnemy>(level, "rammer", 2);
		// Two rammers from 14 seconds on a path aimed at the player.
		Wave(level, rammer, 2, 14, 2, P(-3, -9), Path(level, "dive", true, P(-3, -3), P(0, 3), P(0, 6)));

		// The mix shifts with the area: place 2 gives case 2 in area 0 and case 3 in area 1, and
		// level 11 (place 4, area 1) gives case 0.
		switch ((place + area) % 5)
		{
			case 0:
				BaseEnemy armoured = EnemyPool<BaseEnemy>(level, "armoured", 3);
				Armour(armoured);
				// A wave with no path; its spline root gets five points and an 8-second travel
				// time.
				EnemyWave spline = Wave(level, armoured, 3, 5, 1.5f, P(-3, -9));
				spline.splineRoot = Obj("spline", Vector3.zero, level.enemyRoot.transform);
				foreach (Vector3 p in new[] { P(-3, -9), P(3, -4), P(-3, 1), P(2, 5), P(0, 11) })
					Obj("splinePoint", p, spline.splineRoot.transform);
				spline.travelDuration = 8;
				armoured.gameObject.AddComponent<SplineController>();
				break;
			case 1:
				SkullEnemy skull = EnemyPool<SkullEnemy>(level, "skull", 3);
				skull.lightningAnimation = Sprite("skullLightning", P(0, -20), skull.transform).GetComponent<AnimationController>();
				skull.moveSpeed = 2;
				Wave(level, skull, 3, 5, 2, P(1, -9));
				break;
			case 2:
				SpikeEnemies spike = EnemyPool<SpikeEnemies>(level, "spike", 2);
				spike.projectilePool = level.shots;
				spike.pathAttackTimes = new[] { 2f };
				Wave(level, spike, 2, 5, 3, P(3, -9), Path(level, "zigzag", false, P(3, -5), P(-3, -3), P(3, -1), P(4, -10)));
				MantaEnemy manta = EnemyPool<MantaEnemy>(level, "manta", 2, 0.8f);
				manta.projectilePool = level.shots;
				EnemyWave mantas = Wave(level, manta, 2, 12, 4, P(-2, -9), Path(level, "loop", false, P(-2, -5), P(2, -4), P(0, 1), P(0, 11)));
				mantas.pathAttackPoints.Add(1);
				mantas.pathAttackPoints.Add(2);
				break;
			case 3:
				SquidBabyEnemy squid = EnemyPool<SquidBabyEnemy>(level, "squid", 3);
				squid.eggAnimation = Sprite("egg", P(0, -20), squid.transform).GetComponent<AnimationController>();
				// Deferred until LevelEnd creates the EnemyManager.
				level.wiring.Add(manager => squid.enemyManager = manager);
				Wave(level, squid, 3, 5, 2, P(0, -8.4f));
				TeleportingEnemy teleporter = EnemyPool<TeleportingEnemy>(level, "teleporter", 1);
				teleporter.projectilePool = level.shots;
				teleporter.hideTime = 3;
				Wave(level, teleporter, 1, 10, 1, P(0, -9));
				break;
			default:
				WalkerShotEnemy walkerShot = EnemyPool<WalkerShotEnemy>(level, "walkerShot", 4);
				walkerShot.launchScale = Vector3.one * 0.5f;
				walkerShot.targetScale = Vector3.one * 1.2f;
				walkerShot.moveSpeed = 0;
				WalkerEnemy walker = EnemyPool<WalkerEnemy>(level, "walker", 2, 0.6f);
				// The walker fires enemies from the walkerShot pool.
				walker.firedEnemies = walkerShot.transform.parent.GetComponent<EnemyPool>();
				walker.moveSpeed = 1;
				walker.shotCoolDown = 4;
				Wave(level, walker, 2, 5, 4, P(3, -9));
				BaseEnemy elite = EnemyPool<BaseEnemy>(level, "elite", 2);
				Armour(elite);
				elite.elite = true;
				Wave(level, elite, 2, 9, 2, P(0, -9), Path(level, "charge", true, P(0, -2), P(0, 6)));
				break;
		}

		TrophyPieceItem trophy = EnemyPool<TrophyPieceItem>(level, "trophyPiece", 1);
		// Five pieces per area: levels 0 to 4 give pieces 0 to 4, levels 7 to 11 give 5 to 9, and
		// level 14 gives 10.
		trophy.trophyPiece = number - area * 2;
		// Place 4 wraps to frame 0.
		trophy.displayFrame = place % 4;
		trophy.moveSpeed = 1;
		Wave(level, trophy, 1, 8, 1, P(0, -8));

		LevelEnd(level);
		Scrolling(number);
	}

	/// <summary>
	/// Texture names come from the enemy's name, for example "armouredArmour" and "armouredBare".
	/// </summary>
	static void Armour(BaseEnemy enemy)
	{
		enemy.armored = true;
		enemy.armoredTexture = Tex(enemy.name + "Armour");
		enemy.unarmoredTexture = Tex(enemy.name + "Bare");
	}
}
