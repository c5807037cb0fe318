/*
 * Drives one boss arm that slides into place, builds up a swing through four poses and strikes the
 * player when the swing completes, while player hits push the swing back and wear down its hit
 * count. Update runs a state machine: Entering interpolates between fromPosition and toPosition,
 * and Swinging fills swingMeter and calls UpdateAnimation. UpdateAnimation picks a pose from the
 * meter, resizes the line collider and calls TestForHit. In random mode a strike or three hits in
 * one swing send the arm Receding, after which it re-enters at a new random angle; otherwise it
 * goes Inactive. When hits run out, OnDeath either strips armor and recedes or marks the arm Dead,
 * and it notifies the owning boss in both cases.
 */
using UnityEngine;

public class Boss4Arm : BaseEnemy {
	
	public enum State {
		Inactive,
		Entering,
		Reaching,
		Swinging,
		Receding,
		Dead
	}
	public float enterDuration = 1.5f;
	public float exitDuration = 0.5f;
	public bool randomPositions = true;
	/// <summary>
	/// Horizontal distance from the player's ending position at which a randomly placed arm stops;
	/// it starts three times as far out.
	/// </summary>
	public float distanceOffset = 7.0f;
	/// <summary>
	/// Angles in radians, used with Cos and Sin to place the arm around the player's ending
	/// position in the XZ plane.
	/// </summary>
	public float angleRangeMin;
	public float angleRangeMax;
	public State state = State.Inactive;
	public Transform startPoint;
	public Transform endPoint;
	float startDistanceFromPlayer;
	float stateStart;
	
	Vector3 toPosition;
	Vector3 fromPosition;
	
	public float damageFromPlayerHits = 4.0f;
	public int stateCycle;
	public int maxHits;
	public int currentHits;
	/// <summary>
	/// Hits taken during the current state; each Start method clears it, and in random mode three
	/// hits while Swinging make the arm recede.
	/// </summary>
	public int hitsInState;
	
	public int hardModeExtraHits = 3;
	public float swingRate = 0.2f;
	public float armoredSwingRate = 0.1f;
	public float swingDamage = 0.15f;
	
	/// <summary>
	/// One length per pose, indexed by pose 0 to 3, that becomes the line collider's world length
	/// so the hit area grows as the arm extends.
	/// </summary>
	public float[] armLengths = {11.0f, 9.5f, 6.5f, 12.0f};
	
	public LineCollisionInfo lineCollision;
	
	public Boss4 boss;
	/// <summary>
	/// Swing progress from 0 to 1; multiplied by 4 and truncated, it picks the pose.
	/// </summary>
	float swingMeter;
	int currentAnimation;
	public int currentClip;
	
	public SpecialEffectPool armoredDeathPool;
	
	
	public PlayerShip ps;
	public Color c = Color.blue;
		
	public Texture hardModeTexture;
	
	void Start () {
		startDistanceFromPlayer = (endPoint.position - startPoint.position).magnitude;
		
		// Reset runs first so currentHits equals maxHits, then hard mode raises both by
		// hardModeExtraHits and scales the swing rate and knock-back, e.g. a swingRate of 0.2
		// becomes 0.19 and a swingDamage of 0.15 becomes 0.135.
		Reset ();
		if (ProgressTracker.progressTracker.IsHardMode()) {
			armoredTexture = hardModeTexture;
			
			renderer.material.mainTexture = hardModeTexture;
			maxHits += hardModeExtraHits;
			currentHits += hardModeExtraHits;
			swingRate *= 0.95f;
			swingDamage *=  0.9f;
		}
	}
	/// <summary>
	/// Draws two rays of length 6 from the player ship to show the angle range that
	/// RepositionRandomly picks from, using the same radians-to-XZ mapping.
	/// </summary>
	void OnDrawGizmos () {
		Gizmos.color = c;
		Vector3 min = new Vector3 (Mathf.Cos (angleRangeMin) * 6, 0, Mathf.Sin (angleRangeMin) * 6);
		Vector3 max = new Vector3 (Mathf.Cos (angleRangeMax) * 6, 0, Mathf.Sin (angleRangeMax) * 6);
		
		Gizmos.DrawRay (ps.transform.position, min);
		Gizmos.DrawRay (ps.transform.position, max);
	}
	public void SoftReset () {
		currentHits = maxHits;
		
	}
	/// <summary>
	/// Moves from startPoint to endPoint over enterDuration; unlike the random entry, it leaves
	/// swingMeter and the animation as they are.
	/// </summary>
	public void StartEntering () {
		state = State.Entering;
		stateStart = Time.time;
		toPosition = endPoint.position;
		fromPosition = startPoint.position;
		hitsInState = 0;
		
	}
	
	public void StartEnteringRandomly () {
		state = State.Entering;
		randomPositions = true;
		stateStart = Time.time;
		animationController.PlayAnimation (0);
		// Starting at 0.25 puts the arm straight into pose 1, since 4 × 0.25 = 1.
		swingMeter = 0.25f;
		hitsInState = 0;
		RepositionRandomly ();
	}
	
	public void StartReceding () {
		state = State.Receding;
		stateStart = Time.time;
		// Backs away 16 units opposite the arm's facing; RepositionRandomly aims forward at the
		// player, so this pulls the arm away from them.
		toPosition = transform.position - transform.forward*16;
		fromPosition = transform.position;
		hitsInState = 0;
	}
	public void StartInactivity () {
		state = State.Inactive;
		animationController.PlayAnimation (4);
		hitsInState = 0;
	}
	protected override void Update () {
		float t = 0;
		switch (state) {
			case State.Inactive:
				lineCollision.Center = ClickTracker.ConvertWorldToScreen (transform.position);
				break;
			case State.Entering:
				// t passes 1 on the frame the duration runs out; Lerp clamps it, so the arm lands
				// exactly on toPosition before switching.
				t = (Time.time - stateStart) / enterDuration;
				transform.position = Vector3.Lerp (fromPosition, toPosition, t);
				lineCollision.Center = ClickTracker.ConvertWorldToScreen (transform.position);
				if (t >= 1.0f) {
					state = State.Swinging;
				}
				break;
			case State.Reaching:
				break;
			case State.Swinging:
				
				// The meter fills at a per-second rate, e.g. from 0.25 at 0.2 per second it
				// reaches 0.75, the striking pose, after 2.5 seconds.
				float swingRateToUse = armored ? armoredSwingRate : swingRate;
				swingMeter += swingRateToUse * Time.deltaTime;
				
				UpdateAnimation ();
				if (hitsInState >= 3 && randomPositions) {
					StartReceding ();
					swingMeter = 0.0f;
				}
				// Pose 4 is reached only when the meter is clamped at 1, which means no recede
				// interrupted the strike; the meter then restarts from zero for another swing.
				if(currentClip == 4){
					swingMeter = 0;
				}
				break;
			case State.Receding:
				
				// Uses the same timing scheme as Entering; when done, random mode starts a new
				// random entry and fixed mode goes Inactive.
				t = (Time.time - stateStart) / exitDuration;
				transform.position = Vector3.Lerp (fromPosition, toPosition, t);
				lineCollision.Center = ClickTracker.ConvertWorldToScreen (transform.position);
				if (t >= 1.0f) {
					if (randomPositions) {
						StartEnteringRandomly ();
					} else {
						StartInactivity ();
					}
				}
				break;
				
			
		}
	}
	
	public void UpdateAnimation () {
		// Truncation maps the meter to poses: below 0.25 gives 0, 0.25 gives 1, 0.5 gives 2, 0.75
		// gives 3, and exactly 1 gives 4, which is then drawn and sized as pose 3.
		int animClip = (int)(4 * Mathf.Clamp01 (swingMeter));
		// Work happens only when the pose changes, so TestForHit runs once per arrival at a pose
		// rather than every frame.
		if (currentClip != animClip) {
			currentClip = animClip;
			int buildClip = Mathf.Clamp (animClip, 0, 3);
			animationController.PlayAnimation (buildClip);
			if (lineCollision) {								
				lineCollision.worldLength = armLengths[Mathf.Clamp (animClip, 0, 3)];
				// Shifts the collider center so the line begins at the arm's back edge: with a z
				// scale of 10 and a length of 6.5, the center sits -5 + 3.25 = -1.75 units along
				// forward.
				Vector3 centerOffset = transform.position + transform.forward*(-transform.lossyScale.z/2 + lineCollision.worldLength/2);
				lineCollision.Center = ClickTracker.ConvertWorldToScreen (centerOffset);
			}
			TestForHit ();
		}
	}
	public void TestForHit () {
		// Pose 3 is the strike: the player takes a hit, an effect plays at the arm's front end
		// raised 7 units, and in random mode the arm recedes.
		if (currentClip == 3) {
			PlayerShip.playerShip.TakeHit ();
			SpecialEffect effect = deathEffectPool.GetAvailable ();
			
			if (effect)
				effect.PlayEffect (transform.position + transform.forward*(transform.lossyScale.z/2) + Vector3.up*7.0f);
			if (randomPositions) {
				StartReceding ();
			}
		}
	}
	public void RepositionRandomly () {
		// With distanceOffset 7, the arm starts 21 units out at height 3 and slides in to 7 units
		// out at height 1, along the same direction from the ending position.
		float angle = Random.Range (angleRangeMin, angleRangeMax); 
		Vector3 offset = new Vector3 (Mathf.Cos (angle)*distanceOffset, 1, Mathf.Sin (angle)*distanceOffset);
		
		transform.position = PlayerShip.playerShip.endingPosition.position + offset*3;
		fromPosition = transform.position;
		toPosition = PlayerShip.playerShip.endingPosition.position + offset;
		// Facing the ending position sets transform.forward, which StartReceding and the collider
		// placement depend on.
		transform.LookAt (PlayerShip.playerShip.endingPosition.position);
	}
	
	public override void Kill (VulnerabilityTypes attackType) {
		if (gameObject.active && IsVulnerableToType (attackType) && state == State.Reaching) {
			float damageIndicator = armored ? 0 : swingDamage;
			
			swingMeter = Mathf.Clamp01 (swingMeter - damageIndicator);
			if (--currentHits <= 0) {
				OnDeath ();
			} else {
				SoundManager.soundManager.PlayEnemyDeathSound ();
			}
		}
	}
	public override void Kill (VulnerabilityTypes attackType, Vector3 hitPosition) {
		if (gameObject.active && IsVulnerableToType (attackType)) {
			// Only hits during Swinging count; any vulnerable hit still shows the effect at
			// hitPosition.
			if (state == State.Swinging) {
				// An armored arm's meter is not pushed back, but the hit still counts toward
				// currentHits and hitsInState.
				float damageIndicator = armored ? 0 : swingDamage;
				
				swingMeter = Mathf.Clamp01 (swingMeter - damageIndicator);
				hitsInState++;
				if (--currentHits <= 0) {
					OnDeath ();
				} else {
					SoundManager.soundManager.PlayEnemyDeathSound ();
				}
			}
			PlayDeathEffect (hitPosition);
		}
		
	}
	public void OnDeath () {
		// The boss is notified on every depletion, including an armor break, not only on final
		// death.
		if (boss) {        
			boss.StartShake();
			boss.TrackArmDestroyed ();
			SoundManager.soundManager.PlayBossHitSound ();
		}
		
		// This runs while armored is still set, so an armor break plays the armored burst.
		PlayDeathEffect ();
		if (armored) {
			
			// Losing armor sends the arm away instead of killing it; currentHits is not refilled
			// here, SoftReset does that.
			armored = false;
			renderer.material.mainTexture = unarmoredTexture;
			StartReceding ();
			SoundManager.soundManager.PlayEnemyArmorSound ();
		} else {
			state = State.Dead;
			gameObject.SetActiveRecursively (false);
		}
	}
	public override void PlayDeathEffect () {
		// Armored arms spawn 4 effects from armoredDeathPool and others spawn 10 from
		// deathEffectPool, each at a random spot inside the collision area; any unavailable effect
		// is skipped.
		int max = armored ? 4 : 10;
		SpecialEffectPool pool = armored ? armoredDeathPool : deathEffectPool;
		if (pool) {
			for (int i = 0; i < max; i++) {
				SpecialEffect effect = pool.GetAvailable ();
				if (effect) {
					effect.PlayEffect (collision.GetRandomPositionInArea ());
				}
			}
		}
	}
	public bool IsDead () {
		return state == State.Dead;
	}
	public override void Reset () {
		// Returns the arm to fixed-point mode by clearing randomPositions, so a later recede ends
		// in Inactive unless StartEnteringRandomly is called.
		gameObject.SetActiveRecursively (true);
		state = State.Inactive;
		collision.Center = ClickTracker.ConvertWorldToScreen (transform.position);
		stateStart = Time.time;
		currentHits = maxHits;
		randomPositions = false;
		transform.rotation = Quaternion.identity;
	}
	public override int GetPointValue () {
		return 0;
	}
	
	public override void SetUpAnimation () {
		// Clips 0 to 3 are the swing poses chosen by UpdateAnimation; clip 4, built from custom
		// frames 0 and 3, is the idle animation that StartInactivity plays.
		animationController.clips = new AnimationClip2D[5];
		animationController.clips[0] = new AnimationClip2D (0, 0);		
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = 0.45f;
		
		animationController.clips[1] = new AnimationClip2D (1, 1);		
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[1].animationRate = 0.45f;
		
		animationController.clips[2] = new AnimationClip2D (2, 2);		
		animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[2].animationRate = 0.45f;
		
		animationController.clips[3] = new AnimationClip2D (3, 3);		
		animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[3].animationRate = 0.45f;
		
		animationController.clips[4] = new AnimationClip2D (2);		
		animationController.clips[4].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[4].animationRate = 0.85f;
		animationController.clips[4].customFrames[0] = 0;
		animationController.clips[4].customFrames[1] = 3;
		
		animationController.PlayAnimation (0);
		
	}
}
