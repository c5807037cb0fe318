/*
 * Moves an enemy along a path by alternating between turning to face the next waypoint and sliding
 * to it at moveSpeed. It fires at the player at chosen waypoints and every time it is hit. Update
 * either follows the path or drifts along directionOfMovement, then refreshes the screen position
 * and collider. Reaching the last waypoint removes the enemy, after hitting the player first when
 * the path leads to them.
 */
using UnityEngine;

public class MantaEnemy : BaseEnemy {
	
	public ProjectilePool projectilePool;
	
	public enum State {
		Moving,
		Shooting, 
		Turning
		
	}
	public State state = State.Turning;
	public float turnDuration = 1.0f;
	public float moveDuration = 1.0f;
	public float stateStart;
	Quaternion turnStart;
	Vector3 moveStart;
	
	void Start () {
		moveStart = transform.position;
		turnStart = transform.rotation;
	}
	
	protected override void Update () {
		if (path) {
			MoveToNextPathPoint ();
		} else {
			transform.position += directionOfMovement * moveSpeed * Time.deltaTime;
		}
		screenPosition = ClickTracker.ConvertWorldToScreen (transform.position);
		if (collision) {
			collision.Center = ClickTracker.ConvertWorldToScreen (transform.position);
		}
	}
	
	public override void Kill (VulnerabilityTypes attackType) {
		// A shot is fired on every Kill call, before the base handling, so the manta fires back
		// whenever it is struck.
		Shoot ();
		base.Kill (attackType);
	}
	
	public override void Kill (VulnerabilityTypes attackType, Vector3 hitPosition) {
		Shoot ();
		base.Kill (attackType, hitPosition);
	}
	
	public override void MoveToNextPathPoint () {
		// The direction is recomputed each frame from the current position; only the Turning state
		// uses the rotation built from it.
		Vector3 direction = path.GetPathPoint (targetPathPoint).position - transform.position;
		float length = direction.magnitude;
		direction.Normalize ();
		Quaternion targetRotation = Quaternion.LookRotation (direction);
		float t;
		if (state == State.Turning) {
			// Turns from the rotation held at the start of the turn over turnDuration; Lerp clamps
			// t, so the final frame lands exactly on the target.
			t = (Time.time - stateStart) / turnDuration;
			transform.rotation = Quaternion.Lerp (turnStart, targetRotation, t);
			if (t >= 1.0f) {
				state = State.Moving;
				stateStart = Time.time;
				// The duration comes from the remaining distance so speed stays constant: 10 units
				// at a moveSpeed of 5 take 2 seconds.
				moveDuration = length / moveSpeed;
				moveStart = transform.position;
				animationController.PlayAnimation (2);
			}
		} else if (state == State.Moving) {
					t = (Time.time - stateStart) / moveDuration;
					transform.position = Vector3.Lerp (moveStart, path.GetPathPoint (targetPathPoint).position, t);
					if (t >= 1.0f) {
						// Advancing fires OnPathPointChange with the new index, which may shoot,
						// and starts a new turn from the current facing.
						if (path.GetNextPathPoint (targetPathPoint) != null) {
							targetPathPoint++;
							OnPathPointChange (targetPathPoint);
							state = State.Turning;
							turnStart = transform.rotation;
							stateStart = Time.time;
							
							animationController.PlayAnimation (0);
						} else {
							// At the last point the enemy is removed; if the path ends at the
							// player, it damages them and plays its death effect.
							Deactivate ();
							if (path.toPlayer) {
								HitPlayer ();
								PlayDeathEffect ();
							} 
						}
					}
				}
	}
	
	public override void Reset () {
		base.Reset ();
		moveStart = transform.position;
		// Restarts in Turning from the pose and position that Reset leaves, so the next frame
		// begins a turn toward targetPathPoint.
		state = State.Turning;
		stateStart = Time.time;
		turnStart = transform.rotation;
	}
	
	public override int GetPointValue () {
		return 5;
	}
	public override void OnPathPointChange (int newPathPoint) {
		if (pathAttackPoints.Contains (newPathPoint)) {
			Shoot ();
		}
	}
	
	public void Shoot () {
		if (projectilePool) {
			BaseProjectile projectile = projectilePool.GetAvailable ();
			if (projectile) {
				Vector3 shootDirection = PlayerShip.playerShip.transform.position - transform.position;
				// Zeroing y keeps the shot level on the play plane.
				shootDirection.y = 0;
				projectile.Reset (transform.position, shootDirection);
			}
		}
	}
	public override void SetUpAnimation () {
		animationController.clips = new AnimationClip2D[4];
		animationController.clips[0] = new AnimationClip2D (0, 0);		
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = 1.0f;
		
		animationController.clips[1] = new AnimationClip2D (1, 1);		
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[1].animationRate = .25f;
		
		animationController.clips [2] = new AnimationClip2D (1, 2);
		animationController.clips [2].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		animationController.clips [2].animationRate = .15f;
		
		animationController.clips[3] = new AnimationClip2D (3, 3);		
		animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[3].animationRate = .25f;
		
		animationController.PlayAnimation (0);
		
	}
}
