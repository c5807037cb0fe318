using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a struct, but swipePoints is a list reference. Copies of a Swipe share the same points,
/// while the times and swiping flag are copied separately.
/// </summary>
public struct Swipe {
	
	public List<Vector2> swipePoints;
	public float swipeStartTime;
	public float swipeEndTime;
	public bool swiping;
	
	public Swipe( float startTime ) {
		swipePoints = new List<Vector2>();
		swipeStartTime = startTime;
		swipeEndTime = 0;
		swiping = false;
	}
	
	//get the average speed of the swipe by calculating the distance from the first point to the last point over the time
	public float GetDirectSpeed() {
		if( swipePoints.Count > 1 ) {
			float dist = ( swipePoints[0]-swipePoints[swipePoints.Count-1]).magnitude;
			// While the swipe is still going, the current time is used as its end. For example,
			// 300 pixels over 0.5s gives a speed of 600.
			float time = swiping? Time.time : swipeEndTime;
			time -= swipeStartTime;
			return dist / time;
		} else if( swipePoints.Count == 1 ) {
			return 0;
		}
		return 0;
	}
	
	//get the vector from the first point to the last point
	public Vector2 GetDirectVectorToEnd() {
		if( swipePoints.Count > 1 ) {
			// Points from the last point back to the first, which is the reverse of the swipe's
			// direction of travel.
			return swipePoints[0]-swipePoints[swipePoints.Count-1];
		} else if( swipePoints.Count == 1 ) {
			return Vector2.zero;
		}
		return Vector2.zero;
	}
	
	public override string ToString() {
		return "duration "+(swipeEndTime-swipeStartTime) + "  number of points" + swipePoints.Count; 
	}
}
