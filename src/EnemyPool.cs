/*
 * Owns a fixed set of enemies, either assigned in the editor when predefined or cloned from a
 * template at Start, and lends out whichever one is inactive. Hard mode changes the template
 * before cloning, so every clone is armored with the hard-mode texture.
 */
using UnityEngine;

public class EnemyPool : MonoBehaviour {
	public BaseEnemy baseEnemy;
	public bool predefined;
	public int maxEnemies = 10;
	public BaseEnemy[] enemies;
	public EnemyManager enemyManager;
	public Texture hardModeTexture;
	
	void Start () {
		if (!predefined) {
			enemies = new BaseEnemy[maxEnemies];
			if (ProgressTracker.progressTracker.IsHardMode () && hardModeTexture) {
				baseEnemy.armoredTexture = hardModeTexture;
				// The normal texture is captured from the template's current material first, so
				// armor can later be removed back to it.
				if (baseEnemy.unarmoredTexture == null) {
					baseEnemy.unarmoredTexture = (baseEnemy.gameObject.renderer.material.mainTexture as Texture2D);
				}
				baseEnemy.armored = true;
			}
			for (int i = 0; i < maxEnemies; i++) {
				GameObject go = Instantiate (baseEnemy.gameObject) as GameObject;
				enemies[i] = go.GetComponent <BaseEnemy> ();
				go.transform.parent = transform;
				enemies[i].Deactivate();
			}
			// The template is switched off so it never plays alongside its clones.
			baseEnemy.Deactivate ();
		}
	}
	public BaseEnemy GetAvailable () {
		// Predefined pools use the array's length, since maxEnemies need not match the
		// editor-filled array; the method returns null when every enemy is active.
		int check = predefined ? enemies.Length : maxEnemies;
		for (int i = 0; i < check; i++) {
			if (!enemies[i].gameObject.active) {
				return enemies[i];
			}
		}
		return null;
	}
	public bool AreAnyEnemiesActive () {
		foreach (BaseEnemy e in enemies) {
			if (e.gameObject.active) return true;
		}
		return false;
	}
}
