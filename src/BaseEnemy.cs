using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Derive from the "BaseEnemy" class to gain basic enemy behavior.
/// </summary>
/// <remarks>
/// This class is set up for a 2D-acting (on a 3D plane) game where the player is pretty much always
/// facing towards a direction.
/// </remarks>
public class BaseEnemy : MonoBehaviour {
	//============================================================
	#region Vulnerability Enum
	//============================================================
	public enum VulnerabilityTypes {
		/// <summary>
		/// Bit flags: ALL is BOMB|CANNON|LIGHTNING, and BOSSBOMB sits outside ALL.
		/// </summary>
		NONE = 0,
		BOMB = 1,
		CANNON = 2,
		LIGHTNING = 4,
		ALL = 7,
		BOSSBOMB = 8
	};
	#endregion
	
	public LevelManager levelManager;
	protected AnimationController animationController;
	
	public BaseCollisionInfo collision;	// The object which holds this enemy's collision information for gameplay. 
	public bool large;	// Whether or not this enemy is considered large.
	public bool blocksCannon; 	// Whether or not this enemy blocks the cannon when on the field.
	
	public Vector2 screenPosition; // Used to avoid having to recalculate this every loop. 
	//============================================================
	#region Movement Variables
	//============================================================
	public float moveSpeed = 5f;								// How fast the enemy moves.
	public Vector3 directionOfMovement = Vector3.forward; 		// Unity uses Z to determine forward direction. 
	public float pathReachedThreshold = 0.1f;					// Basically, the epsilon that determines how close to the path point we need to be to say, "We're there."
	public float turningRate = 0.003f;							// If we're not on a path, this is the speed in which we'll adjust to a new goal direction.
	public float rotationRate = Mathf.PI;						// If any value is set, the enemy will rotate about the Y axis at this rate. 
	public EnemyPath path;	// A class holding the path this enemy will follow using waypoint empty gameobject types
	public SplineController splinePath; // A class holding the path this spline will follow using a spline
	/// <summary>
	/// Seconds after startTime at which OnPathPointChange fires, indexed by pathAttackIndex.
	/// </summary>
	public float[] pathAttackTimes; // The s in seconds the enemy will be "ready to blow" per path point, to be added to startTime. i.e. 1 second after starting the path, blow up!	
	public int pathAttackIndex; // What's the index we're looking for.
	public float startTime; // When the path started to be traversed
	public int targetPathPoint; // The next index of the path elements which we search for
	// "ramsPlayer" indicates whether the enemy crashes into the player upon completing the path or whether the enemy just goes away at the end of the path.
	public bool ramsPlayer = true;
	public List<int> pathAttackPoints = new List<int>(); // A list of goal points to be blowing up towards.
	//============================================================
	#endregion
	
	public int vulnerabilities = (int) VulnerabilityTypes.ALL;	// How the explosion or bomb determines if this is a suitable target.
	public SpecialEffectPool deathEffectPool;
	public SpecialEffectPool armorEffectPool;
	public bool elite;
	public bool armored;
	public Texture armoredTexture;
	public Texture unarmoredTexture;
	public bool wasHit;
	
	void Awake()
	{
		animationController = GetComponent< AnimationController >();	
		
		if(!levelManager)
		{
			levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		}
		
		SetUpAnimation();
		
		if(!splinePath)
		{
			splinePath = GetComponent<SplineController>();	
		}
		
		if( splinePath )
		{
			splinePath.Initialize();
		}
		
		if(armored)
		{
			if(armoredTexture != null)
			{
				renderer.material.mainTexture = armoredTexture;			
			}
		}		
		
		// Make sure elite is not set if it's not hard mode
		if( !ProgressTracker.progressTracker.IsHardMode() ) {
			if(elite) {
				elite = false;					
			}	
		}
		
		screenPosition = ClickTracker.ConvertWorldToScreen(this.transform.position);		
	}
	
	public virtual void SetUpAnimation()
	{
		this.animationController.currentAnimation = new AnimationClip2D (0, 2);
		this.animationController.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
		this.animationController.currentAnimation.animationRate = 0.5f;
	}
	
	void PlayDeathSound() 
	{
		if( SoundManager.soundManager != null ) 
		{
			SoundManager.soundManager.PlayEnemyDeathSound();
		}
	}
	
	void PlayArmorSound()
	{
		if(SoundManager.soundManager != null)
		{
			SoundManager.soundManager.PlayEnemyArmorSound();
		}
	}

	/// <summary>
	/// Determine how an enemy should react to being hit, dependent on the type of attack using type flags.
	/// </summary>
	/// <param name="attackType">
	/// A <see cref="VulnerabilityTypes"/>
	/// </param>
	/// <remarks>
	/// Helps determine how different types of enemies can react to attacks (bomb explosions, for instance)
	/// in their particular way.
	/// </remarks>
	public virtual void Kill(VulnerabilityTypes attackType )
	{
		// Make sure object is active before attempting to kill it again
		if(gameObject.active)
		{
			// Bomb explosions, cannon shots, and lightning strikes will all have different effects
			// on the enemy, so if AttackType is NONE, there's no point in reacting.
			if(IsVulnerableToType(attackType))
			{
				
				// The first hit on armour only strips it, for half points (integer division, so 1
				// point gives 0).
				if(armored && !wasHit)
				{
					PlayArmorSound();
					// Point award comes after the effect so the armour effect pool is chosen while
					// still unhit.
					renderer.material.mainTexture = unarmoredTexture;			
					PlayDeathEffect();
					wasHit = true;
					levelManager.GainPoints(GetPointValue()/2);									
				}
				else
				{
					PlayDeathSound();
					gameObject.SetActiveRecursively(false);			
					PlayDeathEffect();		
					// "Delete" this object for now
					gameObject.transform.position = new Vector3(-100,-100,-100);
					if(collision)
					{
						collision.Center = ClickTracker.ConvertWorldToScreen(transform.position);
					}
					
					// Add points here for the duration, we're going to assume levelManager is set at this point
					levelManager.GainPoints(GetPointValue());								
				}
								
			}	
		}
	}
	
	/// <summary>
	/// Same as Kill(attackType) but places the effect at the hit point.
	/// </summary>
	public virtual void Kill(VulnerabilityTypes attackType, Vector3 hitPosition )
	{
		// Make sure object is active before attempting to kill it again
		if(gameObject.active)
		{
			// Bomb explosions, cannon shots, and lightning strikes will all have different effects
			// on the enemy, so if AttackType is NONE, there's no point in reacting.
			if(IsVulnerableToType(attackType))
			{
				if( armored && !wasHit)
				{
					PlayArmorSound();
					renderer.material.mainTexture = unarmoredTexture;							
					PlayDeathEffect(hitPosition);
					wasHit = true;
					levelManager.GainPoints(GetPointValue()/2);					
				}
				else
				{
					PlayDeathSound();
					gameObject.SetActiveRecursively(false);			
					PlayDeathEffect(hitPosition);		
					// "Delete" this object for now
					gameObject.transform.position = new Vector3(-100,-100,-100);
					if(collision) {
						collision.Center = ClickTracker.ConvertWorldToScreen(transform.position);
					}
				
					// Add points here for the duration, we're going to assume levelManager is set at this point
					levelManager.GainPoints(GetPointValue());					
				}				
			}	
		}
	}
	
	public bool IsVulnerableToType(VulnerabilityTypes attackType) {
		// True if any bit of attackType is in vulnerabilities, so NONE never hits.
		return ((((int) attackType) & vulnerabilities) != 0);
	}
	
	public virtual void PlayDeathEffect()
	{		
		SpecialEffectPool spool = deathEffectPool;
		// The armour effect is used only for the armour-stripping hit.
		if(armored && !wasHit)
		{
			if(armorEffectPool != null)
			{
				spool = armorEffectPool;
			}
		}
		
		if(spool)
		{
			SpecialEffect effect = spool.GetAvailable();
			if(effect)
			{
				effect.PlayEffect(transform.position);
			}
		}
	}
	
	public virtual void PlayDeathEffect(Vector3 position)
	{
		if(deathEffectPool)
		{
			SpecialEffect effect = deathEffectPool.GetAvailable();
			if(effect)
			{
				effect.PlayEffect(position); 
				effect.transform.rotation = transform.rotation;				
			}
		}
	}
	
	public virtual void PlayDeathEffectAtPoint(Vector3 position)
	{
		if(deathEffectPool)
		{
			SpecialEffect effect = deathEffectPool.GetAvailable();
			if(effect)
			{
				effect.PlayEffect( position); 
				effect.transform.rotation = transform.rotation;
			}
		}
	}
	
	public virtual void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		// "Delete" this object for now
		gameObject.transform.position = new Vector3(-100,-100,-100);
		if(collision) {
			collision.Center = ClickTracker.ConvertWorldToScreen(transform.position);
		}
		
	}
	
	/// <summary>
	/// Reset the Enemy at full health for some purpose. (i.e. Spawning a new enemy.)
	/// </summary>
	public virtual void Reset()
	{
		// Armour is restored only on armoured enemies; unarmoured ones keep wasHit as set.
		gameObject.SetActiveRecursively(true);
		targetPathPoint = 0;
		pathAttackIndex = 0;
		startTime = Time.time;
		
		if(armored)
		{
			renderer.material.mainTexture = armoredTexture;
			wasHit = false;
		}
		
		if(splinePath && splinePath.SplineRoot) {
			splinePath.Initialize();
			if(ramsPlayer) {
				// Enemies on a spline ram the player at the spline's end, or vanish if they do not
				// ram.
				splinePath.FollowSpline(HitPlayer);
			} else {
				splinePath.FollowSpline(new OnEndCallback(Deactivate));
			}
		}		
		
		// Whether or not we are following a path, set the direction of movement back to straight forward.
		this.directionOfMovement = Vector3.forward;
	}
	
	public void HitPlayer()
	{
		// Deactivate parks the enemy far off-screen, so the effect is played first at the real
		// position.
		PlayDeathEffect();
		Deactivate();
		PlayDeathSound();
		if (PlayerShip.playerShip) {
			PlayerShip.playerShip.TakeHit ();
			// An elite still carrying armour deals a second hit.
			if(this.elite)
			{
				if(this.armored && !wasHit)
				{
					PlayerShip.playerShip.TakeHit ();					
				}
			}
		}
	}
	
	/// <summary>
	/// Moves towards the next point in the path, using linear interpolation to determine the
	///  heading.
	/// </summary>
	public virtual void MoveToNextPathPoint()
	{
		// Calculate the direction vector from this guy to the path point and see how close we are.
		Vector3 directionVector = path.GetPathPoint( targetPathPoint ).position - transform.position;
		// Compared against the squared threshold to avoid a square root.
		float distanceToPathPoint = directionVector.sqrMagnitude;
		directionVector.Normalize();

		TurnToVector(directionVector);
		
		// Distance threshold to move on to the next point every loop
		if( distanceToPathPoint < pathReachedThreshold * pathReachedThreshold )
		{
			// This will mean that there are more points to look at in the path.
			if( path.GetNextPathPoint(targetPathPoint) != null )
			{
				targetPathPoint++;
				OnPathPointChange(targetPathPoint);
			}
			
			// This is the end of the path, this is where the enemy stops following the path.
			// We need to make sure that the enemy gets killed when we reach the starting point.
			else 
			{
				if( path.toPlayer )
				{
					HitPlayer();
				}
				else
				{
					Deactivate();
				}
			}
		}
		
		// If we're good, we can continue to move towards the path using the direction
		// vector to calculate our direction of movement
		else
		{
			
			// Moves along the lerped heading, not straight at the point, so a low turningRate can
			// circle a point without reaching it.
			transform.position += directionOfMovement * moveSpeed * Time.deltaTime;
		}
	}
	
	public virtual void OnPathPointChange( int newPathPoint)
	{
		
	}
	
	/// <summary>
	/// Ticks up the internal direction, which is what we start on to accelerate that way.
	/// </summary>
	/// <param name="direction">
	/// A <see cref="Vector3"/>
	/// </param>
	public void TurnToVector(Vector3 direction)
	{
		// Uses the turning rate and the direction provided to determine what our direction of movement should be.
		directionOfMovement = Vector3.Lerp(directionOfMovement, direction, turningRate);
	}
	
	protected virtual void Update()
	{
		// --- Move along the path
		if( path )
		{
			MoveToNextPathPoint();	
		}
		
		// ---If no path, move in general direction of motion
		// directionOfMovement denotes the direction vector from our current point to the goal
		// screen position. 
		else{
			transform.position += directionOfMovement * moveSpeed * Time.deltaTime;
		}
		
		// Timed attacks fire in order, one per frame at most, by index.
		if( pathAttackTimes.Length > 0 )
		{
			if( pathAttackIndex < pathAttackTimes.Length )
			{
				if( Time.time > startTime + pathAttackTimes[pathAttackIndex] )
				{
					OnPathPointChange(pathAttackIndex);	
					pathAttackIndex++;	
				}				
			}
		}
		
		//----Update other variables to be maintained every update cycle
		screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
		
		// ---Update collisions
		if(collision)	
		{
			collision.Center = ClickTracker.ConvertWorldToScreen(transform.position);
		}		
		
		if( rotationRate != 0 )
		{
			transform.RotateAround(Vector3.up, rotationRate * Time.deltaTime);
		}
				
		// Only free-moving enemies test the player and screen bottom here; path and spline ends
		// handle their own.
		if(!splinePath && !path)
		{	
			UnpathedPlayerCollision();
		}
	}
	
	public void UnpathedPlayerCollision()
	{
		// --- Collide with the player
		if(levelManager.enemyManager.PointToPlayerCollision(screenPosition))
		{
			HitPlayer();
			Deactivate();
			PlayDeathEffect();
		}
		// --- Deal with screen bounds checking
		else if( screenPosition.y < (collision ? -collision.radius : 0)) 
		{
			Deactivate();
		}
	}
	
	public virtual int GetPointValue()
	{
		// Unless further instructed, an enemy returns 1 point for now. 
		return 1;
	}
		
	public bool BlocksCannonShots()
	{
		// Armour blocks cannon shots until first hit.
		return blocksCannon || (armored && !wasHit);
	}
				
	void OnDrawGizmos()
	{
		Gizmos.DrawRay(transform.position, directionOfMovement*2);
	}
}
