/*
 * Shows the end-of-level results panel and counts up six figures in turn: enemy score, trophy
 * score, their total, the previous high score, credits gained and the new credit total. Update
 * steps tickPhase through those rows and fills displayTotals from ProgressTracker. OnGUI draws
 * only the rows up to the current phase, so each row appears as its count begins. Two buttons
 * either reload the completed level or go on to the "End" or "Shop" scene, and loadLock stops a
 * second click from starting another load.
 */
using UnityEngine;

public class ResultsScreen : MonoBehaviour {
	
	public GUIStyle panel;
	public GUIStyle test;
	public GUIStyle menuButton;
	public GUIStyle nextButton;
	public GUIStyle newHighScoreBanner;
	public Texture2D backViewResultsTexture;
	public GUIStyle[] numberLabels;

	private float transitionStartTime;
	public float transitionDuration = 0.75f;

	/// <summary>
	/// Fractions of screen height, one per row in displayTotals order. They are indexed by tick
	/// phase, so the array needs at least six entries.
	/// </summary>
	public float[] resultsScreenYPercents = {0.2f, 0.277f, 0.428f, 0.51f, 0.683f, 0.76f};
	public float resultsLeftAlignedPercent = 0.92f;
	public float characterWidthPercent = 0.042f;
	public float characterHeightPercent = 0.084f;

	public Vector2 newScoreOffset = new Vector2(0f, 0f);
	public Vector2 newScoreDimensions = new Vector2(0.12f, 0.05f);

	/// <summary>
	/// Fractions of screen width that Start converts to pixels once; the negative value puts the
	/// menu button's left edge about 48% of the width left of centre.
	/// </summary>
	private float leftButtonOffset = -0.48333f;
	private float rightButtonOffset = 0.05f;
	private Vector2 buttonDimensions = new Vector2(0.4333f, 0.09368f);

	public float numberTickDuration = 1f;
	/// <summary>
	/// Phases marked true (Total and PreviousHighScore) show their value at once and move on the
	/// next frame, with no timed count.
	/// </summary>
	private bool[] instantTick = new bool[] {false, false, true, true, false, false};
	private int[] displayTotals = new int[6];
	private float numberTickTimeStart;
	/// <summary>
	/// Indexes instantTick and displayTotals and sets how many rows OnGUI draws. It starts at
	/// Enemies.
	/// </summary>
	private TickPhase tickPhase;

	public bool newHighScore;

	private bool loadLock = false;

	private enum TickPhase {Enemies, Trophies, Total, PreviousHighScore, creditsGained, totalCredits};

	void Start () 
	{
		transitionStartTime = Time.time;
		numberTickTimeStart = Time.time;
		// A tie with the stored high score does not count as new, because the comparison is
		// strict.
		newHighScore = ProgressTracker.progressTracker.GetLastEnemiesScore() + ProgressTracker.progressTracker.GetLastTrophyScore() > ProgressTracker.progressTracker.GetLastCompletedLevelHighScore();
		if (ProgressTracker.progressTracker.WasLastLevelBackView()){
			panel.normal.background = backViewResultsTexture;
		}

		leftButtonOffset *= Screen.width;
		rightButtonOffset *= Screen.width;
		buttonDimensions.x *= Screen.width;
		buttonDimensions.y *= Screen.height;
	}

	void Update(){
		int enemyPoints = ProgressTracker.progressTracker.GetLastEnemiesScore();
		int trophyPoints = ProgressTracker.progressTracker.GetLastTrophyScore();
		int previousHighScore = ProgressTracker.progressTracker.GetLastCompletedLevelHighScore();
		// Credits are only what this run scores above the previous high score, clamped to
		// 0..100000. For example, 700 + 300 against 800 gives 200, and a lower score gives 0.
		int moneyGained = Mathf.Clamp( enemyPoints + trophyPoints - previousHighScore, 0, 100000);
		float percentToTickComplete;
		if (instantTick[(int) tickPhase]){
			percentToTickComplete = 1.0f;
		}else{
			// Progress goes past 1 once numberTickDuration has elapsed, but Mathf.Lerp clamps its
			// t, so a figure stops at its target. For example, with a duration of 1 s and 0.5 s
			// elapsed, 400 enemy points display as 200.
			percentToTickComplete = (Time.time - numberTickTimeStart) / numberTickDuration;
		}
		switch (tickPhase){
			case TickPhase.Enemies:
				displayTotals[0] = (int) Mathf.Lerp(0, enemyPoints, percentToTickComplete);
				break;
			case TickPhase.Trophies:
				displayTotals[1] = (int) Mathf.Lerp(0, trophyPoints, percentToTickComplete);	
				break;
			case TickPhase.Total:
				displayTotals[2] = enemyPoints + trophyPoints;	
				break;
			case TickPhase.PreviousHighScore:
				displayTotals[3] = Mathf.Clamp(previousHighScore,0,100000);	
				break;
			case TickPhase.creditsGained:
				displayTotals[4] = (int) Mathf.Lerp(0, moneyGained, percentToTickComplete);	
				break;
			case TickPhase.totalCredits:
				// The credit total counts up from the current money minus the credits this run gained.
				displayTotals[5] = (int) Mathf.Lerp(ProgressTracker.progressTracker.GetMoney() - moneyGained, ProgressTracker.progressTracker.GetMoney(), percentToTickComplete);
				break;
			
		}
		// The phase advances only when the current row has finished counting, and totalCredits is
		// the last phase, so its final value stays on screen. Resetting numberTickTimeStart gives
		// each timed row its full duration.
		if (percentToTickComplete >= 1.0f && tickPhase < TickPhase.totalCredits){
			tickPhase++;
			numberTickTimeStart = Time.time;
		}
	}

	public float GetNumberWidth(int number){
		// The result is a screen-width fraction, not pixels: the digit count times one character
		// width.
		return TextUtils.GetNumberOfCharacter(number) * characterWidthPercent;
	}

	private void DrawNumber(int number, float screenXPercent, float screenYPercent){
		int width = (int) (characterWidthPercent * Screen.width);
		int height = (int) (characterHeightPercent * Screen.height);

		int numCount = TextUtils.GetNumberOfCharacter(number);

		Rect area = new Rect(Screen.width * screenXPercent, Screen.height * screenYPercent, width, height);
		// Each digit value is used directly as an index into numberLabels, so every digit needs a
		// style there. Digits are drawn left to right, each one character width apart.
		int [] digits = TextUtils.GetDigits(number);
		for (int i = 0; i < numCount; i++){
			GUI.Label(area, string.Empty, numberLabels[digits[i]]);
			area.x += area.width;
		}
	}


	void OnGUI () 
	{	
		float margin = 0.1f;
		float topMargin = Screen.height * margin;
		// The panel starts 10% down the screen and is 74% of the screen height tall.
		float boxHeight = 1f - .16f - margin;
		GUI.Label (new Rect(0,topMargin,Screen.width,Screen.height * boxHeight), string.Empty, panel);

		// loadLock is tested after GUI.Button, so the button is still drawn once a load has begun,
		// but its clicks are ignored.
		if (GUI.Button(new Rect(Screen.width / 2 + leftButtonOffset, 0, buttonDimensions.x, buttonDimensions.y), string.Empty, menuButton) && !loadLock){
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BOOP);
			int completedLevel = ProgressTracker.progressTracker.GetLastCompletedLevel();
			string levelName = ProgressTracker.progressTracker.GetLevelName(completedLevel);
			Application.LoadLevel(levelName);
			loadLock = true;
		}
		if (GUI.Button(new Rect(Screen.width / 2 + rightButtonOffset, 0, buttonDimensions.x, buttonDimensions.y), string.Empty, nextButton) && !loadLock){
			
			SoundManager.soundManager.PlayButtonClick(SoundManager.MenuClicks.BEEP);
			if (ProgressTracker.progressTracker.WasLastLevelTheEnd()){
				Application.LoadLevel("End");
			}else{
				Application.LoadLevel("Shop");
			}
			loadLock = true;
		}

		// Every row starts four character widths left of resultsLeftAlignedPercent. Numbers of
		// four digits therefore end exactly at that mark, while longer ones run past it.
		float digitWidth = GetNumberWidth(1111);
		float xPos = resultsLeftAlignedPercent - digitWidth;
		for (int i = 0; i <= (int) tickPhase; i++){
			DrawNumber(displayTotals[i], xPos, resultsScreenYPercents[i]);
			// The banner sits on the total row, so it appears only once that row is visible and
			// newHighScore is set.
			if (i == 2 && newHighScore){
				GUI.Label(new Rect((xPos + newScoreOffset.x) * Screen.width, (resultsScreenYPercents[i] + newScoreOffset.y) * Screen.height, newScoreDimensions.x * Screen.width, newScoreDimensions.y * Screen.height), string.Empty, newHighScoreBanner);
			}
		}
	}

}
