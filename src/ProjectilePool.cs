/*
 * Clones a template projectile maxProjectiles times at Start, parents and deactivates the clones
 * and the template, then lends out the first inactive clone, or null when all are in flight.
 */
using UnityEngine;

public class ProjectilePool : MonoBehaviour {
	public BaseProjectile baseProjectile;
	public int maxProjectiles = 3;
	public BaseProjectile[] projectiles;
	
	void Start () {
		projectiles = new BaseProjectile[maxProjectiles];
		for (int i = 0; i < maxProjectiles; i++) {
			GameObject go = Instantiate (baseProjectile.gameObject) as GameObject;
			projectiles[i] = go.GetComponent <BaseProjectile> ();
			go.transform.parent = transform;
			projectiles[i].Deactivate();
		}
		baseProjectile.Deactivate ();
	}
	public BaseProjectile GetAvailable () {
		for (int i = 0; i < maxProjectiles; i++) {
			if (!projectiles[i].gameObject.active) {
				return projectiles[i];
			}
		}
		return null;
	}
}
