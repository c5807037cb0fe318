/*
 * Turns a swipe into a chained lightning strike. Swipe callbacks from ClickTracker collect the
 * enemies crossed into swipedEnemies. FireLightning moves them into enemiesToHit and sets firing.
 * Update then kills one enemy every boltJumpDelay seconds, drawing a bolt from the player ship to
 * the first target and from each target to the next. armed is cleared when a chain fires and set
 * again only when the swipe ends, so one swipe can fire at most one chain. A swipe that starts on
 * the player ship selects nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lightning : MonoBehaviour 
{
	public List<BaseEnemy> swipedEnemies = new List<BaseEnemy>();
	public List<BaseEnemy> enemiesToHit = new List<BaseEnemy>();
	/// <summary>
	/// Overwritten in Start as 2 plus the lightning upgrade level; for example, upgrade level 1
	/// gives a chain of 3.
	/// </summary>
	public int maxEnemiesHit = 2;
	public EnemyManager enemyManager;
	public bool firing = false;
	public bool armed = true;
	
	
	/// <summary>
	/// Seconds between successive kills in a chain, measured from boltStartTime.
	/// </summary>
	private float boltJumpDelay = 0.22f;
	
	/// <summary>
	/// Indexed by boltTarget, so it needs at least maxEnemiesHit entries.
	/// </summary>
	public LightningBoltDisplay[] bolt = new LightningBoltDisplay[5];
	
	private Vector3 previousBoltPosition;
	
	public GameObject lightningEffect;
	
	public float stretchScale = 0.5f;
	
	/// <summary>
	/// Given as a fraction of screen height and turned into pixels in Start; for example, 0.04 on a
	/// 1080-pixel screen becomes 43.2.
	/// </summary>
	public float collisionRadius = 0.04f;
	private float boltStartTime = 0;
	public int boltTarget;
	private float minLineCollisionDistanceSq;
	int debugLightning;
	
	void Start()
	{
		// Input arrives only through these callbacks, so this component does nothing until Start
		// has run.
		ClickTracker.clickTracker.SwipeListeners.Add(SwipeSelection);
		ClickTracker.clickTracker.SwipeEndListeners.Add(EndSwipe);
		ClickTracker.clickTracker.MultiTouchStartListeners.Add(CancelLightning);
		AnimationController lightningAC = lightningEffect.GetComponent<AnimationController>();
		if(lightningAC)
		{
			lightningAC.currentAnimation = new AnimationClip2D(3,5);
			lightningAC.currentAnimation.animationRate = .1f;
			lightningAC.currentAnimation.animationStyle = AnimationClip2D.AnimationStyle.Loop;
			lightningAC.PlayAnimation(lightningAC.currentAnimation);
		}
		
		maxEnemiesHit = 2 + ProgressTracker.progressTracker.GetUpgradeLevel(ProgressTracker.UpgradeType.LIGHTNING);
		
		collisionRadius *= Screen.height; 
		
		if(!enemyManager)
		{
			enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		}
	}
	
	public void Update()
	{		
		if(firing)
		{
			// clear out any destroyed enemies up to, at least, the current target
			for(int i = boltTarget; i < enemiesToHit.Count; )
			{
				if(enemiesToHit[boltTarget].gameObject.active == false)
				{
					enemiesToHit.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			// The chain ends when the targets run out, the upgrade cap is reached or the component
			// is deactivated; clearing swipedEnemies keeps a stale selection out of the next
			// chain.
			if(boltTarget >= enemiesToHit.Count || boltTarget >= maxEnemiesHit || !activated)
			{
				firing = false;
				swipedEnemies.Clear();
			}
			else if(Time.time > boltStartTime + boltJumpDelay)
			{
				boltStartTime = Time.time;
				// The first bolt starts at the ship; later bolts start where RepositionBolt left
				// previousBoltPosition.
				if(boltTarget == 0)
				{
					previousBoltPosition = PlayerShip.playerShip.transform.position;
				}
				// Must run before Kill, because a large enemy's explosion point is read back from
				// this bolt's end point.
				RepositionBolt(boltTarget);
				
				SoundManager.soundManager.PlayPlayerSound(SoundManager.PlayerSoundType.LIGHTNING);
				
				if(enemiesToHit[boltTarget].large)
				{
					// show large explosion
					enemiesToHit[boltTarget].Kill(BaseEnemy.VulnerabilityTypes.LIGHTNING, bolt[boltTarget].GetWorldEndPoint());					
				}
				else
				{
					enemiesToHit[boltTarget].Kill(BaseEnemy.VulnerabilityTypes.LIGHTNING);
				}
				// Moving to the next target also picks the next entry of the bolt array.
				boltTarget++;
			}
		}
		else
		{
			// clear out any destroyed enemies up to, at least, the current target
			for(int i = 0; i < enemiesToHit.Count; )
			{
				if(enemiesToHit[i].gameObject.active == false)
				{
					enemiesToHit.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
	}
	
	public int GetNextActiveBoltTarget()
	{
		int target = boltTarget;
		for(; target < enemiesToHit.Count; )
		{
			target++;
			if(target < enemiesToHit.Count
			   && enemiesToHit[target].gameObject.active == true)
			{
				return target;
			}
		}
		
		return target;
	}
	
	/// <summary>
	/// Places bolt i between the previous end point and the current target. It flattens the
	/// direction to the horizontal plane, stretches local z to the length and tiles the texture by
	/// that length. For example, from (0,0,0) to (3,0,4), the length is 5, the centre is (1.5,y,2)
	/// and the texture scale is (1,-2.5) with a stretchScale of 0.5.
	/// </summary>
	public void RepositionBolt(int i)
	{
		Vector3 startPoint = GetBoltStartPoint();
		Vector3 endPoint = GetBoltEndPoint();
		
		Vector3 position = (endPoint + startPoint) * .5f;
		Vector3 direction = endPoint - startPoint;
		direction.y = 0;
		float length = direction.magnitude;
		
		// Bolts sit at this object's height, whatever the heights of the ship and the enemies.
		position.y = transform.position.y;
		
		bolt[i].transform.position = position;
		bolt[i].transform.forward = direction;
		bolt[i].transform.localScale = new Vector3(bolt[i].transform.localScale.x, bolt[i].transform.localScale.y, length);
		bolt[i].renderer.material.mainTextureScale = new Vector2(1,-(length * stretchScale));
		
		bolt[i].Show();
		
		// Chains the next bolt from this end point.
		previousBoltPosition = endPoint;
	}
	
	public Vector3 GetBoltStartPoint()
	{
		return previousBoltPosition;
	}
	
	/// <summary>
	/// For a large enemy this returns a new random point on each call, so it is read only once per
	/// bolt.
	/// </summary>
	public Vector3 GetBoltEndPoint()
	{
		if(enemiesToHit[boltTarget].large)
		{
			return enemiesToHit[boltTarget].collision.GetRandomPositionInArea();
		}
		else
		{
			return enemiesToHit[boltTarget].transform.position;
		}
	}
	
	public void SwipeSelection(Swipe swipe)
	{
		if(PlayerShip.playerShip.levelManager.paused || !activated)
		{
			return;
		}

		// Ignored while a chain is firing, after this swipe has already fired, or when the swipe
		// began on the player ship.
		if(!armed || firing || enemyManager.PointToPlayerCollision(swipe.swipePoints[0]))
		{
			// If player hit touch point as they started, none of the enemies will be added to the enemies to hit stack
			return;
		}
		
		// WARNING: since the line collision is swept against the entire position, the last point may be odd.
		Vector2 lastTouchedPoint = swipe.swipePoints[swipe.swipePoints.Count - 1];
		
		List<BaseEnemy> touchedEnemies = GetTouchedEnemies(swipe); 
		
		if(!lightningEffect.active && !enemyManager.PointToPlayerCollision(swipe.swipePoints[0]) && !firing)
		{
			lightningEffect.active = true;
		}
		
		lightningEffect.transform.position = ClickTracker.GetMainInputWorldPosition();
		
		if(touchedEnemies.Count > 0)
		{
			int enemiesHitThisSwipe = 0;
			foreach(BaseEnemy enemy in touchedEnemies)
			{
				if(!swipedEnemies.Contains(enemy) && enemy.gameObject.active == true)
				{
					enemiesHitThisSwipe++;
					swipedEnemies.Add(enemy);
					// A chain fires early once the cap is reached, or as soon as an enemy that
					// lightning cannot hurt is touched.
					bool fire = (swipedEnemies.Count >= maxEnemiesHit || !enemy.IsVulnerableToType(BaseEnemy.VulnerabilityTypes.LIGHTNING));
					if(fire && armed)
					{
						FireLightning();
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tests only the newest swipe segment. extendedPoint works out to the second-to-last point, so
	/// the line runs from the previous point to the last one. With a single point, lastDirection is
	/// zero and the test shrinks to a point.
	/// </summary>
	List<BaseEnemy> GetTouchedEnemies(Swipe swipe)
	{
		Vector2 lastDirection = Vector2.zero;
		int points = swipe.swipePoints.Count;
		if(points > 1)
		{
			lastDirection = swipe.swipePoints[points - 1] - swipe.swipePoints[points - 2];
		}
		
		Vector2 extendedPoint = swipe.swipePoints[points - 1] - lastDirection;
		
		return enemyManager.LineToEnemyCollision(extendedPoint, swipe.swipePoints[points - 1], collisionRadius);
	}
	
	/// <summary>
	/// Releasing the swipe fires whatever was collected; with nothing collected, Update stops the
	/// empty chain on its next frame. Either way, armed is set again for the next swipe.
	/// </summary>
	public void EndSwipe(Swipe swipe)
	{
		if(swipe.swipePoints.Count > 0 && activated)
		{
			if(!enemyManager.PointToPlayerCollision(swipe.swipePoints[0]) && armed)
			{
				FireLightning();
			}
			else if(!firing)
			{
				swipedEnemies.Clear();
			}
		}
		lightningEffect.active = false;
		armed = true;
	}
	
	/// <summary>
	/// Copies the selection into enemiesToHit so that later swipes cannot change a chain that is
	/// already running.
	/// </summary>
	public void FireLightning()
	{
		if(firing)
		{
			return;
		}
		
		debugLightning++;
		
		firing = true;
		armed = false;
		lightningEffect.active = false;
		boltStartTime = Time.time;
		boltTarget = 0;
		enemiesToHit.Clear();
		foreach(BaseEnemy enemy in swipedEnemies)
		{
			enemiesToHit.Add(enemy);			
		}
		swipedEnemies.Clear();		
	}
	
	/// <summary>
	/// A multi-touch start ends the current swipe through EndSwipe, which also hides the effect and
	/// sets armed again.
	/// </summary>
	public void CancelLightning(Vector3 p1, Vector3 p2)
	{
		EndSwipe(new Swipe(Time.time));
	}
	
	/// <summary>
	/// Checked by Update, SwipeSelection and EndSwipe; setting it to false stops a running chain on
	/// the next frame.
	/// </summary>
	public bool activated = true;
	
	public void SetActivated(bool activated)
	{
		this.activated = activated;
	}
}
