/*
 * A pooled bomb grows from nothing to targetScale under its parent while its fuse runs, then takes
 * one of two forms chosen at random in Reset. The plain form detaches, drifts forward and becomes
 * collidable; the enemy form plays its burst clip and spawns an enemy from a random pool aimed at
 * the player. Kill arms an unarmed bomb on the first valid hit and starts the death clip on the
 * next, and Update detonates once that clip completes. Reset has to run before use, because it
 * starts the fuse and picks the form.
 */
using UnityEngine;

public class Boss2Bomb : BaseEnemy {
	public EnemyManager enemyManager;
	public EnemyPath spawnedEnemyPath;
	
	public Vector3 targetScale;
	public bool growing;
	public bool armed;
	public bool dying;
	
	public float worldBlastRadius;
	private float blastRadius;
	public EnemyPool[] enemyPools;
	private float fuseStartTime;
	private bool enemyBomb;
	
	public float fuseDuration = 2.0f; // 2 seconds to live
	public float enemyHitRadiusMultiplier = 1.75f; // the big boom
	
	private float swayT;
	private Transform pool; // the parent it grew under, rejoined in Reset
	
	private void Start () {
		// Projects a point worldBlastRadius along world x and takes its horizontal gap from screen
		// centre, giving a screen-space radius that BombDetonation passes to
		// CircleToPlayerCollision.
		Vector3 edgeOfRadius = Camera.mainCamera.WorldToScreenPoint(Vector3.right * worldBlastRadius);
		blastRadius = (Screen.width * 0.5f) - edgeOfRadius.x;
		vulnerabilities = 3;
	}
	
	private void Update () { // lifetime, vulnerability, explosion, animation
		transform.position += (directionOfMovement * Time.deltaTime * moveSpeed);
		if (!dying) {
			if (!armed) {
				if (Time.time > (fuseStartTime + fuseDuration)) {
					if (enemyBomb) {
						animationController.PlayAnimation(3);
						armed = true;
						dying = true;
					} else {
						directionOfMovement = Vector3.forward;
						moveSpeed = 1;
						armed = true;
						// Detached from the boss so it moves in world space and its scale no
						// longer depends on the parent, until Reset puts it back under its pool.
						pool = transform.parent;
						transform.parent = null;
						collision.collidable = true;
					}
				} else {
					// t runs from 0 to 1 over the fuse; with fuseDuration 2 and 1 second elapsed,
					// t is 0.5 and the bomb is at half size.
					float t = (Time.time - fuseStartTime) / fuseDuration;
					// x and z are divided by the parent's scale so the world size reaches
					// targetScale; with parent x scale 2 and targetScale.x 4 the local x becomes
					// 2. This needs a parent, which holds until the fuse ends and the bomb
					// detaches.
					Vector3 specialScale = new Vector3(targetScale.x / transform.parent.localScale.x,
						targetScale.y, targetScale.z / transform.parent.localScale.z);
					transform.localScale = Vector3.Lerp(Vector3.zero, specialScale, t);
				}
			}
		}
		base.Update(); // updates screen position
		// A screen y below the collision radius means the bomb has passed the bottom edge, so it
		// goes back to its pool.
		if (screenPosition.y < collision.radius) {
			Deactivate();
		}
		// The dying branch waits for the one-shot clip started by Kill or by the fuse, then
		// detonates and deactivates.
		if (dying) {
			if (animationController.currentAnimation.isCompleted) {
				if (armed) { //Use the armed bool to make sure detonation is only called once
					Detonate();
				}
				Deactivate();
			}
		} else if (enemyManager.CircleToPlayerCollision(screenPosition, collision.radius)) {
			gameObject.SetActiveRecursively(false);
			Detonate();
		}
	}
	
	public void Detonate(){
		// The zero scale after the blast keeps the bomb invisible until the next Reset grows it
		// again.
		if (enemyBomb) {
			EnemyBombDetonation();
		} else {
			BombDetonation();
		}
		animationController.PlayAnimation(0);
		transform.localScale = Vector3.zero;
		Deactivate();
	}
	
	public void BombDetonation(){
		SpecialEffect e = deathEffectPool.GetAvailable();
		if (e) {
			e.PlayEffect(transform.position);
		}
		SoundManager.soundManager.PlayEnemyAttack(SoundManager.BossAttacks.BOMB); // executioner's noise; works here, since it should be long enough to be heard
		// Player damage depends only on the screen-space blastRadius worked out in Start.
		if (enemyManager.CircleToPlayerCollision(screenPosition, blastRadius)) {
			PlayerShip.playerShip.TakeHit();
		}
	}
	
	public void EnemyBombDetonation(){ // the bombs transform into other enemies
		// Integer Random.Range excludes the upper bound, so the index is always a valid slot of
		// enemyPools.
		int randomDetonation = Random.Range(0, enemyPools.Length);
		BaseEnemy e = enemyPools[randomDetonation].GetAvailable();
		if (e) {
			e.Reset();
			e.transform.position = transform.position + Vector3.up; // just to make sure it spawns above the pool
			// Aims the spawned enemy at the player along the horizontal plane, with y zeroed and
			// length 1.
			Vector3 v = PlayerShip.playerShip.transform.position - transform.position;
			v.y = 0;
			v.Normalize();
			e.directionOfMovement = v;
			e.path = spawnedEnemyPath;
		}
	}
	
	public void HarmlessDetonate(){
		dying = true;
		// Clearing armed stops the dying branch in Update from detonating when this clip
		// completes.
		armed = false;
		collision.collidable = false;
		animationController.PlayAnimation(2);
	}
	
	public override void Kill(VulnerabilityTypes attackType){
		if (gameObject.active && IsVulnerableToType(attackType)) { 
			// An armed bomb's second hit starts the variant's death clip, and Update detonates
			// when it ends. An unarmed bomb is armed instead, which stops the fuse branch of
			// Update.
			if (armed) {
				dying = true;
				collision.collidable = false;
				animationController.PlayAnimation(enemyBomb ? 3 : 1);
				SoundManager.soundManager.PlayEnemyDeathSound();
			} else {
				armed = true;
				animationController.PlayAnimation(1);
			}
		}
	}
	
	public override void Reset(){
		base.Reset();
		if (pool) {
			transform.parent = pool;
		}
		armed = false;
		dying = false;
		moveSpeed = 0;
		collision.collidable = true;
		// Restarts the fuse and flips a fair coin for the enemy form, which idles on clip 2
		// instead of clip 0.
		fuseStartTime = Time.time;
		enemyBomb = Random.Range(0, 2) == 0;
		animationController.PlayAnimation(enemyBomb ? 2 : 0);
		collision.collidable = false;
	}

	public override void SetUpAnimation () {
		// Clips 0 and 2 are single-frame idles for the two forms, and clips 1 and 3 are their
		// one-shot bursts over frames 0 to 3 and 4 to 7.
		animationController.clips = new AnimationClip2D[4];
		
		animationController.clips[0] = new AnimationClip2D(0,0);
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = .45f;
		
		animationController.clips[1] = new AnimationClip2D(0, 3);
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		animationController.clips[1].animationRate = .125f;
		
		animationController.clips[2] = new AnimationClip2D(4, 4);
		animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[2].animationRate = .45f;
		
		animationController.clips[3] = new AnimationClip2D(4, 7);
		animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		animationController.clips[3].animationRate = .45f;
		
		animationController.PlayAnimation(0);
	}
	
	public override int GetPointValue ()
	{
		// The bomb awards no points.
		return 0;
	}
	
	private void OnDrawGizmos () {
		// Draws the collision radius, the player blast radius in red, and in magenta the blast
		// radius scaled by enemyHitRadiusMultiplier.
		Gizmos.DrawWireSphere(transform.position, collision.worldRadius);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, worldBlastRadius);
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, worldBlastRadius * enemyHitRadiusMultiplier);
	}
}
