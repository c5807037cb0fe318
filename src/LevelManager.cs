/*
 * Runs the shared lifecycle of a level: it tracks the Running, Won or Lost state, ends the level
 * once levelDuration has passed (also waiting for all enemies and waves when allEnemiesMustDie is
 * set), and on failure fades in a popup and then freezes time. Winning reports points and trophy
 * pieces to ProgressTracker and loads the Results scene after levelEndDelay. Pausing sets
 * Time.timeScale and dims the ambient light, and OnGUI draws the pause and failure buttons from
 * pixel sizes computed in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	public EnemyManager enemyManager;
	public float levelDuration;
	public bool allEnemiesMustDie;
	protected float startTime;
	public int pointsAcquired;
	public List<int> trophyPiecesAcquired = new List<int>();
	public int levelNumber;
	public float levelEndDelay = 1.5f;
	protected float levelEndTime;
	
	public enum LevelState {
		Running,
		Won,
		Lost
	};
	public LevelState levelState = LevelState.Running;
	
	private float shakeStart;
	private float cameraShakeMagnitude;
	private float shakeDuration;
	
	public bool paused = false;
	
	public GameObject failPopup;
	
	public GUIStyle retryButton;
	public GUIStyle menuButton;
	public GUIStyle pauseButton;
	public GUIStyle resumeButton;
	public GUIStyle pauseOverlay;
	public Vector2 buttonOffset = new Vector2(0.5f, 0.75f);
	public Vector2 buttonDimensions = new Vector2(0.4333f, 0.09368f);
	private float buttonPadding = 0.025f;
	public Vector2 pauseButtonDimensions = new Vector2(0.1f, 0.058f);
	private Vector2 pauseOverlayDimensions = new Vector2(0.8f, 0.3f);
	private Vector2 pauseOverlayPosition = new Vector2(0.1f, 0.1f);

	private bool loadLock;
	private Color ambientColor;
	#region unity functions
	/// <summary>
	/// initializes variables
	/// </summary>
	public virtual void Start () {
		// Time.time does not advance while timeScale is 0, so paused time does not count toward
		// levelDuration.
		startTime = Time.time;
		
		ambientColor = RenderSettings.ambientLight;
		
		if(failPopup) {
			failPopup.active = false;
		}
		
		// Converts screen fractions to pixels in place, so this must run only once; 0.4333 of a
		// 1000 px wide screen gives 433.3 px.
		buttonDimensions.x *= Screen.width;
		buttonDimensions.y *= Screen.height;
		
		// buttonOffset.x becomes the left edge of a centred button: 0.5 * 1000 - 433.3 / 2 =
		// 283.35 px.
		buttonOffset.x = buttonOffset.x * Screen.width - buttonDimensions.x / 2;
		buttonOffset.y *= Screen.height;
		
		buttonPadding *= Screen.height;
		
		StartMusic();
	}
	
	private void StartMusic(){
		// Level music is skipped for the last level, for levels where levelNumber % 7 is 5, and for
		// negative level numbers.
		if(SoundManager.soundManager != null && levelNumber != ProgressTracker.LAST_LEVEL && levelNumber % 7 != 5 && levelNumber >= 0){
			SoundManager.soundManager.PlaySong(SoundManager.SoundTracks.LEVEL);
		}
	}
	
	/// <summary>
	/// toggle on and off the pause state... also called from the play and pause buttons
	/// </summary>
	public void PauseToggle() {
		if(paused) {
			Unpause();
		}
		else {
			Pause();
		}
	}
	
	public void Pause(bool dim = true) {
		if(dim) {
			RenderSettings.ambientLight = ambientColor * 0.5f;
		}
		paused = true;
		Time.timeScale = 0;
	}
	
	public void Unpause() {
		RenderSettings.ambientLight = ambientColor;
		paused = false;
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// update function
	/// </summary>
	private void Update () {
		HandleUpdate();
	}
	
	/// <summary>
	/// handle update
	/// </summary>
	protected virtual void HandleUpdate() {
		// The key toggles pause only while the level is still running.
		if(Input.GetKeyUp(KeyCode.Escape) && !IsLevelOver()) {
			PauseToggle();
		}
		
		// Releasing T fails the level at once.
		if(Input.GetKeyUp(KeyCode.T)) {
			OnLevelFailed();
		}
		
		HandleShake();
		
		// With allEnemiesMustDie, this is checked again every frame after the duration until every
		// enemy is killed and every wave is complete.
		if(Time.time > startTime + levelDuration && !IsLevelOver()) {
			// level is over
			if(allEnemiesMustDie) {
				if(enemyManager.AllEnemiesKilled() && enemyManager.AllWavesComplete()) {
					OnLevelEnd();
				}
			}
			else {
				OnLevelEnd();
			}
		}
		
		if(WasLevelLost() && failPopup && failPopup.active) {
			// The popup grows from half to full size and fades in over 35% of levelEndDelay, 0.525
			// s for the default 1.5 s, counted from levelEndTime.
			float r = Mathf.Clamp01((Time.time - levelEndTime) / (levelEndDelay * 0.35f));
			failPopup.transform.localScale = Vector3.Lerp(new Vector3(0.5f, 0.5f, 0.5f), Vector3.one, r);
			Color color = failPopup.renderer.material.color;
			color.a = r;
			failPopup.renderer.material.color = color;
			if(r >= 1 && !loadLock) {
				// Once fully shown, time freezes without dimming; loadLock stops this after a
				// retry or menu button has started a load.
				Pause(false);
			}
		}
	}
	
	/// <summary>
	/// handle camera shake
	/// </summary>
	public void HandleShake() {
		//camera shake
		// shake the camera with an angular pattern
		if(shakeDuration > 0) {
			// Time since shakeStart folded into 0..2π; times 30 inside Sin it gives a fast
			// sideways sway of up to cameraShakeMagnitude.
			float r = Mathf.PingPong(Time.time - shakeStart, Mathf.PI * 2);
			
			shakeDuration -= Time.deltaTime;
			
			// Only y is kept, and z is set to 0, so the camera is expected to rest at x = 0, z =
			// 0.
			Vector3 basePos = new Vector3(
					Mathf.Sin(r * 30) * cameraShakeMagnitude,
			        Camera.mainCamera.transform.position.y,
					0);
			
			Camera.mainCamera.transform.position = basePos;
			
			if(shakeDuration <= 0) {
				// reset the camera
				Camera.mainCamera.transform.position = new Vector3(
						0,
						Camera.mainCamera.transform.position.y,
						0);
			}
		}
	}
	#endregion
	
	#region gameplay
	/// <summary>
	/// called by helper obstacles for gaining points
	/// </summary>
	/// <param name='points'>
	/// number of points to add
	/// </param>
	public void GainPoints(int points) {
		pointsAcquired += points;
	}
	
	/// <summary>
	/// called when a win state is reached
	/// </summary>
	public virtual void OnLevelEnd() {
		// Makes the win handling run only once, and never after a loss.
		if(IsLevelOver()) {
			return;
		}
		
		levelState = LevelState.Won;
		
		if(ProgressTracker.progressTracker) {
			int trophyPieceTotalValue = 0;		
			// Each entry adds trophyPieceValue to the reward, but only pieces not yet recorded in
			// ProgressTracker are acquired.
			foreach (int currPiece in trophyPiecesAcquired) {
				trophyPieceTotalValue += ProgressTracker.progressTracker.trophyPieceValue;
				if (!ProgressTracker.progressTracker.IsTrophyPieceAcquired(currPiece)) {
					ProgressTracker.progressTracker.AcquireTrophyPiece(currPiece);
				}
			}
			ProgressTracker.progressTracker.GainHighScoreMoney(pointsAcquired, trophyPieceTotalValue, levelNumber);
			ProgressTracker.progressTracker.LevelCompleted(levelNumber);
		}
		// Invoke runs on scaled time, so pausing here delays the scene change.
		Invoke("GoToNextScene", levelEndDelay);
	}
	
	/// <summary>
	/// called when a failed state is reached
	/// </summary>
	public virtual void OnLevelFailed() {
		if(IsLevelOver()) {
			return;	
		}
		
		levelState = LevelState.Lost;
		
		if(failPopup) {
			failPopup.active = true;
		}
		
		if(ProgressTracker.progressTracker) {
			// A failed level still reports to ProgressTracker, with zero points and zero trophy
			// value.
			ProgressTracker.progressTracker.GainHighScoreMoney(0, 0, levelNumber);
		}
		levelEndTime = Time.time;
	}
	
	/// <summary>
	/// goes to next scene, called after the level end delay
	/// </summary>
	public void GoToNextScene() {
		if(ProgressTracker.progressTracker) {
			ProgressTracker.progressTracker.Save();
		}
		if(SoundManager.soundManager != null) {
			SoundManager.soundManager.StopEngineLoop();
			SoundManager.soundManager.StopShieldLoop();
			SoundManager.soundManager.StopBossDeathSound();
		}
		Application.LoadLevel("Results");
	}
	
	#endregion
	
	#region shaking
	/// <summary>
	/// Shakes the camera.
	/// </summary>
	/// <param name='magnitude'>
	/// max world space distance the camera may shake
	/// </param>
	/// <param name='duration'>
	/// length of time the camera will shake for..
	/// count starts now!
	/// </param>
	public void ShakeCamera(float magnitude, float duration) {
		// A new call replaces any shake in progress and restarts its timing.
		cameraShakeMagnitude = magnitude;
		shakeDuration = duration;
		shakeStart = Time.time;
	}
	#endregion
	
	#region helper functions
	/// <summary>
	/// returns if the level was won
	/// </summary>
	public bool WasLevelWon() {
		return levelState == LevelState.Won;
	}
	
	public bool WasLevelLost() {
		return levelState == LevelState.Lost;
	}
	
	public bool IsLevelOver() {
		return levelState != LevelState.Running;
	}
	
	protected void PlayForwardSound() {
		if(SoundManager.soundManager != null) {
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
		}
	}
	
	protected void PlayBackSound() {
		if(SoundManager.soundManager != null) {
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BOOP);
		}
	}
	#endregion
	
	protected virtual void OnApplicationPause(bool pause) {
		// Only pauses on suspend; when the app resumes, the game stays paused until the player
		// resumes it.
		if(pause) {
			Pause();
		}
	}
	
	protected virtual void OnGUI() {
		Rect pauseRect = new Rect(0, 0, Screen.width * pauseButtonDimensions.x, Screen.height * pauseButtonDimensions.y);
		// Anchors the pause button to the bottom-left corner.
		pauseRect.y = Screen.height - pauseRect.height;
		if(GUI.Button(pauseRect, "", pauseButton)) {
			PlayForwardSound();
			PauseToggle();
		}
		
		if(WasLevelLost()) {
			// The retry and menu buttons are stacked with no gap; loadLock stops a second load
			// from starting.
			if(GUI.Button(new Rect(buttonOffset.x, buttonOffset.y, buttonDimensions.x, buttonDimensions.y), "", retryButton) && !loadLock) {
				PlayBackSound();
				loadLock = true;
				// Time.timeScale is global and keeps its value across scene loads, so it is reset
				// before loading.
				Unpause();
				Application.LoadLevel(Application.loadedLevel);
			}
			if(GUI.Button(new Rect(buttonOffset.x, buttonOffset.y + buttonDimensions.y, buttonDimensions.x, buttonDimensions.y), "", menuButton) && !loadLock) {
				PlayBackSound();
				loadLock = true;
				Unpause();
				Application.LoadLevel("Menu");
			}
		}
		else if(paused) {
			Rect overlayRect = new Rect(
					pauseOverlayPosition.x * Screen.width,
					pauseOverlayPosition.y * Screen.height,
					pauseOverlayDimensions.x * Screen.width,
					pauseOverlayDimensions.y * Screen.height);
			// The first button sits right under the overlay, and each later one moves down by its
			// height plus buttonPadding.
			Rect buttonRect = new Rect(buttonOffset.x, overlayRect.yMax, buttonDimensions.x, buttonDimensions.y);
			
			GUI.Label(overlayRect, "", pauseOverlay);
			
			if(GUI.Button(buttonRect, "", resumeButton)) {
				PlayForwardSound();
				Unpause();
			}
			
			buttonRect.y += buttonRect.height + buttonPadding;
			if(GUI.Button(buttonRect, "", menuButton) && !loadLock) {
				PlayBackSound();
				loadLock = true;
				Unpause();
				if(SoundManager.soundManager != null) {
					SoundManager.soundManager.StopEngineLoop();
					SoundManager.soundManager.StopShieldLoop();
				}
				Application.LoadLevel("Menu");
			}
			
			buttonRect.y += buttonRect.height + buttonPadding;
			if(GUI.Button(buttonRect, "", retryButton) && !loadLock) {
				PlayForwardSound();
				loadLock = true;
				Unpause();
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}
}
