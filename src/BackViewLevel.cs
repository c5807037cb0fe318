using UnityEngine;

public class BackViewLevel : LevelManager {
	
	public BackViewObstacleManager obstacleManager;
	
	public int backViewTrophyValue = 5;
	
	// Update is called once per frame
	protected override void HandleUpdate () {
		
		HandleShake();
		
		//see if we should end the level
		if (Time.time > startTime + levelDuration && !IsLevelOver()) {
			OnLevelEnd();
		}
	}
	
	//end the level with the back view trophy value, then let the obstacles exit
	public override void OnLevelEnd () {
		// The shared trophy value is swapped only while the base end-of-level logic runs, then
		// restored, so other levels keep their own value.
		int normalTrophyValue = ProgressTracker.progressTracker.trophyPieceValue;
		
		ProgressTracker.progressTracker.trophyPieceValue = backViewTrophyValue;
		
		base.OnLevelEnd(); //do all the part of the old OnLevelEnd that we actually want to do
		
		ProgressTracker.progressTracker.trophyPieceValue = normalTrophyValue;
		
		obstacleManager.StartExitingPhase();
	}
	

	/*
	 * We also, well probably don't want to do anthing on app pause because it resets the game.
	 * */
	protected override void OnApplicationPause (bool pause)
	{
		
	}
	
	
	protected override void OnGUI () {
		
	}
}
