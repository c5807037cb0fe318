/*
 * Builds the tutorial level: a still target, a still shooter that fires from the level's shared
 * shot pool, and a slowly moving trophy piece. The level manager is then wired to their pools, to
 * five spawn points, to the level's weapon controllers and shield, to ten tip textures, and to
 * flashing highlights placed in the player's HP and lives panels.
 */
using UnityEngine;

/// <summary>The Tutorial scene: tips, highlights and a still target, shooter or trophy piece for each weapon.</summary>
public static partial class Scenes
{
	static void Tutorial()
	{
		Level level = LevelStart<TutorialLevelManager>(-1, 0, false, true);
		BaseEnemy target = EnemyPool<BaseEnemy>(level, "target", 2);
		target.moveSpeed = 0;
		SpikeEnemies shooter = EnemyPool<SpikeEnemies>(level, "shooter", 1);
		shooter.moveSpeed = 0;
		shooter.projectilePool = level.shots;
		TrophyPieceItem trophy = EnemyPool<TrophyPieceItem>(level, "tutorialTrophy", 1);
		trophy.moveSpeed = 1;
		LevelEnd(level);
		Scrolling(0);

		// The cast holds only if the level's manager is a TutorialLevelManager. If it is any other
		// type, the cast throws InvalidCastException.
		TutorialLevelManager tutorial = (TutorialLevelManager)level.manager;
		// Each pool is read from the parent of the object that EnemyPool returned, so these lines
		// rely on that object sitting directly under its pool.
		tutorial.targetEnemyPool = target.transform.parent.GetComponent<EnemyPool>();
		tutorial.firingEnemyPool = shooter.transform.parent.GetComponent<EnemyPool>();
		tutorial.trophyPool = trophy.transform.parent.GetComponent<EnemyPool>();
		tutorial.enemySpawnPosition1 = Obj("spawn1", P(0.5f, -3)).transform;
		tutorial.enemySpawnPosition2 = Obj("spawn2", P(-0.5f, -3)).transform;
		tutorial.enemySpawnPosition3 = Obj("spawn3", P(1.5f, -1)).transform;
		tutorial.enemySpawnPosition4 = Obj("spawn4", P(-1.5f, -1)).transform;
		tutorial.trophySpawn = Obj("trophySpawn", P(0, -3)).transform;
		tutorial.bombController = level.bomb;
		tutorial.cannonController = level.cannon;
		tutorial.lightningController = level.lightning;
		tutorial.shieldController = level.player.shield;
		tutorial.tips = Textures("tip", 10);
		tutorial.hpPanelHighlight = Obj("hpHighlight", P(0, 8), level.player.hpPanel, true).AddComponent<FlashingCycle>();
		tutorial.livesPanelHighlight = Obj("livesHighlight", P(0, 8), level.player.livesPanel, true).AddComponent<FlashingCycle>();
	}
}
