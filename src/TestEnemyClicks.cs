using UnityEngine;
using System.Collections.Generic;

public class TestEnemyClicks : MonoBehaviour {
	public EnemyManager enemyManager;
	public PlayerShip playerShip;
	public bool swiping;
	public List<BaseEnemy> swipedEnemies = new List<BaseEnemy>();

	// Use this for initialization
	void Start () {
		ClickTracker.clickTracker.ClickHoldListeners.Add( new ClickTracker.ClickEvent( SwipeSelection ) );
		ClickTracker.clickTracker.SwipeEndListeners.Add( new ClickTracker.SwipeEvent( EndSwipe ) );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	//called when the player is selecting a swipe
	public void SwipeSelection() {
		BaseEnemy enemy = enemyManager.PointToEnemyCollision( ClickTracker.mouseScreenPosition );
		if( enemy && !swipedEnemies.Contains( enemy ) ) {
			swipedEnemies.Add( enemy );
		}
	}
	
	//called when the swipe is ended
	public void EndSwipe( Swipe swipe ) {
		//we should set this to false
		swiping = false;
		
		//test to see if the user clicked on the player
		if( !enemyManager.PointToPlayerCollision( swipe.swipePoints[0] ) ) {
			
			//if it didn't, search through all the swiped enemies and remove them
			foreach( BaseEnemy enemy in swipedEnemies ) {
				enemy.gameObject.active = false;
			}
			swipedEnemies.Clear();
		}
	}
}
