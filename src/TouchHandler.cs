using UnityEngine;

public class TouchHandler : MonoBehaviour {
	
	public struct FakeTouch{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
		public Touch realTouch;
		
		public FakeTouch( int id, Vector2 pos, Vector2 dPos, float dTime, int taps, TouchPhase tPhase, Touch touch) {
			fingerId = id;
			position = pos;
			deltaPosition = dPos;
			deltaTime = dTime;
			tapCount = taps;
			phase = tPhase;
			realTouch = touch;
		}
	}

	// Use this for initialization
	void Start () {
		Touches.touches = new FakeTouch[0];
		Touches.touchCount = 0;
	}
	
	// Update is called once per frame
	void Update () {												
		FakeTouch[] oldTouches = Touches.touches; //save old fingers
		Touch[] newTouches = Input.touches; // get new fingers
		// One flag per current finger. Any finger still unmatched after the first loop is treated
		// as a new touch.
		bool[] found = new bool[newTouches.Length]; // false to start, when we match a new one to an old one it is true
		// Room is fixed at 100 entries, so the old and new touches together must stay below 100.
		FakeTouch[] newFakeTouches = new FakeTouch[100];
		int touchCount = 0;
		
		for( int i = 0; i < oldTouches.Length; i++ ) {
			// A touch marked Ended last frame is dropped now, so Ended is seen for exactly one
			// frame.
			if( oldTouches[i].phase != TouchPhase.Ended ) { //if an old touch ended, do not update its old position
				bool foundOld = false;
				for( int j = 0; j < newTouches.Length; j++ ) {
					if( oldTouches[i].fingerId == newTouches[j].fingerId ) {
						newFakeTouches[touchCount] = UpdateTouch( oldTouches[i], newTouches[j] );
						touchCount++;
						found[j] = true;
						foundOld = true;
						break;
					}
				}
				if( !foundOld ) { //we did not find an old match and should end the touch
					newFakeTouches[touchCount] = EndTouch( oldTouches[i] );
					touchCount++;
				}
			}
		}
		//Look through new touches for ones we did not find as old and add new ones
		for( int i = 0; i < newTouches.Length; i++ ) {
			if( !found[i] ) {
				newFakeTouches[touchCount] = StartTouch( newTouches[i] );
				touchCount++;
			}
		}
		Touches.touches = new FakeTouch[touchCount];
		for( int i = 0; i < touchCount; i++ ) {
			Touches.touches[i] = newFakeTouches[i];
		}
		Touches.touchCount = touchCount;
	}
	
	private FakeTouch StartTouch( Touch newTouch ) {
		return new FakeTouch(newTouch.fingerId, newTouch.position, newTouch.deltaPosition, newTouch.deltaTime, newTouch.tapCount, TouchPhase.Began, newTouch);
	}
	
	private FakeTouch UpdateTouch( FakeTouch oldTouch, Touch newTouch ) {
		TouchPhase newPhase;
		// The phase comes from comparing positions between frames, not from the phase Unity
		// reports.
		if( oldTouch.position == newTouch.position ) {
			newPhase = TouchPhase.Stationary;
		} else {
			newPhase = TouchPhase.Moved;
		}
		return new FakeTouch(newTouch.fingerId, newTouch.position, newTouch.deltaPosition, newTouch.deltaTime, newTouch.tapCount, newPhase, newTouch);
	}
	
	/// <summary>
	/// The touch keeps its last position for its final Ended frame, so readers can still use where
	/// it lifted.
	/// </summary>
	private FakeTouch EndTouch( FakeTouch oldTouch ) {
		//keep the last known data of the touch and mark it as ended
		return new FakeTouch( oldTouch.fingerId, oldTouch.position, oldTouch.deltaPosition, oldTouch.deltaTime, oldTouch.tapCount, TouchPhase.Ended, oldTouch.realTouch );
	}
}
