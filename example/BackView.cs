/*
 * Builds the back-view level scene. It adds bounds and input, a BackViewLevel with a fixed
 * duration, and an obstacle manager that holds eight obstacles and three trophies spaced down the
 * negative y axis. It also adds a scrolling tunnel wall, the back-view ship and a flashing helper.
 * Obstacle makes each obstacle as a rendered object whose CompositeCollision lists child circles
 * marking safe spots at the obstacle's depth. The level and the manager hold references to each
 * other, so both fields are set.
 */
using UnityEngine;

/// <summary>The back-view levels (6, 13, 20): obstacles rise up the tunnel toward the ship, trophy pieces among them.</summary>
public static partial class Scenes
{
	/// <summary>An obstacle at a depth, with safe circles at these x-z points.</summary>
	static BackViewObstacle Obstacle(string name, float depth, float radius, params Vector3[] safe)
	{
		// The obstacle's depth is its y coordinate; passing true for rendered gives it a Renderer.
		GameObject go = Obj(name, new Vector3(0, depth, 0), null, true);
		BackViewObstacle obstacle = go.AddComponent<BackViewObstacle>();
		obstacle.randomAngle = false;
		obstacle.safeZone = go.AddComponent<CompositeCollision>();
		// There is one collision area per safe point, so a call with no safe points leaves the
		// array empty.
		obstacle.safeZone.collisionAreas = new BaseCollisionInfo[safe.Length];
		for (int i = 0; i < safe.Length; i++)
		{
			// Each circle is a child at the obstacle's own depth; only x and z are taken from the
			// safe point.
			BaseCollisionInfo circle = Obj(name + "Safe" + i, new Vector3(safe[i].x, depth, safe[i].z), go.transform).AddComponent<BaseCollisionInfo>();
			circle.worldRadius = radius;
			obstacle.safeZone.collisionAreas[i] = circle;
		}
		return obstacle;
	}

	static void BackViewLevel(int number)
	{
		BoundsAndInput();
		BackViewLevel level = Add<BackViewLevel>("BackViewLevel");
		level.levelNumber = number;
		level.levelDuration = 34;
		level.levelEndDelay = 2;

		BackViewObstacleManager manager = Add<BackViewObstacleManager>("ObstacleManager");
		level.obstacleManager = manager;
		manager.levelManager = level;
		manager.startY = -60;
		manager.hitZoneY = 0;
		manager.endY = 10;
		manager.scrollSpeed = 6;
		manager.exitSpeed = 40;
		manager.obstacles = new BackViewObstacle[8];
		for (int i = 0; i < 8; i++)
		{
			float side = i % 2 == 0 ? 2.5f : -2.5f;
			// Depths step 18 apart from -60, so obstacle 7 sits at -186. The second safe spot
			// alternates between x 2.5 and -2.5, and i % 4 < 2 gives it z 3 for i 0, 1, 4, 5 and
			// -3 for the rest. Every obstacle also keeps a safe spot at the centre.
			manager.obstacles[i] = Obstacle("obstacle" + i, -60 - 18 * i, 1.5f, P(0, 0), P(side, i % 4 < 2 ? 3 : -3));
		}
		manager.trophies = new BackViewObstacle[3];
		Vector3[] trophySpots = { P(2.5f, 3), P(-2.5f, -3), P(0, 0) };
		for (int i = 0; i < 3; i++)
		{
			// Trophies sit at -69, -123 and -177, between obstacles; -69 falls between obstacle 0
			// at -60 and obstacle 1 at -78.
			manager.trophies[i] = Obstacle("trophy" + i, -69 - 54 * i, 1, P(0, 0));
			// The offset has y 0, so it moves the trophy and its child safe circle in x and z and
			// keeps the depth.
			manager.trophies[i].transform.position += trophySpots[i];
			// number / 7 is 0, 1 and 2 for levels 6, 13 and 20, so level 13 gets pieces 23, 24 and
			// 25.
			manager.trophies[i].trophyPieceNumber = 20 + (number / 7) * 3 + i;
		}
		manager.trophyPickupPool = EffectPool("trophyPickups");
		manager.mask = Obj("mask", new Vector3(0, 15, 0), null, true);
		// Black with zero alpha.
		manager.mask.renderer.material.color = new Color(0, 0, 0, 0);
		manager.playerBubble = Obj("bubble", Vector3.zero, null, true).transform;
		GameObject wall = Obj("tunnelWall", new Vector3(0, -20, 0), null, true);
		wall.transform.localScale = new Vector3(10, 1, 5);
		manager.scrollingWall = wall.AddComponent<LevelScroll>();
		manager.scrollingWall.scrollSpeed = new Vector2(0, -0.5f);

		GameObject ship = Sprite("PlayerBack", P(0, 3));
		PlayerBack player = ship.AddComponent<PlayerBack>();
		player.moveSpeed = 4;
		player.explosion = Sprite("backExplosion", P(0, 3), ship.transform).GetComponent<AnimationController>();

		GameObject helper = Obj("helper", P(0, 0), null, true);
		BackViewFlashingHelper flashing = helper.AddComponent<BackViewFlashingHelper>();
		flashing.level = level;
		flashing.textDimensions = new Vector2(0.9f, 0.3f);
		flashing.y = 0.3f;
		flashing.height = 0.4f;
	}
}
