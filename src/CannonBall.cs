using UnityEngine;

/// <summary>
/// A projectile fired by swiping out from the player ship, travelling in a straight line and
/// hitting enemies until it leaves the screen.
/// </summary>
public class CannonBall : MonoBehaviour 
{
	public EnemyManager enemyManager;		// An assigned or found reference to the EnemyManager
	
	public Vector3 velocity = Vector3.zero;	// The cannon ball's momentum vector - set by the firing player input
	public float hitRadius = 1f;			// The hit radius is the distance at which things will be destroyed
	public float weight = 1f;				// Weight is a multiplier for cannonball speed calculation
	
	private float minSpeed = 4f;			// The minimum speed a fired cannonball can be
	private float maxSpeed = 6f;			// The maximum speed a fired cannonball can be
	
	public float screenRadius;				// Same as the hit radius, but in screen pixels
	public float screenRadiusSq;			// Same as the hit radius, but in screen pixels, squared
	public Vector2 screenPosition;			// Last screen position of this cannon ball
	
	public bool activated = true;			// Whether the cannon is can be used
	
	private AnimationController animationController;
	
	void Start()
	{
		// Setup event for firing
		ClickTracker.clickTracker.SwipeEndListeners.Add(new ClickTracker.SwipeEvent(Fire));
		
		// Calculate screen pixel radius of the cannon ball
		Vector3 edgeOfRadius = Camera.mainCamera.WorldToScreenPoint(Vector3.right * hitRadius);
		this.screenRadius = (Screen.width * 0.5f) - edgeOfRadius.x;
		screenRadiusSq = this.screenRadius * this.screenRadius;
		
		// Calculate the cannon ball's position in screenspace
		screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
		
		// Each cannon upgrade level raises the top speed by 2: level 1 allows up to 8.
		maxSpeed = 6f + (ProgressTracker.progressTracker.GetUpgradeLevel(ProgressTracker.UpgradeType.CANNON) * 2f);
		
		animationController = GetComponent<AnimationController>();
		
		animationController.currentAnimation = new AnimationClip2D(0, 3);
		animationController.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
		animationController.currentAnimation.animationRate = 0.1f;
		
		// Find the EnemyManager
		if(!enemyManager)
		{
			enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		}
	}

	public void SetActivated(bool activated)
	{
		this.activated = activated;
	}

	void Update()
	{
		transform.position += velocity * Time.deltaTime;

		// Calculate the cannon ball's position in screenspace
		screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
		
		// Get all enemies in range
		System.Collections.Generic.List<BaseEnemy> enemiesInRange =
			enemyManager.CircleToEnemyCollision(screenPosition, screenRadius);
		
		foreach (BaseEnemy enemy in enemiesInRange)
		{
			// A blocking enemy hides the ball but the loop still goes on, so the rest of the
			// enemies in range are hit this frame.
			if(enemy.BlocksCannonShots())
			{
				gameObject.SetActiveRecursively(false);
			}
			if (enemy.large)
			{
				// Large enemies take proportional damage
				Vector3 damage = Vector3.ClampMagnitude(enemy.transform.position - transform.position, hitRadius);
				enemy.Kill(BaseEnemy.VulnerabilityTypes.CANNON, damage + transform.position);
			}
			// Small enemies are insta-killed
			else
			{
				enemy.Kill(BaseEnemy.VulnerabilityTypes.CANNON);
			}
		}
		
		// If the cannon ball is off the screen (wholly), end it's move cycle
		if (screenPosition.x < -screenRadius || screenPosition.x > Screen.width + screenRadius)
		{
			gameObject.SetActiveRecursively(false);
		}
		else if (screenPosition.y < -screenRadius || screenPosition.y > Screen.height + screenRadius)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public void Reset()
	{
		// Return to start position
		transform.position = PlayerShip.playerShip.transform.position;
		gameObject.SetActiveRecursively(true);
	}
	
	public void Fire(Swipe swipe)
	{
		if(PlayerShip.playerShip.levelManager.paused || !activated)
		{
			return;
		}
		// Don't fire while already fired
		if (this.gameObject.active || swipe.swipePoints[0] == swipe.swipePoints[swipe.swipePoints.Count - 1]) return;
		
		// If the player didn't tap inside themselves, they didn't fire
		if (enemyManager.PointToPlayerCollision(swipe.swipePoints[0]))
		{
			// Reset to initial state but remain active
			this.Reset();
		
			// Play sound
			SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.CANNON);
		
			// Calculate velocity vector
			float relativeSpeed = swipe.GetDirectSpeed();
			Vector2 relativeVector = swipe.GetDirectVectorToEnd();
			// Screen x and y become world x and z, so the game plane is flat on y.
			this.velocity = new Vector3(relativeVector.x, 0, relativeVector.y);

			velocity.Normalize();
			// Direction comes from the swipe, speed from swipe speed over weight clamped to the
			// allowed range: a 10 swipe with weight 1 and max 6 moves at 6.
			velocity *= Mathf.Clamp(relativeSpeed / weight, minSpeed, maxSpeed);
		}
	}
	
	// Draw a gizmo representing the cannon ball's hit radius.
	void OnDrawGizmos()
	{
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, hitRadius);
	}
}
