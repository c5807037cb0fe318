/*
 * Gathers every enemy held by child pools and every child wave, then answers queries over them:
 * whether all waves are done, how many enemies are live, and screen-space hit tests against
 * enemies and the player. Start must run after the pools have filled their enemies arrays, since
 * it copies those arrays in pool order, and the hit tests scan in that same order. An enemy counts
 * as live only while its GameObject is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {
	
	public BaseEnemy[] activeEnemies;
	public EnemyWave[] waves;
	
	void Start () {
		activeEnemies = GetComponentsInChildren<BaseEnemy> (true);
		
		int len = 0;
		// Without the true flag, pools on inactive objects are skipped.
		EnemyPool[] basePools = GetComponentsInChildren<EnemyPool>();
		
		foreach (EnemyPool pool in basePools) {
			len += pool.enemies.Length;
		}
		// The array is sized to the sum of all pool sizes, then filled pool by pool.
		activeEnemies = new BaseEnemy[len];
		int i = 0;
		foreach (EnemyPool pool in basePools) {
			foreach (BaseEnemy e in pool.enemies) {
				activeEnemies [i++] = e;
			}
		}
		waves = GetComponentsInChildren <EnemyWave> (true);
		
	}
	public bool AllWavesComplete () {
		foreach (EnemyWave e in waves) {
			if (!e.isComplete) return false;
		}
		return true;
	}
	public  bool AllEnemiesKilled () {
		foreach (BaseEnemy b in activeEnemies) {
			if (b.gameObject.active) return false;
		}
		return true;
	}
	
	public  int EnemiesLeft () {
		int count = 0;
		foreach (BaseEnemy b in activeEnemies) {
			if (b.gameObject.active) count++;
		}
		return count;
	}
	public BaseEnemy PointToEnemyCollision (Vector2 screenCoords) {
		// Returns only the first live, collidable enemy containing the point, in pool order, or
		// null when there is none.
		foreach (BaseEnemy e in activeEnemies) {
			if (!e.gameObject.active) continue;
			if (e.collision && e.collision.collidable) {			
				if (e.collision.ToPointCollision (screenCoords)) {
					return e;
				}
			}
		}
		return null;
	}
	public List<BaseEnemy> CircleToEnemyCollision (Vector2 screenCoords, float radius) {
		List<BaseEnemy> hits = new List<BaseEnemy> ();
		foreach (BaseEnemy e in activeEnemies) {
			if (!e.gameObject.active) continue;
			if (e.collision && e.collision.collidable) {
				if (e.collision.ToCircleCollision (screenCoords, radius)) {
					hits.Add (e);
				}
			}
		}
		return hits;
	}
	
	public List<BaseEnemy> LineToEnemyCollision (Vector2 lineStart, Vector2 lineEnd, float lineWidth) {
		List<BaseEnemy> hits = new List<BaseEnemy> ();
		foreach (BaseEnemy e in activeEnemies) {
			if (!e.gameObject.active) continue;
			if (e.collision && e.collision.collidable) {
				if (e.collision.ToLineCollision (lineStart, lineEnd, lineWidth)) {
					hits.Add (e);
				}
			}
		}
		return hits;
	}
	
	public bool PointToPlayerCollision (Vector2 screenCoords) {
		// Comparing squared distances avoids a square root; the player's radius is used in its
		// stored squared form.
		Vector2 playerScreenPosition = PlayerShip.playerShip.screenPosition;
		Vector2 diff = playerScreenPosition - screenCoords;
		float sqDistance = diff.sqrMagnitude;
		if (sqDistance < PlayerShip.playerShip.screenRadiusSq) return true;
		return false;
	}
	
	/// <summary>
	/// Overlap means the centers are closer than the two radii combined: with a player radius of 20
	/// and a radius of 10 the squared threshold is 900, so any distance under 30 is a hit.
	/// </summary>
	public bool CircleToPlayerCollision (Vector2 screenCoords, float radius) {
		Vector2 playerScreenPosition = PlayerShip.playerShip.screenPosition;
		Vector2 diff = playerScreenPosition - screenCoords;
		float sqDistance = diff.sqrMagnitude;
		float totalRadius = PlayerShip.playerShip.screenRadius + radius;
		totalRadius *= totalRadius;
		return sqDistance < totalRadius;
	}
}
