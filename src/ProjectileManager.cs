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
		float sqDist = SqDistanceToLine (s.screenStartPoint, s.screenEndPoint, p);
		return sqDist < s.screenWidth;
	}
	
	static float SqDistanceToLine (Vector2 startPoint, Vector2 endPoint, Vector2 p) {
		float lSqMag, projFactor;
		lSqMag = (startPoint - endPoint).sqrMagnitude;
		if (lSqMag == 0.0) return (p - startPoint).sqrMagnitude;
		projFactor = Vector2.Dot (p - startPoint, endPoint - startPoint) / lSqMag;
		if (projFactor < 0.0) return (p - startPoint).sqrMagnitude;
		if (projFactor > 1.0) return (p - endPoint).sqrMagnitude;
		Vector2 projection = startPoint + projFactor * (endPoint - startPoint);
		return (p - projection).sqrMagnitude;
	}
}
