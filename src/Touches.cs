/*
 * Shares the touch array TouchHandler rebuilds each frame; GetTouch returns a zeroed FakeTouch
 * past its end.
 */
using UnityEngine;

public static class Touches{
	public static TouchHandler.FakeTouch[] touches;
	public static int touchCount;
	
	public static TouchHandler.FakeTouch GetTouch( int index ) {
		if( index < touches.Length ) {
			return touches[index];
		}
		
		return new TouchHandler.FakeTouch();
	}
}
