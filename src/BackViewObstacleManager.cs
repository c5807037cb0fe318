using UnityEngine;

/// <summary>
/// Moves obstacles and trophy pieces up from startY toward endY, scores or damages the player as
/// each crosses hitZoneY, and drives the warp-out when the level is won.
/// </summary>
public class BackViewObstacleManager : MonoBehaviour {
	private const int pointsForAvoiding = 2;
		
	public BackViewLevel levelManager;
	public LevelScroll scrollingWall;
	
	public BackViewObstacle[] obstacles;
	public BackViewObstacle[] trophies;
	
	public float startY;
	public float endY;
	public float hitZoneY;
	public float scrollSpeed;
	public float exitSpeed;
	
	public PlayerBack player;
	public Transform playerBubble;
	
	public float[] wallSpawnTimes;
	public float[] wallSpawns;
	private int lastSpawn = 0;
	
	public float[] trophySpawns = new float[3];
	public float trophySpawnRadius = 12;
	private float exitStartTime;
	public SpecialEffectPool trophyPickupPool;
	public GameObject mask;
	public Vector3 initialScale;

	private void Start () {
		if(levelManager == null) {
			levelManager = FindObjectOfType(typeof(BackViewLevel)) as BackViewLevel;
		}
		
		if(player == null) {
			player = FindObjectOfType(typeof(PlayerBack)) as PlayerBack;
			// initialScale is only captured when the player was found here, so an
			// inspector-assigned player needs initialScale set by hand or the exit shrink lerps
			// from zero.
			initialScale = player.gameObject.transform.localScale;
		}
	}
	
	private void Update () {
		BubbleLoop();
		UpdateObstacles(obstacles);
		UpdateObstacles(trophies);
		
		if(levelManager.WasLevelWon()) {
			ExitingLevel();
		}
	}
	

	/// <summary>
	/// Converts a world scroll speed into a texture offset rate so the wall texture moves at the
	/// same speed as the obstacles. The wall is treated as 2.4 units long before scale, e.g. speed
	/// 12 with texture scale 1 on a z scale of 5 gives 12 / 12 = 1 texture unit per second.
	/// </summary>
	public void ChangeMoveSpeed(float newSpeed) {
		scrollSpeed = newSpeed;
		
		float scaleZ = scrollingWall.transform.lossyScale.z;
		float worldLen = 2.4f * scaleZ;
		
		float textureYRepeat = newSpeed * scrollingWall.renderer.material.mainTextureScale.y;
		float textureSpeed = textureYRepeat / worldLen;
		
		// Negative because the texture offset has to run opposite to the upward world motion.
		scrollingWall.scrollSpeed.y = -textureSpeed;
	}
	
	// hide or show the current wall
	public void HandleObstacleSpawns() {
		// don't handle these spawns anymore
		if(lastSpawn >= wallSpawnTimes.Length) {
			return;
		}
		
		// Spawns at most one wall per frame, so two spawn times that pass in the same frame are
		// handled on consecutive frames.
		if(lastSpawn < wallSpawnTimes.Length && Time.time >= wallSpawnTimes[lastSpawn]) {
			BackViewObstacle bvo = GetAvailableObstacle();
			if(bvo) {
				RepositionObstacle(bvo);
			}
			// The index advances even when no hidden obstacle was free, so that spawn is dropped
			// rather than retried.
			lastSpawn++;
		}
	}
	
	public void RandomizeObstacles() {
		for (int i = 0; i < obstacles.Length; ++i) {
			Vector3 pos = obstacles[i].transform.position;
			
			if(i < wallSpawns.Length) {
				pos.y = wallSpawns[i];
			}
			
			if(obstacles[i].randomAngle) {
				obstacles[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
			}
			obstacles[i].transform.position = pos;
		}
	}
	
	public void PlaceTrophies() {
		// Assumes exactly three trophies and three trophySpawns entries.
		for(int i = 0; i < 3; i++) {
			Vector3 pos = trophies[i].transform.position;
			// The random point becomes the trophy's x and z, so it lands anywhere within
			// trophySpawnRadius of the tunnel axis.
			Vector2 rPos = Random.insideUnitCircle * trophySpawnRadius;
			pos.y = trophySpawns[i];
			pos.x = rPos.x;
			pos.z = rPos.y;
			trophies[i].transform.position = pos;
		}
	}
	
	// returns the first obstacle that is currently hidden
	private BackViewObstacle GetAvailableObstacle() {
		foreach(BackViewObstacle bvo in obstacles) {
			if(bvo.gameObject.active == false) {
				return bvo;
			}
		}
		
		return null;
	}
	
	private void UpdateObstacles(BackViewObstacle[] obstaclesToUpdate) {
		// if this particular wall isn't spawned, don't try to reposition
		foreach(BackViewObstacle bvo in obstaclesToUpdate) {
			if(bvo.gameObject.active == false) {
				continue; // skip
			}
			
			bvo.transform.position += Vector3.up * scrollSpeed * Time.deltaTime;
			
			if(!levelManager.IsLevelOver()) {
				HandleObstacleCollisions(bvo);
			}
			
			Vector3 pos = bvo.transform.position;
			// The 10-unit margin lets the obstacle fade out fully before it is hidden and returned
			// to the pool.
			if(pos.y > endY + 10) { // returned to start point
				HideObstacle(bvo);
			}
			
			bvo.renderer.material.color = CalculateDepthColor(bvo.transform.position.y);
		}
	}
	
	private void HandleObstacleCollisions(BackViewObstacle bvo) {
		// Tested once, on the first frame the obstacle is past hitZoneY; hitWasTested is cleared
		// again only when it is hidden.
		if(bvo.transform.position.y > hitZoneY && !bvo.hitWasTested) {
			// just entered the hit zone
			// check if the player jumped over the asteroid
			if(IsPlayerInSafeZone(bvo)) {
				// player is within safe area
				
				if(bvo.IsTrophyPiece()) {
					levelManager.trophyPiecesAcquired.Add(bvo.trophyPieceNumber);
					// Collected trophies are deactivated directly without clearing hitWasTested,
					// so they are not meant to come back through RepositionObstacle.
					bvo.gameObject.active = false;

					// play fun effect for getting the trophy!
					PlayPickUpEffect(bvo);
				}
				else {
					levelManager.GainPoints(pointsForAvoiding);
				}
			}
			else {// player wasn't within safe area
				if(!bvo.IsTrophyPiece()) {
					levelManager.ShakeCamera(0.6f, 0.3f);
					
					player.TakeHit();
				}
			}
			
			// don't accidentally test collisions multiple times
			bvo.hitWasTested = true;
		}
	}
	
	// reposition the bubble to always be only so far ahead of the player
	public void BubbleLoop() {
		Vector3 bubblePos = playerBubble.position;
		// Snaps the bubble back to the player once it drifts 10 units ahead, giving a repeating
		// pass over the player.
		if(bubblePos.y > player.transform.position.y + 10) {
			playerBubble.position = player.transform.position;
		}
		
		// move bubble downwards so that it will collide / affect the player
		playerBubble.transform.position += Vector3.up * scrollSpeed * 0.5f * Time.deltaTime;
	}
	
	public bool IsPlayerInSafeZone(BackViewObstacle bvo) {
		// Only x and z count, since y is the scroll axis the obstacle travels along.
		return bvo.IsPointInCollision(new Vector2(player.transform.position.x, player.transform.position.z));
	}
	
	// resets the position of the asteroid to the start point
	private void RepositionObstacle(BackViewObstacle bvo) {
		bvo.gameObject.SetActiveRecursively(true);
		bvo.transform.position = new Vector3(
				bvo.transform.position.x,
				startY,
				bvo.transform.position.z);
		
		if(bvo.randomAngle) {
			bvo.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
		}
	}
	
	// doesn't destroy the gameobject since these are reused over and over
	private void HideObstacle(BackViewObstacle bvo) {
		bvo.gameObject.SetActiveRecursively(false);
		bvo.hitWasTested = false;
	}
	
	private Color CalculateDepthColor(float y) {
		// Brightness rises 0 to 1 between startY and hitZoneY; alpha falls 1 to 0 between hitZoneY
		// and endY. Halfway from startY to hitZoneY the obstacle is mid-grey and fully opaque.
		float startPhase = Mathf.Clamp01((y - startY) / (hitZoneY - startY));
		float endPhase = 1 - Mathf.Clamp01((y - hitZoneY) / (endY - hitZoneY));
		
		return new Color(startPhase, startPhase, startPhase, endPhase);
	}
	
	//input is the trophy component of the trophy we want to show a cool animation for
	public void PlayPickUpEffect(BackViewObstacle trophy) {
		if (trophyPickupPool != null && trophy.IsTrophyPiece()) {
			SpecialEffect effect = trophyPickupPool.GetAvailable();
			if (effect != null) {
				effect.PlayEffect ( trophy.transform.position);
			}
		}
		SoundManager.soundManager.PlayTrophySound();
	}
	
	/// <summary>
	/// Takes control away and steers the ship to the centre before ExitingLevel speeds up the
	/// tunnel.
	/// </summary>
	public void StartExitingPhase() {
		player.controllable = false;
		player.MoveToTarget(Vector3.zero);
		exitStartTime = Time.time;
	}
	
	public void ExitingLevel() {
		// over levelEndDelay seconds
		// make the ship move very fast into the distance
		// "flying through a wormhole / warp tunnel"
		
		float p = Mathf.Clamp01((Time.time - exitStartTime) / levelManager.levelEndDelay);
		// Lerps from the current scrollSpeed, which ChangeMoveSpeed keeps overwriting, so speed
		// closes in on exitSpeed faster than linearly.
		ChangeMoveSpeed(Mathf.Lerp(scrollSpeed, exitSpeed, p));
		
		if(p >= 0.5f) {
			// The shrink runs from p = 0.35, so when it begins at p = 0.5 the ship is already about
			// a quarter smaller, and it reaches zero at p = 1.
			player.transform.localScale = Vector3.Lerp(initialScale, Vector3.zero, (p - 0.35f) / 0.65f);
			// Fades the mask to black over the second half, alpha 0 at p = 0.5 and 1 at p = 1.
			mask.renderer.material.color = new Color(0, 0, 0, (p - 0.5f) * 2);
		}
	}
	
	private void OnDrawGizmos() {
		foreach(BackViewObstacle obstacle in obstacles) {
			if(obstacle.safeZone != null && obstacle.gameObject.active) {
				if(player != null) {
					Gizmos.color = IsPlayerInSafeZone(obstacle) ? Color.white : Color.red;
				}
				
				foreach(BaseCollisionInfo bci in obstacle.safeZone.collisionAreas) {
					Gizmos.DrawWireSphere(bci.transform.position, bci.worldRadius);
				}
			}
		}
		
		foreach(BackViewObstacle trophy in trophies) {
			if(trophy.safeZone != null) {
				if(player != null) {
					Gizmos.color = IsPlayerInSafeZone(trophy) ? Color.yellow : Color.black;
				}
				
				// Trophy gizmos draw only the first collision area, so a trophy safe zone needs at
				// least one area.
				Gizmos.DrawWireSphere(trophy.safeZone.collisionAreas[0].transform.position, trophy.safeZone.collisionAreas[0].worldRadius);
			}
		}
		
		Gizmos.color = Color.white;
	}
}
