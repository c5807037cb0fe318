using UnityEngine;
public class Boss4 : BaseEnemy
{
	#region States
	public enum State
	{
		Entering,
		BackingOut,
		ArmEntering,
		Tentacle,
		TentacleRandom,
		Shooting,
		Flyby,
		Dying
	};
	#endregion
	/// <summary>
	/// The state of the boss
	/// </summary>
	public State state = State.Flyby;

	/// <summary>
	/// Used for scheduling arm reentries
	/// </summary>
	public State nextState = State.Flyby;

	/// <summary>
	/// How fast does the boss enter
	/// </summary>
	public float enterDuration = 2;
	
	/// <summary>
	/// How long does target view in view
	/// </summary>
	public float flybyDuration = 5;

	/// <summary>
	/// Which way does the boss fly
	/// </summary>
	private bool rightFlyby;
	
	/// <summary>
	/// Where do new projectiles enter the pool
	/// </summary>
	private ProjectilePool shotPool;

	public EnemyPool squidPool;
	
	public EnemyPool inkPool;
	/// <summary>
	/// The spawn position
	/// </summary>
	public Transform startPosition;
	/// <summary>
	/// First stop
	/// </summary>
	public Transform phase1Position;
	/// <summary>
	/// Second stop
	/// </summary>
	public Transform phase2Position;
	/// <summary>
	/// Leftmost flyby position
	/// </summary>
	public Transform leftPosition;
	/// <summary>
	/// Rightmost flyby position
	/// </summary>
	public Transform rightPosition;	
	
	/// <summary>
	/// Time of last state change
	/// </summary>
	float stateStart;
	
	/// <summary>
	/// Do not spam too many squids, but also do not spam too often 
	/// </summary>
	public float squidSpawnCooldown = 1;
	float lastSpawnTime;
	/// <summary>
	/// Bosses arms
	/// </summary>
	public Boss4Arm leftArm, rightArm;

	/// <summary>
	/// Spawners holder
	/// </summary>
	public Boss3Head leftSpawner, rightSpawner;
	
	/// <summary>
	/// Position of spawners relative to center
	/// </summary>
	Vector3 leftSpawnerOffset, rightSpawnerOffset;

	/// <summary>
	/// Track when arms die to facilitate death
	/// </summary>
	int armsDestroyed = 0;

	public SpecialEffectPool armoredDeathPool;

	/// <summary>
	/// The hard mode tentacle texture.
	/// </summary>
	public Texture hardModeTexture;

	/// <summary>
	/// First invokation
	/// </summary>
	void Start()
	{
		StartFlyby();
		if(leftSpawner)
			leftSpawnerOffset = leftSpawner.transform.position - transform.position;
		if(rightSpawner)
			rightSpawnerOffset = rightSpawner.transform.position - transform.position;

		if(ProgressTracker.progressTracker.IsHardMode()) {
			armoredTexture = hardModeTexture;
			renderer.material.mainTexture = hardModeTexture;
			squidSpawnCooldown *= 0.75f;
		}
	}
	
	/// <summary>
	/// This returns the boss to its position in the next state
	/// </summary>
	public void GotoNextState()
	{
		switch(nextState)
		{
		case State.Tentacle:
			StartTentacle();
			break;
			
		case State.Flyby:
			StartFlyby();
			break;
			
		case State.Shooting:
			StartShooting();
			break;
			
		case State.Entering:
			StartEntering();
			break;
			
		case State.BackingOut:
			StartBackingOut();
			break;
			
		case State.Dying:
			StartDying();
			break;

		}
	}
	
	/// <summary>
	/// State dependent invokation to deal with their animations
	/// </summary>
	protected override void Update()
	{
		if(collision)
			collision.Center = ClickTracker.ConvertWorldToScreen(transform.position - transform.forward*transform.lossyScale.z*.25f);
		
		float distance ;
		switch(state)
		{
		case State.Entering:
			distance = (Time.time-stateStart)/enterDuration;
			// The stop depends on the next state: Shooting goes to phase2Position and Tentacle
			// goes to phase1Position. Lerp clamps, so overshooting distance past 1 is harmless.
			if(nextState == State.Shooting)
				transform.position = Vector3.Lerp(startPosition.position, phase2Position.position, distance);
			else
				transform.position = Vector3.Lerp(startPosition.position, phase1Position.position, distance);
			if(distance>=1)
			{
				GotoNextState();	
			}
			break;

			
		case State.BackingOut:
			distance = (Time.time-stateStart)/enterDuration;
			transform.position = Vector3.Lerp(phase1Position.position, startPosition.position, distance);
			if(distance>=1)
			{
				GotoNextState();	
			}
			break;
			
		case State.ArmEntering:
			
			break;
			
		case State.Tentacle:
			
			break;
			
		case State.TentacleRandom:
			
			break;
			
		case State.Shooting:
			// While shooting, squids come twelve times less often than in a flyby. With the
			// default 1 s cooldown that is every 12 s, or 9 s in hard mode.
			if(Time.time > lastSpawnTime+12*squidSpawnCooldown)
				SpawnSquid();
			break;
		
		case State.Flyby:  
			distance = (Time.time-stateStart)/flybyDuration;
			if(rightFlyby)
			{
				transform.position = Vector3.Lerp(rightPosition.position, leftPosition.position, distance);
			}
			else
			{
				transform.position = Vector3.Lerp(leftPosition.position, rightPosition.position, distance);
			}
			if(Time.time > lastSpawnTime+squidSpawnCooldown)
				SpawnSquid();
			
			if(distance>=1)
			{
				// This chooses what follows a flyby. Armoured arms bring a tentacle attack. Live
				// unarmoured arms bring shooting while the body is armoured and tentacles once it
				// is not. Once an arm is gone, the boss always shoots.
				if(leftArm.armored && rightArm.armored)
				{
					nextState = State.Tentacle;	
				}				
				else if(leftArm.gameObject.active && rightArm.gameObject.active && armored)
				{
					nextState = State.Shooting;	
				}				
				else if(leftArm.gameObject.active && rightArm.gameObject.active && !armored)
				{
					nextState = State.Tentacle;	
				}				
				else
				{
					nextState = State.Shooting;					
				}
				StartEntering();	
			}
			break;
			
		case State.Dying:
			distance = (Time.time-stateStart)/enterDuration;
			transform.position = Vector3.Lerp(phase2Position.position, startPosition.position, distance);
			// During death, two explosions go off every half squid cooldown, which reuses
			// lastSpawnTime as the timer.
			if(Time.time > lastSpawnTime+squidSpawnCooldown*.5f)
			{
				lastSpawnTime = Time.time;
				PlayDeathEffect(collision.GetRandomPositionInArea());
				PlayDeathEffect(collision.GetRandomPositionInArea());
			}
			if(distance>=1)
			{
				// Everything the boss owns is shut off once it has backed out fully, including any
				// squids and ink still on screen.
				gameObject.SetActiveRecursively(false);
				leftArm.gameObject.SetActiveRecursively(false);
				rightArm.gameObject.SetActiveRecursively(false);
				leftSpawner.gameObject.SetActiveRecursively(false);
				rightSpawner.gameObject.SetActiveRecursively(false);
				KillSpawns();
			}
			break;
			
		}
	}

	void KillSpawns()
	{
		foreach(BaseEnemy spawn in squidPool.enemies)
		{
			if(spawn.gameObject.active)
			{
				// Kill is called twice, so squids that need two hits are also removed.
				spawn.Kill(VulnerabilityTypes.ALL);
				spawn.Kill(VulnerabilityTypes.ALL);
			}
		}
		foreach(BaseEnemy spawn in inkPool.enemies)
		{
			if(spawn.gameObject.active)
			{
				spawn.Deactivate();
			}
		}
	}
	
	public void StartEntering()
	{
		animationController.PlayAnimation(0);
		transform.forward = Vector3.forward;
		// The boss enters properly when both arms are armoured, when no arm is left, or when
		// shooting comes next. With two unarmoured live arms it skips straight to the tentacle
		// attack.
		if((leftArm.armored && rightArm.armored) || (!leftArm.gameObject.active && !rightArm.gameObject.active) || nextState == State.Shooting)
		{
			stateStart = Time.time;
			transform.forward = Vector3.forward;
			state = State.Entering;
			leftArm.transform.position = leftArm.startPoint.position;
			rightArm.transform.position = rightArm.startPoint.position;
		}
		else if(leftArm.gameObject.active && rightArm.gameObject.active)
		{
			StartTentacle();
		}
	}
	
	public void StartBackingOut()
	{
		stateStart = Time.time;
		state = State.BackingOut;
		leftSpawner.gameObject.active = rightSpawner.gameObject.active = false;
		animationController.PlayAnimation(2);
	}
	
	public void StartTentacle()
	{
		stateStart = Time.time;
		transform.forward = Vector3.forward;
		state = State.Tentacle;
		if(!leftArm.armored && !rightArm.armored)
		{
			leftArm.StartEnteringRandomly();
			animationController.PlayAnimation(0);
			// The right arm enters one second after the left (0.75 s in the armoured case), so
			// both arms do not strike at once.
			rightArm.Invoke("StartEnteringRandomly",1);
		}
		else
		{
			leftArm.StartEntering();
			animationController.PlayAnimation(0);
			rightArm.Invoke("StartEntering",.75f);
		}
		leftArm.SoftReset();
		rightArm.SoftReset();
	}
    
    public void StartFlyby()
    {
		stateStart = Time.time;
		state = State.Flyby;
		animationController.PlayAnimation(4);
		// The direction is random on each flyby, and the boss faces the way it travels.
		rightFlyby = Random.value>.5f;
		transform.forward = rightFlyby? Vector3.left: Vector3.right;
    }
	
	public void StartDying()
	{
		state = State.Dying;
		stateStart = Time.time;
		leftSpawner.gameObject.active = rightSpawner.gameObject.active = false;
		SoundManager.soundManager.PlayBossDeathSound();
		KillSpawns();
		levelManager.GainPoints(GetPointValue());
	}
	
	public override int GetPointValue()
	{
		return 450;
	}
	
	/// <summary>
	/// Places a squid into the body, the new enemy is no spawn, so it dies from one shot
	/// </summary>
	public void SpawnSquid()
	{
		lastSpawnTime = Time.time;
		BaseEnemy newEnemy = squidPool.GetAvailable();
		if(newEnemy)
		{
			newEnemy.Reset();
			newEnemy.gameObject.transform.position = transform.position;
			if(newEnemy.collision)
				newEnemy.collision.Center = ClickTracker.ConvertWorldToScreen(newEnemy.transform.position);
		}
	}

	public void StartShooting()
	{
		stateStart = Time.time;
		transform.forward = Vector3.forward;
		state = State.Shooting;
		leftSpawner.gameObject.active = rightSpawner.gameObject.active = true; 
		leftSpawner.WakeUp();
		rightSpawner.WakeUp();
	}

	public void StartShake()
	{
	}

	/// <summary>
	/// Called when an arm is destroyed, removes 2 arms for a different reaction than destroying both at once
	/// </summary>
	public void TrackArmDestroyed()
	{
		armsDestroyed++;
		// Only the second arm's death changes state. The counter resets, so the next pair of arms
		// is counted from zero.
		if(armsDestroyed >= 2)
		{
			armsDestroyed = 0;
			nextState = State.Flyby;
			if(leftArm.armored && rightArm.armored)
			{
				Invoke("StartBackingOut",1);
			}
			else
			{
				StartFlyby();	
			}
		}
	}

	/// <summary>
	/// If the body is vulnerable, is is if they eyes are vulnerable
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is body vulnerable; otherwise, <c>false</c>.
	/// </returns>
	public bool IsBodyVulnerable()
	{
		// The body can be hit only while shooting and with both spawner heads exposed.
		return leftSpawner.state == Boss3Head.State.Vulnerable && rightSpawner.state == Boss3Head.State.Vulnerable && state == State.Shooting;
	}
    
    public override void Reset()
    {
		gameObject.SetActiveRecursively(true);
		state = State.Entering;
    }
    
    public override void Kill(BaseEnemy.VulnerabilityTypes attackType, Vector3 hitPosition)
    {
		SoundManager.soundManager.PlayEnemyDeathSound();
		if (IsBodyVulnerable())
		{
			PlayDeathEffect();
			// The first lethal hit strips the armour and sends the boss back out. Only a hit on
			// the unarmoured body kills it.
			if (armored)
			{
				armored = false;
				nextState = State.Flyby;
				StartBackingOut();
				renderer.material.mainTexture = unarmoredTexture;
				leftSpawner.StartHiding();
				rightSpawner.StartHiding();
			}
			else
			{
				StartDying();
			}
		}
    }
	
	/// <summary>
	/// Body cannot die to boss1 or to field bombs
	/// </summary>
	/// <param name='attackType'>
	/// Attack type.
	/// </param>
	public override void Kill (BaseEnemy.VulnerabilityTypes attackType)
	{
	}
	
	/// <summary>
	/// Plays the death effect. This will deal with the different pools for armored and unarmored bodies
	/// </summary>
    public override void PlayDeathEffect()
    {
		// The armoured body plays 5 effects from its own pool, and the unarmoured body plays 10
		// from the default death pool.
		int count = armored ? 5 : 10;
		SpecialEffectPool pool = armored ? armoredDeathPool : deathEffectPool;
		if (pool)
        {
			for(int i = 0; i<count; ++i)
			{
				SpecialEffect effect = pool.GetAvailable();
				if (effect)
				{
					effect.PlayEffect(collision.GetRandomPositionInArea());
				}
			}
        }
    }
	
	/// <summary>
	/// Sets up the movements of the head;s eyes
	/// </summary>
	public override void SetUpAnimation()
	{
		animationController.clips = new AnimationClip2D[5];
		animationController.clips[0] = new AnimationClip2D(5,5);
		
		animationController.clips[0].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[0].animationRate = .45f;
		
		animationController.clips[1] = new AnimationClip2D(0,2);
		
		animationController.clips[1].animationStyle = AnimationClip2D.AnimationStyle.Oscillate;
		animationController.clips[1].animationRate = .45f;
		
		animationController.clips[2] = new AnimationClip2D(3,5);
		
		animationController.clips[2].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		animationController.clips[2].animationRate = .45f;
		
		animationController.clips[3] = new AnimationClip2D(3,5);
		
		animationController.clips[3].animationStyle = AnimationClip2D.AnimationStyle.OneShot;
		animationController.clips[3].animationRate = .45f;
		animationController.clips[3].isReversed = true;
		
		animationController.clips[4] = new AnimationClip2D(3,5);
		
		animationController.clips[4].animationStyle = AnimationClip2D.AnimationStyle.Loop;
		animationController.clips[4].animationRate = .45f;
		
		animationController.PlayAnimation(0);
	}
}
