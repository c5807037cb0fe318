/*
 * Collects every projectile from its child pools into one array, pool by pool, and offers a point
 * test against a shield's line. Start needs the pools to have built their projectiles arrays
 * first.
 */
using UnityEngine;

public class ProjectileManager : MonoBehaviour {
	
	public BaseProjectile[] activeProjectiles;
	
	void Start () {
		activeProjectiles = GetComponentsInChildren<BaseProjectile> (true);
		int len = 0;
		ProjectilePool[] basePools = GetComponentsInChildren<ProjectilePool>();
		foreach (ProjectilePool pool in basePools) {
			len += pool.projectiles.Length;
		}
		activeProjectiles = new BaseProjectile[len];
		int i = 0;
		foreach (ProjectilePool pool in basePools) {
			foreach (BaseProjectile p in pool.projectiles) {
				activeProjectiles [i++] = p;
			}
		}
	}
	
	/// <summary>
	/// SqDistanceToLine gives a squared distance, so screenWidth is compared as a squared value.
	/// </summary>
	public static bool ShieldToPointCollision (Vector2 p, Shield s) {
		// With a screenWidth of 25, the point must lie within 5 screen units of the shield's line.
		float sqDist = BaseCollisionInfo.SqDistanceToLine (s.screenStartPoint, s.screenEndPoint, p);
		return sqDist < s.screenWidth;
	}
}
