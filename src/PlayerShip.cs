/*
 * Runs the player ship as a single static instance through a state machine. Falling shrinks the
 * ship into view. Jetison and Opening slide it from the entering position to the ending position
 * while a pill drifts away and the opening animation plays. Playing takes hits, and Dying slides
 * the ship to the death position. After dying, BeginEntering restarts the entry while lives
 * remain; otherwise the level manager is told the level failed. Hit points and lives come from
 * upgrade levels and are shown by enabling or disabling marker objects in two panels.
 */
using UnityEngine;

public class PlayerShip : MonoBehaviour
{
	private const int BASE_HP = 2;
	private const int BASE_LIVES = 1;
	
	public enum PlayerState
	{
		Falling,
		Jetison,
		Opening,
		Playing,
		Dying
	}
	
	
	/// <summary>
	/// Set in Start; other components, such as Lightning, reach the ship through this field.
	/// </summary>
	public static PlayerShip playerShip;
	public LevelManager levelManager;
	public AnimationController animationController;
	public AnimationController pillAnimationController;
	public Transform pill;
	public float radius = .75f;
	public float screenRadius;
	public float screenRadiusSq;
	public Vector2 screenPosition;
	
	private PlayerState state = PlayerState.Jetison;
	
	public int CurrentFrame; // Debug
	
	public Transform enteringPosition;
	public Transform endingPosition;
	public Transform deathPosition;
	public Vector3 playingScale;
	public Vector3 fallingMaxScale;
	public Vector3 pillVelocity;
	public Vector3 pillStartingScale;
	
	public float fallDuration = 1.0f;
	public float fallStartTime;
	
	public Shield shield;
	public AnimationController explosionAnimation;
	
	public int maxLives = 1;
	public int currentLives = 1;
	
	public int maxHits;
	public int currentHits;
	
	public Transform livesPanel;
	public Transform hpPanel;
	public Transform[] lifeMarkers;
	public Transform[] hpMarkers;
	
	void Start()
	{
		playerShip = this;
		
		if(!levelManager)
		{
			levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		}
		playingScale = transform.localScale;
		// The entry begins at three times the playing size and shrinks back during Falling.
		fallingMaxScale = playingScale * 3.0f;
		pillStartingScale = pill.localScale;
		
		// Upgrades add to the base values; for example, a lives upgrade of 2 gives 3 lives and an
		// HP upgrade of 1 gives 3 hits.
		currentLives = maxLives = (ProgressTracker.progressTracker.GetUpgradeLevel(ProgressTracker.UpgradeType.LIVES) + BASE_LIVES);
		currentHits = maxHits = (ProgressTracker.progressTracker.GetUpgradeLevel(ProgressTracker.UpgradeType.HP) + BASE_HP);
		
		animationController = GetComponent<AnimationController>();
		SetupAnimationClips();
		
		PositionPanels();
		
		Vector3 edgeOfRadius = Camera.mainCamera.WorldToScreenPoint(Vector3.right * radius);
		screenRadius = Screen.width / 2.0f - edgeOfRadius.x;// This should really be half width - screen space of radius of ship
		screenRadiusSq = screenRadius * screenRadius;
		screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
		
		BeginEntering();
		explosionAnimation.gameObject.active = false;
	}
	
	private void PositionPanels()
	{
		float panelOffset = hpMarkers[0].lossyScale.z;
		
		// Each panel is pushed back by one marker depth per slot, so a larger maxHits or maxLives
		// moves the panel further along z.
		Vector3 pos = new Vector3(ScreenBounds.screenBounds.gameBounds.xMin + hpPanel.lossyScale.z / 2.0f, 0, hpPanel.position.z - panelOffset * maxHits);
		hpPanel.position = pos;
		
		pos = new Vector3(ScreenBounds.screenBounds.gameBounds.xMax - livesPanel.lossyScale.z / 2.0f, 0, livesPanel.position.z - panelOffset * (maxLives + 1));
		livesPanel.position = pos;
		
		// Hides the marker just past the last life slot; the check keeps the index inside the four
		// life markers.
		if(maxLives < 4 && maxLives >= 0)
		{
			lifeMarkers[maxLives].gameObject.active = false;
		}
	}
	
	public void HideShip()
	{
		gameObject.active = false;
		pill.gameObject.active = false;
	}
	
	public void ShowShip()
	{
		gameObject.active = true;
		pill.gameObject.active = true;
	}
	
	void Update()
	{	
		CurrentFrame = animationController.currentAnimation.GetCurrentFrame();
		float delta = 0;
		
		switch(state)
		{
			case PlayerState.Dying:
				// Slides from the ending position to the death position over fallDuration while
				// the explosion plays.
				delta = (Time.time - fallStartTime) / fallDuration;
				transform.position = Vector3.Lerp(endingPosition.position, deathPosition.position, delta);
				screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
				if(explosionAnimation.currentAnimation.isCompleted)
				{
					explosionAnimation.gameObject.active = false;
				}
				if(delta >= 1.0f) 
				{
					// currentLives counts spare lives, so at 0 the ship still plays, and dying
					// again fails the level.
					if(currentLives > 0)
					{
						currentLives--; // Lose a life
						BeginEntering();
						SoundManager.soundManager.StopEngineLoop();
					}
					else if(!levelManager.IsLevelOver())
					{
						levelManager.OnLevelFailed();
					}
				}
				break;
			
			case PlayerState.Falling:
				delta = (Time.time - fallStartTime) / fallDuration;
				
				// delta goes past 1 on the last frame, and Lerp clamps it, so the scale settles at
				// playingScale.
				transform.localScale = Vector3.Lerp(fallingMaxScale, playingScale, delta);
				
				if(delta >= 1.0f) 
				{
					state = PlayerState.Jetison;
					pillAnimationController.PlayAnimation(1);
					fallStartTime = Time.time;
					SoundManager.soundManager.PlayEngineLoop(SoundManager.EngineLoop.RUNNING);
				}
				break;
			
			case PlayerState.Jetison:
				MovePill();
				// fallStartTime is reset once when Falling ends and not again, so the slide
				// continues smoothly across Jetison and Opening.
				delta = (Time.time - fallStartTime) / fallDuration;
				transform.position = Vector3.Lerp(enteringPosition.position, endingPosition.position, delta);
				screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
				// After 15 percent of fallDuration, the pill drops 3 units and the opening
				// animation starts.
				if(delta > .15f)
				{
					pill.transform.position -= Vector3.up * 3;
					state = PlayerState.Opening;
					animationController.PlayAnimation(1);
				}
				break;
			
			case PlayerState.Opening:
				MovePill();
				delta = (Time.time - fallStartTime) / fallDuration;
				transform.position = Vector3.Lerp(enteringPosition.position, endingPosition.position, delta);
				screenPosition = ClickTracker.ConvertWorldToScreen(transform.position);
				// Relies on clip 1 being OneShot, which is what lets it complete.
				if(animationController.currentAnimation.isCompleted)
				{
					state = PlayerState.Playing;
					animationController.PlayAnimation(2);
				}
				break;
				
			default:
				// The default branch covers Playing; pressing Space there restarts the entry.
				if(Input.GetKeyDown(KeyCode.Space))
				{ 
					BeginEntering();
				}
				break;
		}
	}
	
	public void BeginEntering()
	{
		// Each entry restores full hit points but not lives.
		currentHits = maxHits;
		state = PlayerState.Falling;
		fallStartTime = Time.time;
		animationController.PlayAnimation(0);
		pillAnimationController.PlayAnimation(0);
		transform.position = enteringPosition.position;		
		ResetPill();
		
		UpdatePanelMarkers();

		SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.RESPAWN);
	}
	
	public void ResetPill()
	{
		pill.position = transform.position;
		pill.localScale = pillStartingScale;
		pillVelocity = Vector3.zero;
	}
	
	public void MovePill()
	{
		// The pill speeds up along +z at 4.8 units per second squared.
		pillVelocity += new Vector3(0, 0, 1.2f) * 4 * Time.deltaTime;
		pill.position += pillVelocity * Time.deltaTime;
		
		// Shrinks the pill by 0.1 percent each frame, but only while time is running.
		if(Time.timeScale > 0.0f)
		{
			pill.localScale *= .999f;
		}
	}
	
	public void TakeHit()
	{
		// Hits count only in Playing, so the ship cannot be hit while entering or dying.
		if(state != PlayerState.Playing)
		{
			return;
		}
		
		currentHits--;
		
		
		if(currentHits <= 0)
		{			
			Die();
		}
		else
		{
			SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.HIT);
		}
		
		UpdatePanelMarkers();
	}
	
	public void Die()
	{		
		state = PlayerState.Dying;
		fallStartTime = Time.time;
		explosionAnimation.gameObject.active = true;
		explosionAnimation.PlayAnimation(explosionAnimation.currentAnimation);
		SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.DEATH);
		SoundManager.soundManager.PlayEngineLoop(SoundManager.EngineLoop.DRONE);
	}
	
	public void UpdatePanelMarkers()
	{
		// Hides one hit-point marker per hit lost, starting at index 0; for example, with maxHits
		// 3 and currentHits 1, markers 0 and 1 are hidden and 2 to 4 are shown.
		for(int i = 0; i < 5; i++)
		{
			if(i < maxHits - currentHits)
			{
				hpMarkers[i].gameObject.active = false;
			}
			else
			{
				hpMarkers[i].gameObject.active = true;
			}
		}
		
		for(int i = 0; i < 4; i++)
		{
			// Hides lost lives and unused slots; for example, with maxLives 2 and currentLives 1,
			// only marker 1 is shown.
			if(i < maxLives - currentLives || i >= maxLives)
			{
				lifeMarkers[i].gameObject.active = false;
			}
			else
			{
				lifeMarkers[i].gameObject.active = true;
			}		
		}
	}
	
	public void SetupAnimationClips()
	{
		animationController.clips = new AnimationClip2D[3];
			
		// Clip 0 is the still entry frame, clip 1 plays the one-shot opening, and clip 2
		// oscillates during play; the state machine refers to them by these indices.
		animationController.clips[0] = new AnimationClip2D(0,0);
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = .5f;
		
		animationController.clips[1] = new AnimationClip2D(0,3);
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		animationController.clips[1].animationRate = .25f;
		
		animationController.clips[2] = new AnimationClip2D(4,7);
		animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
		animationController.clips[2].animationRate = .25f;
		
		pillAnimationController.clips = new AnimationClip2D[2];
			
		pillAnimationController.clips[0] = new AnimationClip2D(0,0);
		pillAnimationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		pillAnimationController.clips[0].animationRate = 1.0f;
		
		pillAnimationController.clips[1] = new AnimationClip2D(0,3);
		pillAnimationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		pillAnimationController.clips[1].animationRate = .08f * 2.0f;
		
		explosionAnimation.currentAnimation = new AnimationClip2D(0,3);
		explosionAnimation.currentAnimation.animationRate = .1f;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, radius);
		Gizmos.color = Color.grey;
		Gizmos.DrawSphere(enteringPosition.position, .1f);
		Gizmos.DrawSphere(endingPosition.position, .1f);
	}
}
