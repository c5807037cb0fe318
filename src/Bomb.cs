using UnityEngine;

/// <summary>
/// A touch-placed bomb that grows its blast radius while held, then explodes when the charge fills,
/// the hold drifts too far, or the fuse runs out.
/// </summary>
public class Bomb : MonoBehaviour 
{
	public EnemyManager enemyManager;		// An assigned or found reference to the EnemyManager
	
	private AnimationController animationController;
	
	public float fuseDuration;				// The amount of time the bomb will wait before exploding if not exploded earlier
	public float scaleDuration = 0.1f;				// The amount of time the explosion is shown before the bomb disappears
	
	public float fuseStartTime;				// At this time, the fuse will begin counting down until the bomb explodes
	private float scalingStartTime;
	private bool scaling = false;
	
	public Vector3 startScale = Vector3.one;	// The bomb's scale while it's charging
	public float minBombScale = 1f;			// The bomb's minimum scale
	public float maxBombScale = 2.5f;		// The bomb's maximum scale
	
	public float radius = 2f;				// The minimum blast radius of the bomb.
	public float screenRadius;				// Same as the blast radius, but in screen pixels
	
	public float maxChargedRadius = 2.5f;	// The maximum blast radius of the bomb.
	public float maxChargeTime = 3f;		// How long the bomb can be charged up
	public float maxChargeHoldRange = 15f;	// How far away from the center the mouse can drag before charging stops
	public float maxChargedScreenRadius;	// Same as the maxChargedRadius but in screen pixels
	private bool charging = false;			// Prevents charging before placement, on detonation, nor after a full charge.
	private float chargePower = 0f;			// How much the bomb has charged from 0-1
	private float chargeStartTime;			// The time that charging started for use during Update()
	
	public bool activated = true;			// Whether the bomb is can be used

	void Start()
	{
		// Calculate effect radius of the bomb for use in circle to circle collision
		radius = 1f + (ProgressTracker.progressTracker.GetUpgradeLevel(ProgressTracker.UpgradeType.BOMB) * 0.5f);
		Vector3 edgeOfRadius = Camera.mainCamera.WorldToScreenPoint(Vector3.right * radius);
		// Assumes the camera centres world zero on screen, so the screen distance from centre to
		// the projected radius point is the radius in pixels.
		this.screenRadius = (Screen.width * 0.5f) - edgeOfRadius.x;
		edgeOfRadius = Camera.mainCamera.WorldToScreenPoint(Vector3.right * maxChargedRadius);
		this.maxChargedScreenRadius = (Screen.width * 0.5f) - edgeOfRadius.x;
		
		// Events
		ClickTracker.clickTracker.ClickListeners.Add(new ClickTracker.ClickEvent(PlaceBomb));
		
		// Registering PlaceBomb on hold start as well lets a press place the bomb without lifting
		// first; a second call while active does nothing.
		ClickTracker.clickTracker.ClickHoldStartListeners.Add(new ClickTracker.ClickEvent(PlaceBomb));		// This line is for fast-place w/out lift
		ClickTracker.clickTracker.ClickHoldListeners.Add(new ClickTracker.ClickEvent(ChargeBomb));
		ClickTracker.clickTracker.ClickHoldEndListeners.Add(new ClickTracker.ClickEvent(EndCharge));
		
		animationController = GetComponent<AnimationController>();
		animationController.clips = new AnimationClip2D[2];
		animationController.clips[0] = new AnimationClip2D(0, 3);
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		// Four frames per clip, so the charge loop takes maxChargeTime per cycle and the explosion
		// loop takes scaleDuration.
		animationController.clips[0].animationRate = maxChargeTime / 4;
		
		animationController.clips[1] = new AnimationClip2D(4, 7);
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[1].animationRate = scaleDuration / 4;
		
		animationController.PlayAnimation(0);

		// Find the EnemyManager
		if(!enemyManager)
		{
			enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		}
		
		// Make sure bomb isn't visible
		gameObject.SetActiveRecursively(false);
	}

	public void SetActivated(bool activated)
	{
		this.activated = activated;
		if(!activated)
		{
			gameObject.active = false;
		}
	}

	void Update()
	{
		if(!activated)
		{
			return;
		}
		if(charging)
		{
			// A full charge explodes at once instead of waiting for the fuse.
			chargePower = (Time.time - chargeStartTime) / maxChargeTime;
			if(chargePower >= 1)
			{
				EndCharge();
				Detonate();
			}
		}
		// Detonate bomb after it's "fuse" time is past
		else if(Time.time > fuseStartTime + fuseDuration && !scaling)
		{
			Detonate();
		}
		
		// After detonation the bomb stays visible for scaleDuration, then is hidden to free it for
		// the next placement.
		if(scaling)
		{
			float scalingTime = (Time.time - scalingStartTime) / scaleDuration;
			if(scalingTime >= 1)
			{
				scaling = false;
				gameObject.active = false;
			}
		}
	}
	
	public void PlaceBomb()
	{
		if(PlayerShip.playerShip.levelManager.paused || !activated)
		{
			return;
		}
		// Make sure the bomb isn't already in use
		if(!gameObject.active)
		{
			// Move the bomb to the mouse's position in world space and begin the fuse
			Reset();
			transform.position = ClickTracker.GetMainInputWorldPosition();	
			fuseStartTime = Time.time;
			chargeStartTime = Time.time;
			animationController.PlayAnimation(0);
		}
	}

	public void ChargeBomb()
	{
		if(PlayerShip.playerShip.levelManager.paused || !activated)
		{
			return;
		}
		if(!scaling && gameObject.active)
		{
			charging = true;
			// if Mouse is within range of the center, charge it up
			float drag = (ClickTracker.mouseScreenPosition - ClickTracker.ConvertWorldToScreen(transform.position)).sqrMagnitude;
			if(drag < maxChargeHoldRange * maxChargeHoldRange)
			{
				chargePower = (Time.time - chargeStartTime) / maxChargeTime;
			}
			else
			{
				EndCharge();
			}
		}
	}
	
	public void EndCharge()
	{
		if(charging)
		{
			charging = false;
		}
	}
	
	public void Reset()
	{
		scaling = false;
		charging = false;
		gameObject.active = true;
		chargePower = 0f;
		transform.localScale = startScale;
	}
	
	public void Detonate()
	{
		SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.BOMB);
		// Get all enemies on the screen
		float bombRadius = Mathf.Lerp(screenRadius, maxChargedScreenRadius, chargePower);
		System.Collections.Generic.List<BaseEnemy> enemiesInRange =
			enemyManager.CircleToEnemyCollision(ClickTracker.ConvertWorldToScreen(transform.position), bombRadius); // DO NOT INSTANTIATE A T[]			
		
		scaling = true;
		
		transform.localScale = CalculateBombScale();
		animationController.PlayAnimation(1);
		
		scalingStartTime = Time.time;
		
		// Kill all small enemies, damage large ones
		foreach (BaseEnemy enemy in enemiesInRange)
		{
			// Large enemies take explosion damage
			if (enemy.large)
			{
				// Hit point is capped at the blast radius from the centre, so large enemies are
				// hit on the side facing the bomb.
				Vector3 damageVector = Vector3.ClampMagnitude(enemy.transform.position - transform.position, radius);
				
				enemy.Kill(BaseEnemy.VulnerabilityTypes.BOMB, damageVector + transform.position);
			}
			// Smaller enemies are insta-killed
			else
			{
 				enemy.Kill(BaseEnemy.VulnerabilityTypes.BOMB);
			}
		}
	}
	
	public Vector3 CalculateBombScale()
	{
		return Vector3.Lerp(minBombScale * Vector3.one, maxBombScale * Vector3.one, chargePower);
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, radius);
		float drawScaleRadius = Mathf.Lerp(radius, maxChargedRadius, chargePower);
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, drawScaleRadius);
	}
}
