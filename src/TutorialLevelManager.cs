/*
 * Runs the tutorial level as a state machine over TutorialPhase. The intro and UI phases advance
 * through taps on the info panel (OnTipTap), which swap the tip texture and panel highlights. A
 * tap at CannonPrep starts a chain of weapon phases driven by HandleUpdate: after phaseChangeDelay
 * each phase takes enemies from a pool, and once they are inactive StartPhase moves on. The order
 * is Cannon, Lightning, Bomb, Shield, Trophy and then Completed, where a tap loads the "Menu"
 * scene. Enemy references double as "spawned yet" flags, and StartPhase clears them so the next
 * phase spawns its own.
 */
using UnityEngine;

public class TutorialLevelManager : LevelManager {

	public TutorialPhase tutorialPhase = TutorialPhase.TutorialIntro;
	public enum ShootingPhase {Shooting, WaitingForShot, ShotInAir, Cooldown};
	/// <summary>
	/// Sub-state of the shield phase's firing cycle. Because it starts at Cooldown, the first shot
	/// waits shotCooldown after the shooter spawns.
	/// </summary>
	public ShootingPhase shootingPhase = ShootingPhase.Cooldown;

	public float phaseChangeDelay = 2.0f;
	/// <summary>
	/// Time base for both the spawn delay and the shot cooldown. It is reset at each phase start,
	/// after the shooter spawns, and after each shot that does not pass.
	/// </summary>
	public float phaseStartTime = 0f;

	private float shotCooldown = 1.0f;

	public EnemyPool targetEnemyPool;
	public EnemyPool firingEnemyPool;
	public EnemyPool trophyPool;
	/// <summary>
	/// Null means nothing has spawned yet in this phase; the Handle methods spawn when a reference
	/// is null.
	/// </summary>
	private BaseEnemy targetEnemy1;
	private BaseEnemy targetEnemy2;
	private SpikeEnemies shooterEnemy;
	private BaseEnemy trophyPiece;

	public Transform enemySpawnPosition1;
	public Transform enemySpawnPosition2;
	public Transform enemySpawnPosition3;
	public Transform enemySpawnPosition4;
	public Transform trophySpawn;

	public Bomb bombController;
	public CannonBall cannonController;
	public Lightning lightningController;
	public Shield shieldController;
	public GUIStyle infoPanel;
	public GUIStyle displayedTip;
	public GUIStyle continueButton;
	public Texture2D[] tips;

	public Vector2 infoPanelPosition = new Vector2(0f, 0f);
	public Vector2 infoPanelDimensions = new Vector2(1f, 0.4f);
	public Vector2 tipOffset = new Vector2(0.05f, 0.05f);
	public Vector2 tipDimensions = new Vector2(0.9f, 0.3f);
	public Vector2 continueButtonOffset = new Vector2(0.10f, 0.3f);
	public Vector2 continueButtonDimensions = new Vector2(0.15f, 0.09f);

	public FlashingCycle hpPanelHighlight;
	public FlashingCycle livesPanelHighlight;
	public GUIStyle pauseHighlight;

	private bool loadLock = false;

	public enum TutorialPhase 
	{
		TutorialIntro,
		UIHP,
		UILives,
		UIPause,
		BombPrep,
		Bomb,
		CannonPrep,
		Cannon,
		LightningPrep,
		Lightning,
		ShieldPrep,
		Shield,
		Trophy,
		Completed
	};

	public override void Start(){
		base.Start();
		DeactivateControllers();
		PlayerShip.playerShip.ShowShip();
		// The highlights start hidden; OnTipTap shows them during the HP and lives tips.
		hpPanelHighlight.gameObject.active = livesPanelHighlight.gameObject.active = false;
	}

	protected override void HandleUpdate(){
		HandleShake();
		switch (tutorialPhase){
			case TutorialPhase.Cannon:
				HandleCannonPhase();
				break;
			case TutorialPhase.Lightning:
				HandleLightningPhase();
				break;
			case TutorialPhase.Bomb:
				HandleBombPhase();
				break;
			case TutorialPhase.Shield:
				HandleShieldPhase();
				break;
			case TutorialPhase.Trophy:
				HandleTrophyPhase();
				break;
		}
	}

	private void DeactivateControllers(){
		bombController.SetActivated(false);
		cannonController.SetActivated(false);
		lightningController.SetActivated(false);
		shieldController.SetActivated(false);
	}

	private void SpawnTargetEnemies(Transform p1, Transform p2){
		// Reuses the enemy already held, or takes one from the pool. In both cases it is reset and
		// moved into place.
		if (targetEnemy1 == null){
			targetEnemy1 = targetEnemyPool.GetAvailable();
		}
		targetEnemy1.Reset();
		targetEnemy1.transform.position = p1.position;

		if (targetEnemy2 == null){
			targetEnemy2 = targetEnemyPool.GetAvailable();
		}
		targetEnemy2.Reset();
		targetEnemy2.transform.position = p2.position;
	}

	private void SpawnShooterEnemy(Transform p1){
		if (shooterEnemy == null){
			shooterEnemy = firingEnemyPool.GetAvailable() as SpikeEnemies;
		}
		shooterEnemy.Reset();		
		shooterEnemy.transform.position = p1.position;
	}

	private void SpawnTrophy(Transform p){
		// trophyPiece is never cleared by StartPhase, so the trophy spawns at most once.
		if (trophyPiece == null){
			trophyPiece = trophyPool.GetAvailable();
			trophyPiece.Reset();		
			trophyPiece.transform.position = p.position;
		}
	}

	private void StartPhase(TutorialPhase nextPhase){
		phaseStartTime = Time.time;
		tutorialPhase = nextPhase;
		// Each phase that uses target enemies ends only after both are inactive, so here they are
		// just released. The shooter is still alive when the shield phase ends, so it is
		// deactivated.
		targetEnemy1 = targetEnemy2 = null;
		if (shooterEnemy != null){
			shooterEnemy.Deactivate();
			shooterEnemy = null;
		}
		SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
		// A Prep phase passes straight to its Start method, which replaces tutorialPhase with the
		// active phase. Completed has no setup and just waits for a tap.
		switch (nextPhase){
			case TutorialPhase.BombPrep:
				StartBombPhase();
				break;
			case TutorialPhase.CannonPrep:
				StartCannonPhase();
				break;
			case TutorialPhase.LightningPrep:
				StartLightningPhase();
				break;
			case TutorialPhase.ShieldPrep:
				StartShieldPhase();
				break;
			case TutorialPhase.Trophy:
				StartTrophyPhase();
				break;
		}
	}


	private void StartCannonPhase(){
		tutorialPhase = TutorialPhase.Cannon;
		cannonController.SetActivated(true);
		phaseStartTime = Time.time;
		Unpause();
	}

	private void HandleCannonPhase(){
		if (targetEnemy1 == null || targetEnemy2 == null){
			// Targets spawn phaseChangeDelay seconds (2 by default) after the phase starts.
			if (Time.time > phaseStartTime + phaseChangeDelay){
				SpawnTargetEnemies(enemySpawnPosition3, enemySpawnPosition4);
			}
		}else{
			// The cannon phase also needs the cannon controller's GameObject to be inactive before
			// it moves on.
			if (!targetEnemy1.gameObject.active && !targetEnemy2.gameObject.active && !cannonController.gameObject.active){
				StartPhase(TutorialPhase.LightningPrep);
			}
		}
	}

	private void StartLightningPhase(){
		tutorialPhase = TutorialPhase.Lightning;
		// Leaves lightning as the only active weapon.
		DeactivateControllers();
		lightningController.SetActivated(true);
		phaseStartTime = Time.time;
		Unpause();
	}

	private void HandleLightningPhase(){
		if (targetEnemy1 == null || targetEnemy2 == null){
			if (Time.time > phaseStartTime + phaseChangeDelay){
				SpawnTargetEnemies(enemySpawnPosition1, enemySpawnPosition2);
			}
		}else{
			// Moves on only once the lightning controller is no longer firing.
			if (!targetEnemy1.gameObject.active && !targetEnemy2.gameObject.active && !lightningController.firing){
				StartPhase(TutorialPhase.BombPrep);
			}
		}
	}

	private void StartBombPhase(){
		tutorialPhase = TutorialPhase.Bomb;
		DeactivateControllers();
		bombController.SetActivated(true);
		phaseStartTime = Time.time;
		Unpause();
	}

	private void HandleBombPhase(){
		if (targetEnemy1 == null || targetEnemy2 == null){
			if (Time.time > phaseStartTime + phaseChangeDelay){
				SpawnTargetEnemies(enemySpawnPosition1, enemySpawnPosition2);
			}
		}else{
			if (!targetEnemy1.gameObject.active && !targetEnemy2.gameObject.active){
				StartPhase(TutorialPhase.ShieldPrep);
			}
		}
	}

	private void StartShieldPhase(){
		tutorialPhase = TutorialPhase.Shield;
		DeactivateControllers();
		shieldController.SetActivated(true);
		phaseStartTime = Time.time;
		Unpause();
	}

	private void HandleShieldPhase(){
		if (shooterEnemy == null){
			if (Time.time > phaseStartTime + phaseChangeDelay){
				SpawnShooterEnemy(enemySpawnPosition4);	
				// Restarting the timer makes the first shot wait shotCooldown (1 s by default)
				// after the spawn.
				phaseStartTime = Time.time;
			}
		}else{
			// The cycle runs Cooldown, then Shooting (one shot), then WaitingForShot until a
			// projectile is active, then ShotInAir until none are active.
			switch (shootingPhase){
				case ShootingPhase.Cooldown:
					if (Time.time > phaseStartTime + shotCooldown){
						shootingPhase = ShootingPhase.Shooting;
					}
					break;
				case ShootingPhase.Shooting:
					shooterEnemy.Shoot();
					shootingPhase = ShootingPhase.WaitingForShot;
					break;
				case ShootingPhase.WaitingForShot:
					if (IsProjectilesActive()){
						shootingPhase = ShootingPhase.ShotInAir;
					}
					break;
				case ShootingPhase.ShotInAir:
					if(!IsProjectilesActive()){
						// The phase moves on only when currentHits still equals maxHits after the
						// projectiles are gone. Otherwise currentHits is set back to maxHits and
						// the shooter fires again after the cooldown.
						if (PlayerShip.playerShip.currentHits == PlayerShip.playerShip.maxHits){
							StartPhase(TutorialPhase.Trophy);
						}else{
							shootingPhase = ShootingPhase.Cooldown;
							phaseStartTime = Time.time;
							PlayerShip.playerShip.currentHits = PlayerShip.playerShip.maxHits;
						}
					}
					
					break;
			}
		}
	}

	public bool IsProjectilesActive(){
		// Needs shooterEnemy to be non-null, which holds whenever HandleShieldPhase reaches its
		// firing cycle.
		foreach (BaseProjectile p in shooterEnemy.projectilePool.projectiles){
			if (p.gameObject.active){
				return true;
			}
		}
		return false;
	}

	private void StartTrophyPhase(){
		tutorialPhase = TutorialPhase.Trophy;
		// The final phase turns on all four weapons together.
		lightningController.SetActivated(true);
		bombController.SetActivated(true);
		cannonController.SetActivated(true);
		shieldController.SetActivated(true);
		phaseStartTime = Time.time;
		Unpause();
	}

	private void HandleTrophyPhase(){
		if (trophyPiece == null){
			if (Time.time > phaseStartTime + phaseChangeDelay){
				SpawnTrophy(trophySpawn);
			}
		}else{
			// Completed then waits for a tap to load "Menu".
			if (!trophyPiece.gameObject.active){
				StartPhase(TutorialPhase.Completed);
			}
		}
	}

	/// <summary>
	/// Level end and failure do nothing here; the tutorial leaves only through a tap in Completed.
	/// </summary>
	public override void OnLevelEnd(){}
	public override void OnLevelFailed(){}
	/// <summary>
	/// Each UI phase sets tutorialPhase before calling GetTip, so the next phase's tip appears.
	/// Taps during the weapon and trophy phases have no effect.
	/// </summary>
	private void OnTipTap(){
			switch(tutorialPhase){
				case TutorialPhase.TutorialIntro:
					tutorialPhase = TutorialPhase.UIHP;
					displayedTip.normal.background = GetTip();
					SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
					hpPanelHighlight.gameObject.active = true;
					break;
				case TutorialPhase.UIHP:
					tutorialPhase = TutorialPhase.UILives;
					displayedTip.normal.background = GetTip();
					SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
					hpPanelHighlight.gameObject.active = false;
					livesPanelHighlight.gameObject.active = true;
					break;
				case TutorialPhase.UILives:
					tutorialPhase = TutorialPhase.UIPause;
					displayedTip.normal.background = GetTip();
					SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
					livesPanelHighlight.gameObject.active = false;
					break;
				case TutorialPhase.UIPause:
					// UIPause moves to CannonPrep without going through StartPhase, so nothing is
					// activated until the next tap.
					tutorialPhase = TutorialPhase.CannonPrep;
					displayedTip.normal.background = GetTip();
					SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
					break;
				case TutorialPhase.CannonPrep:
					StartCannonPhase();
					SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
					break;
				case TutorialPhase.Completed:
					// loadLock makes a second tap in Completed do nothing, so "Menu" is loaded
					// once.
					if (!loadLock){
						SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
						loadLock = true;
						Application.LoadLevel("Menu");
					}
					break;

			}
		}

		/// <summary>
		/// A prep phase and its active phase share a tip, so tips needs ten entries, indexed 0 to
		/// 9.
		/// </summary>
		private Texture2D GetTip(){
			switch (tutorialPhase){
				case TutorialPhase.TutorialIntro:
					return tips[0];
				case TutorialPhase.UIHP:
					return tips[1];
				case TutorialPhase.UILives:
					return tips[2];
				case TutorialPhase.UIPause:
					return tips[3];
				case TutorialPhase.Cannon:
				case TutorialPhase.CannonPrep:
					return tips[4];
				case TutorialPhase.Lightning:
				case TutorialPhase.LightningPrep:
					return tips[5];
				case TutorialPhase.Bomb:
				case TutorialPhase.BombPrep:
					return tips[6];
				case TutorialPhase.Shield:
				case TutorialPhase.ShieldPrep:
					return tips[7];
				case TutorialPhase.Trophy:
					return tips[8];
				case TutorialPhase.Completed:
					return tips[9];
			}
			return tips[0];
		}

		/// <summary>
		/// True for the phases where a tap on the info panel advances the tutorial.
		/// </summary>
		private bool HasContinueButton(){
			return tutorialPhase == TutorialPhase.TutorialIntro ||
				   tutorialPhase == TutorialPhase.CannonPrep ||
				   tutorialPhase == TutorialPhase.Completed ||
				   tutorialPhase == TutorialPhase.UIHP ||
				   tutorialPhase == TutorialPhase.UILives ||
				   tutorialPhase == TutorialPhase.UIPause;
			
		}

		void OnGUI () 
		{	
			bool showTutorial = tutorialPhase == TutorialPhase.TutorialIntro ||
								tutorialPhase == TutorialPhase.BombPrep ||
								tutorialPhase == TutorialPhase.CannonPrep ||
								tutorialPhase == TutorialPhase.LightningPrep ||
								tutorialPhase == TutorialPhase.ShieldPrep ||
								tutorialPhase == TutorialPhase.Completed;
		// Forced to true, so the info panel and tip draw in every phase.
		showTutorial = true;

		//Pause button
		Rect rect = new Rect(0f, 0f, Screen.width * pauseButtonDimensions.x, Screen.height * pauseButtonDimensions.y);
		// The pause button sits at the bottom-left. Its highlight is centred on it and larger by
		// 2% of the screen width and height.
		rect.y = Screen.height - rect.height;
		Rect highlightRect = rect;
		float margin = 0.02f * Screen.width;
		float vMargin = 0.02f * Screen.height;
		highlightRect.x -= margin * .5f;
		highlightRect.y -= vMargin * .5f;
		highlightRect.width += margin;
		highlightRect.height += vMargin;
		// Alpha ping-pongs between 0 and 1 over one second, because time is doubled over a range
		// of 1.
		if (tutorialPhase == TutorialPhase.UIPause){
			//only flash pause icon if in that phase
			float alpha = Mathf.PingPong(Time.time * 2.0f ,1);
			Color originalColor = GUI.color;
			Color newColor = GUI.color;
			newColor.a = alpha;
			GUI.color = newColor;
			GUI.Button(highlightRect, string.Empty, pauseHighlight);
			// Restoring GUI.color keeps the controls drawn after this fully opaque.
			GUI.color = originalColor;
		}
		if (GUI.Button(rect, string.Empty, pauseButton)){
			PlayForwardSound();
			PauseToggle();
		}
		if (showTutorial ){
			// The tip is refreshed every frame from the current phase, so weapon phases show their
			// own tip without any tap.
			displayedTip.normal.background = GetTip();

			// Taps on the panel are ignored while the game is paused.
			if (GUI.Button(new Rect(infoPanelPosition.x * Screen.width, infoPanelPosition.y * Screen.height,
								infoPanelDimensions.x * Screen.width, infoPanelDimensions.y * Screen.height),
								string.Empty, infoPanel) && !paused){				
				OnTipTap();	
			}
			GUI.Label(new Rect((infoPanelPosition.x + tipOffset.x) * Screen.width, (infoPanelPosition.y + tipOffset.y) * Screen.height,
								tipDimensions.x * Screen.width, tipDimensions.y * Screen.height),
								string.Empty, displayedTip);
			if (HasContinueButton()){
				
				GUI.Button(new Rect((infoPanelPosition.x + continueButtonOffset.x) * Screen.width, (infoPanelPosition.y + continueButtonOffset.y) * Screen.height,
								continueButtonDimensions.x * Screen.width, continueButtonDimensions.y * Screen.height),
								string.Empty, continueButton);	
			}
			
		}
	}
}
