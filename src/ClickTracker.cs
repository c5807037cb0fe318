using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns mouse and touch input into click, double click, swipe and two-finger events and calls
/// every listener in the matching list. The single instance is published in clickTracker during
/// Awake, so listeners should register in Start or later.
/// </summary>
public class ClickTracker : MonoBehaviour {
	
	public delegate void SwipeEvent( Swipe swipe );
	public delegate void ClickEvent();
	public delegate void MultiTouchEvent( Vector3 point1, Vector3 point2 );
	
	/// <summary>
	/// Seconds that must pass after one handled back press before WasBackPressed reports another.
	/// </summary>
	public const float BACK_DELAY = 1.5f;
	
	public static ClickTracker clickTracker;
	public static float lastBackPress;
	
	public ScreenBounds levelBounds;
	
	public static Vector3 mouseWorldPosition;
	public static Vector3 prevMouseWorldPosition;
	public static Vector2 mouseScreenPosition; //mouse position on the screen
	public static Vector2 prevMouseScreenPosition; //last frame's mouse position for the screen
	public Vector2 clickPosition;
	
	public float clickHoldAllowance = .1f; // how long after the first frame of a click do we keep searching for a click hold
	public float doubleClickAllowance = .2f; // how long after the first frame of a click a second click counts as a double click
	
	public bool swiping; // are we currently swiping
	
	/// <summary>
	/// Compared against a squared pixel distance, so 50 means a move of just over 7 pixels in one
	/// frame.
	/// </summary>
	private float minSwipeDistanceSq = 50; // how far should someone need to swipe to be considered swiping
	public Swipe swipeInfo = new Swipe( 0 );
	public Swipe[] swipeInfos = new Swipe[5];
	public float holdStartTime; // when the click hold was started
	
	private float lastClickTime; //when the last clic started
	public enum ClickState{
		None,
		ClickPending, 
		Click,
		DoubleClick,
		ClickHoldPending,
		ClickHold,
		Swiping,
		MultiTouch
	} 
	public ClickState clickState;
	private bool clickHandled = true; // have we handled the current click
	
	public List<ClickEvent> ClickListeners = new List<ClickEvent>(); //a list of all the listeners for the click event
	public List<ClickEvent> DoubleClickListeners = new List<ClickEvent>(); //a list of all the listeners for the double click event
	public List<ClickEvent> ClickHoldStartListeners = new List<ClickEvent>(); //a list of all the listeners for the click hold start event
	public List<ClickEvent> ClickHoldListeners = new List<ClickEvent>(); //a list of all the listeners for the click hold event
	public List<ClickEvent> ClickHoldEndListeners = new List<ClickEvent>(); //a list of all the listeners for the click hold end event
	public List<SwipeEvent> SwipeEndListeners = new List<SwipeEvent>(); //a list of all the listeners for the swipe end event
	public List<SwipeEvent> SwipeListeners = new List<SwipeEvent>(); //a list of all the listeners for the swipe event
	public List<MultiTouchEvent> MultiTouchStartListeners = new List<MultiTouchEvent>(); 
	public List<MultiTouchEvent> MultiTouchHoldListeners = new List<MultiTouchEvent>();
	public List<MultiTouchEvent> MultiTouchHoldEndListeners = new List<MultiTouchEvent>();

	
	/// <summary>
	/// Holds the fingerId of the first touch, or -1 when nothing is touching. IsTouching,
	/// IsTouchStart and IsTouchEnd compare the current and previous frame values.
	/// </summary>
	private int currentTouchID = -1;
	private int previousTouchID = -1;
	private int touchID = -1;
	
	
	private void Awake() {
		
		clickTracker = this;
		// Starts every per-finger slot with an empty point list, so ProcessTouch and OnSwipeEvent
		// never find a null list. The count of 5 must match the size of the swipeInfos array.
		for( int i = 0; i < 5; i++ ){
			swipeInfos[i] = new Swipe( 0 );
		}
		if( levelBounds == null ) {
			levelBounds = FindObjectOfType( typeof( ScreenBounds ) ) as ScreenBounds;
		}
	}
	
	
	// Update is called once per frame
	void Update () {
		HandleTouchInput();
	}
	
	//see if we need to handle a back press in the level
	public static bool WasBackPressed() {
		// Holding Escape still reports a press only once every BACK_DELAY seconds. For example, a
		// press at 10.0 blocks further presses until after 11.5.
		if ( Input.GetKeyDown( KeyCode.Escape ) && Time.time > lastBackPress+BACK_DELAY ) {
			//last back press was far enough ago that we shoud handle the new one
			lastBackPress = Time.time;
			return true;
		}
		
		return false;
	}
	
	//handles all the mouse input from players (this really just uses for testing on PC
	private void HandleMouseInput() {
		
		prevMouseWorldPosition = mouseWorldPosition;
		mouseWorldPosition = ConvertScreenCoordsToWorld( Input.mousePosition );
		prevMouseScreenPosition = mouseScreenPosition;
		mouseScreenPosition = new Vector2( Input.mousePosition.x, Input.mousePosition.y );
	
		//see if we should start a possible touch event
		if( Input.GetMouseButtonDown(0)) {
			clickPosition = mouseScreenPosition;
			// A second press within doubleClickAllowance of the last recorded click counts as a
			// double click. lastClickTime is left unchanged here, so the next press is measured
			// from the first click.
			if( Time.time < lastClickTime + doubleClickAllowance ) {
				OnDoubleClickEvent();
				clickHandled = true;
				clickState = ClickState.DoubleClick;
			} else {
				lastClickTime = Time.time;
				clickHandled = false;
				if( clickState == ClickState.None )
					clickState = ClickState.Click; //give it the click state
			}
		}
		
		//while we are paused, all clicks should be handled as if they are in progress
		if( Time.timeScale == 0 ) {
			clickHandled = true;
		}
		
		//see if we should end the current click event to do a single click event and 
		if( !clickHandled ) {
			//see if we need to do a hold event
			if( Time.time > lastClickTime + clickHoldAllowance && Input.GetMouseButton(0) ) {
				SwipeStart();
				clickHandled = true;
				holdStartTime = Time.time;
				clickState = ClickState.Swiping;
				swiping = true;
			}
			
			//see if we need to do a single click event
			if( Time.time > lastClickTime + doubleClickAllowance ) {
				//do the single click event
				clickHandled = true;
				if( Input.GetMouseButton(0) ) {
					//we are actually doing a hold event
					SwipeStart();
					holdStartTime = Time.time;
					clickState = ClickState.Swiping;
				} else {
					OnClickEvent();
				}
			} else //only check for a swipe when a click could still happen
			if( Input.GetMouseButton(0) ) {
				//see if we need to cancel the current click event because of a drag
				float distSq = (mouseScreenPosition-prevMouseScreenPosition).sqrMagnitude;
				// A large move in a single frame cancels the pending click and starts a swipe
				// early.
				if( distSq > minSwipeDistanceSq ) {
					clickHandled = true;
					SwipeStart();
				}
			}
		}
		
		//see if the current click has ended
		if( Input.GetMouseButtonUp(0) ) {
			//we just had a mouse up event, so either it was a hold if a swipe was started, or it was a click if a swipe wasn't started
			if( swiping ) {
				if( clickState == ClickState.Swiping ) {
					//it was a swipe and it ended because the finger was held in one spot
					EndSwipe();
				}
				OnMouseHoldEndEvent();
				clickState = ClickState.None;
			}
		}
		
		//see if we need to handle the current swipe
		if( swiping ) {
			swipeInfo.swipePoints.Add( mouseScreenPosition );
			if( clickState == ClickState.Swiping ) {
				OnSwipeEvent();
			}
		}
		
		//test multitouch
		if( Input.GetMouseButtonDown( 1 ) ) {
			OnMultiTouchStart(Vector2.zero, Vector2.zero);
		}
		// Uses the right mouse button to imitate two fingers. It places two world points 3 units
		// either side of the cursor, at right angles to the line towards the player ship on the XZ
		// plane.
		if( Input.GetMouseButton( 1 ) && PlayerShip.playerShip ) {
			Vector3 vectorToPlayer = (PlayerShip.playerShip.transform.position - mouseWorldPosition);
			vectorToPlayer.y = 0;
			vectorToPlayer.Normalize();
			Vector3 crossVector = new Vector3( -vectorToPlayer.z, 0, vectorToPlayer.x );
			Vector3 point1 = mouseWorldPosition + (crossVector*3f);
			Vector3 point2 = mouseWorldPosition - (crossVector*3f);
			//mouse is still down
			OnMultiTouchHold( point1, point2 );
		}
		if( Input.GetMouseButtonUp( 1 ) ) {
			OnMultiTouchHoldEnd(Vector3.zero, Vector3.zero);
		}
	}
	
	//handles the actual touch screen input from the phone
	private void HandleTouchInput() {
		 
		
		// Must run before currentTouchID is updated below, so the touch start and end checks
		// compare this frame against the last one.
		previousTouchID = currentTouchID;
	
		
		//test for 2 finger touch
		if(Input.touchCount >= 2) {
			Touch t = Input.GetTouch(0); //get the first touch
			Touch t2 = Input.GetTouch(1);//get the second touch
			
			Vector3 point1 = ConvertScreenCoordsToWorld(t.position);
			Vector3 point2 = ConvertScreenCoordsToWorld(t2.position);
			OnMultiTouchHold(point1, point2);
			clickState = ClickState.MultiTouch;
			clickHandled = true;
			
			multiTouchLock = true;
			//we should start a swipe on either touch
			if( t.phase == TouchPhase.Began ) {
				swipeInfos[0] = new Swipe( Time.time );
			}
			if( t2.phase == TouchPhase.Began ) {
				swipeInfos[1] = new Swipe( Time.time );
			}
			
			if( t.phase == TouchPhase.Began || 
				t2.phase == TouchPhase.Began ) {
				OnMultiTouchStart(t.position, t2.position);
			}
			if( t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled || 
				t2.phase == TouchPhase.Ended || t2.phase == TouchPhase.Canceled ) {
				
				OnMultiTouchHoldEnd(t.position, t2.position);
			}
		} else {
			ProcessTouch(0);
			
			if( Input.touchCount > 0 ) {
				storedTouch = Input.GetTouch(0);
				currentTouchID = storedTouch.fingerId;
			} else {
				currentTouchID = -1;
			}
		}
	}
	
	private bool multiTouchLock = false;
	private bool pauseLock = false;
	Touch storedTouch;
	
	public void ProcessTouch( int t ){
		// Reads the phase from Touches, which TouchHandler builds, rather than from Input. The
		// Ended phase is only visible there, one frame after the finger lifts.
		TouchHandler.FakeTouch touch = Touches.GetTouch( t );
		TouchPhase phase = touch.phase;
		
		switch( phase ) {
		case TouchPhase.Began:
			//this is the first frame of a touch on the screen
			pauseLock = Time.timeScale == 0;
			
			// By the time a touch shows as Began in Touches, Input.touchCount is normally above
			// zero. A count of zero here only clears the multi-touch lock and does not start a new
			// click.
			if( Input.touchCount == 0 ) { //since we are retrieving all clicks at the end of the click phase, end the multitouch lock on the first new touch (though we know it can't be a new single touch, because multitouch is one of the phases)
				multiTouchLock = false;
				break;
			}
			swiping = false;
			swipeInfos[t] = new Swipe( Time.time );
			clickHandled = false;
			if( clickState == ClickState.None ) {
				clickState = ClickState.Click; //give it the click state
			}
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if( Time.timeScale == 0 ) {
				pauseLock = true;
				break;
			}
			//check to see if the user is swiping
			if( touch.deltaPosition.sqrMagnitude > minSwipeDistanceSq || Time.time - swipeInfos[t].swipeStartTime > clickHoldAllowance ) {
				//the user is swiping
				if( !clickHandled ) {
					swiping = true;
					clickHandled = true;
					swipeInfos[t].swiping = true;
					SwipeStart(t);
				}
			}
			if( swiping ) {
				swipeInfos[t].swipePoints.Add( touch.position );
				if( clickState == ClickState.Swiping ) {
					OnSwipeEvent();
				}
			}
			
			//do nothing important while we are touching the screen
			break;
		case TouchPhase.Ended:
			
			//right now, multiTouch makes it impossible to send an end of touch event. This will hopefully fix that
			if( multiTouchLock || clickState == ClickState.MultiTouch || pauseLock ) {
				break; //if we were just  in a multi touch in the previous event or are still in it, don't register an end touch yet
			}
		    //user ended a touch 
			
			//see if it was a swipe
			if( swiping ) {
				EndSwipe(t);
				clickState = ClickState.None;
			} else {
				//it wasnt a swipe, so it was just a click
				OnClickEvent();
			}
			break;
		case TouchPhase.Canceled:
			break;
		}
	}
	
	public void SwipeStart() {
		swipeInfo = new Swipe( Time.time );
		swipeInfo.swipePoints.Add( mouseScreenPosition );
		swiping = true;
		clickState = ClickState.Swiping;
	}
	public void SwipeStart( int swipe ) {
		swipeInfos[swipe] = new Swipe( Time.time );
		swipeInfos[swipe].swipePoints.Add( Touches.GetTouch(swipe).position );
		swiping = true;
		clickState = ClickState.Swiping;
	}
	
	public void EndSwipe() {
		swipeInfo.swipeEndTime = Time.time;
		swipeInfo.swiping = false;
		swipeInfo.swipePoints.Add( mouseScreenPosition );
		OnSwipeEndEvent();
		swiping = false;
	}
	public void EndSwipe( int swipe) {
		swipeInfos[swipe].swipeEndTime = Time.time;
		swipeInfos[swipe].swiping = false;
		swipeInfos[swipe].swipePoints.Add( Touches.GetTouch(swipe).position );
		OnSwipeEndEvent(swipe);
		swiping = false;
	}
	
	private void OnDoubleClickEvent() {
		foreach( ClickEvent doubleClick in DoubleClickListeners ) {
			doubleClick();
		}
	}
	private void OnClickEvent() {
		foreach( ClickEvent click in ClickListeners ) {
			click();
		}
	}
	private void OnMouseHoldStartEvent() {
		foreach( ClickEvent clickHoldStart in ClickHoldStartListeners ) {
			clickHoldStart();
		}
	}
	private void OnMouseHoldEvent() {
		foreach( ClickEvent mouseHold in ClickHoldListeners ) {
			mouseHold();
		}
	}
	private void OnMouseHoldEndEvent() {
		foreach( ClickEvent holdEnd in ClickHoldEndListeners ) {
			holdEnd();
		}
	}
	private void OnSwipeEvent() {
		foreach( SwipeEvent swipeListen in SwipeListeners ) {
			// Always reports slot 0, whichever finger is swiping.
			swipeListen( swipeInfos[0] );
		}
	}
	private void OnSwipeEndEvent() {
		foreach( SwipeEvent swipeEnd in SwipeEndListeners ) {
			swipeEnd( swipeInfo );
		}
	}
	private void OnSwipeEndEvent( int swipe ) {
		foreach( SwipeEvent swipeEnd in SwipeEndListeners ) {
			swipeEnd( swipeInfos[swipe] );
		}
	}
	
	private void OnMultiTouchStart( Vector3 p1, Vector3 p2 ) {
		clickState = ClickState.MultiTouch;
		foreach( MultiTouchEvent listener in MultiTouchStartListeners ) {
			listener( p1, p2 );
		}
	}
	
	private void OnMultiTouchHold( Vector3 p1, Vector3 p2 ) {
		foreach( MultiTouchEvent listener in MultiTouchHoldListeners ) {
			listener( p1, p2 );
		}
	}
	
	private void OnMultiTouchHoldEnd( Vector3 p1, Vector3 p2 ) {
		if( clickState == ClickState.MultiTouch )
			clickState = ClickState.None;
		
		foreach( MultiTouchEvent listener in MultiTouchHoldEndListeners ) {
			listener( p1, p2 );
		}
	}
	
	public bool IsTouching() {
		// Uses the recorded fingerId, not a count of touches, so this is true only while the
		// tracked finger has id 0.
		return currentTouchID == 0;
	}
	public bool IsTouchStart() {
		return currentTouchID == 0 && previousTouchID!=0;
	}
	
	public bool IsTouchEnd() {
		return currentTouchID != 0 && previousTouchID==0;
	}
	
	public static Vector2 GetMainInputPosition() {
		return Touches.GetTouch(0).position;
	}
	
	public static Vector3 GetMainInputWorldPosition() {
		
		return ConvertScreenCoordsToWorld( Touches.GetTouch( 0 ).position );
	}
	
	/// <summary>
	/// Flattens the point onto the ground plane by setting y to 0. The result depends on the z
	/// value passed in, and a Vector2 position gives a z of 0.
	/// </summary>
	public static Vector3 ConvertScreenCoordsToWorld( Vector3 screenCoordinates ) {
		Vector3 worldPoint = Camera.mainCamera.ScreenToWorldPoint( screenCoordinates );
		worldPoint.y = 0;
		return worldPoint;
	}
	
	public static Vector2 ConvertWorldToScreen( Vector3 worldCoordinates ) {
		Vector3 screenPoint = Camera.mainCamera.WorldToScreenPoint( worldCoordinates );
		return new Vector2( screenPoint.x, screenPoint.y );
	}
}
