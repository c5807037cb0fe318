/*
 * Spawns one wave of pooled enemies: the object deactivates itself on start, reactivates after
 * spawnStartDelay, then spawns an enemy every spawnInterval until totalEnemiesInWave have spawned,
 * when it deactivates again and sets isComplete.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyWave : MonoBehaviour {
	public EnemyPool enemyPool;

	public int totalEnemiesInWave;
	private int enemiesSpawned;
	
	public EnemyPath path;
	public float travelDuration = 10;
	public GameObject splineRoot;
	
	public bool toPlayer;
	public float spawnStartDelay;
	public float spawnInterval;
	public Transform spawnPosition;
	public List<int> pathAttackPoints = new List<int>();
	public float[] pathAttackTimes;
	
	public bool isComplete;
	public bool useHardModeDuration = false;
	public float hardModeDuration;
	
	private float lastSpawnTime;

	private void Start () {
		// While inactive the wave gets no Update calls, so nothing spawns before StartSpawning
		// runs.
		gameObject.active = false;
		
		if (useHardModeDuration) {
			if (ProgressTracker.progressTracker.IsHardMode()) {
				travelDuration = hardModeDuration;
			}
		}
		
		// start at a normal time
		Invoke("StartSpawning", spawnStartDelay);
	}
	
	private void Update () {
		// lastSpawnTime starts at 0 and is set even when the pool had no enemy, so a failed spawn
		// waits a full interval before the next try.
		if(Time.time > lastSpawnTime + spawnInterval) {
			SpawnEnemy();
			lastSpawnTime = Time.time;
		}
	}
	
	public void SpawnEnemy() {
		BaseEnemy enemy = enemyPool.GetAvailable();
		if(enemy) {
			enemy.transform.position = spawnPosition.position;
			enemy.path = path;
			// Every enemy of the wave gets the same list and array objects.
			enemy.pathAttackPoints = pathAttackPoints;
			enemy.pathAttackTimes = pathAttackTimes;
			if (splineRoot != null && enemy.splinePath != null) {
				enemy.splinePath.SplineRoot = splineRoot;
				enemy.splinePath.Duration = travelDuration;
			}
			enemy.ramsPlayer = toPlayer;
			
			enemy.Reset();
			
			enemiesSpawned++;
		
			if(enemiesSpawned >= totalEnemiesInWave) {
				// reset the wave
				gameObject.active = false;
				isComplete = true;
			}
		}
	}
	
	public void StartSpawning() {
		gameObject.active = true;
	}
}
