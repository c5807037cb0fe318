/*
 * Runs an enemy that drifts forward as an armored egg, swaying sideways, then hatches and heads
 * for the player. OpenEgg does the hatching, either when the egg crosses z = 0 or when a hit lands
 * while it is armored. It clears armor, plays the egg's opening clip, and aims movement at the
 * player's ending position at speed 5. Each frame, Update moves the enemy, refreshes its screen
 * position and collider, hides the egg overlay once the opening clip finishes, and removes the
 * enemy when it touches the player or leaves the screen. Reset restores the egg state with a
 * random sway.
 */
using UnityEngine;

public class SquidBabyEnemy : BaseEnemy {
	public ProjectilePool projectilePool;
	public EnemyManager enemyManager;
	public bool shooting;
	public AnimationController eggAnimation;
	
	float swayStartTime;
	float swayMod = 1.0f;
	
	protected override void Update () {
		if (!armored) {
			transform.position += directionOfMovement * moveSpeed * Time.deltaTime;
		} else {
			// The time, scaled by swayMod, is wrapped to one 2π cycle so Sin stays accurate over
			// long runs; swayMod varies speed and direction per enemy.
			float cycleTime = Mathf.Repeat ((Time.time - swayStartTime) * swayMod, 2 * Mathf.PI);
			Vector3 sway = new Vector3 (Mathf.Sin (cycleTime)*2, 0, 0);
			// Moves forward at moveSpeed plus a sideways velocity of up to 2 units per second: at
			// a cycleTime of π/2 the sway is 2, and at 3π/2 it is -2.
			transform.position += Vector3.forward * moveSpeed * Time.deltaTime + sway * Time.deltaTime;
			if (transform.position.z >= 0.0f) {
				OpenEgg ();
			}
		}
		screenPosition = ClickTracker.ConvertWorldToScreen (transform.position);
		if (collision) {
			collision.Center = ClickTracker.ConvertWorldToScreen (transform.position);
		}
		
		
		// This is checked only after hatching, when the egg overlay's current clip is the one-shot
		// opening clip.
		if (!armored && eggAnimation.currentAnimation.isCompleted) {
			eggAnimation.gameObject.active = false;
		}
		
		// collision is used here without a null check, so this enemy needs one assigned.
		if (enemyManager.PointToPlayerCollision (collision.Center)) {
			HitPlayer ();
			Deactivate ();
			PlayDeathEffect ();
		}
		// Leaving the screen removes the enemy without a death effect or a player hit.
		if (ScreenBounds.screenBounds.IsPositionOffscreen (transform.position, collision.worldRadius)) {
			Deactivate ();
		}
	}
	
	public override void OnPathPointChange (int newPathPoint) {
		if (pathAttackPoints.Contains (newPathPoint)) {
			Shoot ();
		}
	}
	public void Shoot () {
		// The flag means only the first call plays the firing animation; later calls do nothing
		// while it stays set.
		if (!shooting) {
			shooting = true;
			animationController.PlayAnimation (1);
		}
	}
	
	public void LaunchProjectile () {
		BaseProjectile projectile = projectilePool.GetAvailable ();
		if (projectile) {
			// Unlike MantaEnemy, the aim keeps its vertical component.
			Vector3 shootDirection = PlayerShip.playerShip.transform.position - transform.position;
			projectile.Reset (transform.position, shootDirection);
		}
	}
	
	public void OpenEgg () {
		if (armored) {
			armored = false;
			eggAnimation.PlayAnimation (1);
			Vector3 travelDirection = PlayerShip.playerShip.endingPosition.position - transform.position;
			travelDirection.Normalize ();
			directionOfMovement = travelDirection;
			moveSpeed = 5.0f;
		}
	}
	public override void Kill (VulnerabilityTypes attackType) {
		// The death sound plays on every hit; an armored egg only hatches, so the first hit never
		// kills.
		SoundManager.soundManager.PlayEnemyDeathSound ();	
		if (armored) {
			OpenEgg ();
		} else {
			base.Kill (attackType);
		}
	}
	
	public override void Reset () {
		base.Reset ();
		armored = true;
		
		moveSpeed = 1.0f;
		// swayMod falls between 0.85 and 1.15 with a random sign, so each egg sways at its own
		// speed and starts toward its own side.
		swayMod = Random.Range (.85f, 1.15f);
		if (Random.value < .5f) {
			swayMod *= -1;
		}
		swayStartTime = Time.time;
		
		eggAnimation.PlayAnimation (0);
		eggAnimation.gameObject.active = true;
	}
	
	public override int GetPointValue () {
		return 0;
	}
	public override void SetUpAnimation () {
		animationController.clips = new AnimationClip2D[1];
		animationController.clips[0] = new AnimationClip2D (0, 1);
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = .75f;
		
		if (eggAnimation) {
			eggAnimation.clips = new AnimationClip2D[2];
			// Clip 0 is the closed egg; clip 1 is the one-shot opening that OpenEgg plays and
			// Update waits on.
			eggAnimation.clips[0] = new AnimationClip2D (2, 2);
			eggAnimation.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
			eggAnimation.clips[0].animationRate = .75f;
			
			eggAnimation.clips[1] = new AnimationClip2D (3, 3);
			eggAnimation.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
			eggAnimation.clips[1].animationRate = 0.33f;
			
			eggAnimation.PlayAnimation (0);
		}
		
		animationController.PlayAnimation (0);
	}
}
