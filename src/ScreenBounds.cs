/*
 * Builds a world-space rectangle on the x/z plane from two marker transforms, limited by the
 * camera's visible area, and tests whether positions fall outside it. The static screenBounds
 * holds the first instance to run Start, and later instances do not replace it. gameBounds stays
 * empty until Start has run, so offscreen tests before then report every point as outside.
 */
using UnityEngine;

public class ScreenBounds : MonoBehaviour {
	public static ScreenBounds screenBounds;
	public Transform inGameMarker1;
	public Transform inGameMarker2;

	public Rect gameBounds;
	
	
	// Use this for initialization
	void Start ()
	{
		if (!screenBounds){
			screenBounds = this;
		}
		
		Vector2 topLeft = ClickTracker.ConvertScreenCoordsToWorld( Vector2.zero );
		Vector2 bottomRight = ClickTracker.ConvertScreenCoordsToWorld( new Vector2(Screen.width, Screen.height) );
		// The screen corners can map to world points with either axis flipped, so min and max
		// reorder them.
		Vector2 min = new Vector2( Mathf.Min (topLeft.x, bottomRight.x), Mathf.Min(topLeft.y, bottomRight.y) );
		Vector2 max = new Vector2( Mathf.Max (topLeft.x, bottomRight.x), Mathf.Max(topLeft.y, bottomRight.y) );
		
		float minX = Mathf.Min(inGameMarker1.position.x, inGameMarker2.position.x);
		// The left edge is never allowed left of the visible area.
		minX = Mathf.Max(min.x, minX);
		float minZ = Mathf.Min(inGameMarker1.position.z, inGameMarker2.position.z);
		float width = Mathf.Abs(inGameMarker1.position.x - inGameMarker2.position.x);
		// The width is the span between the markers, capped at the visible width unless that width
		// is zero. The height uses only the markers' z span and has no visible-area cap.
		if (max.x - min.x != 0f){
			width = Mathf.Min(width, Mathf.Abs(max.x - min.x));
		}
		float height = Mathf.Abs(inGameMarker1.position.z - inGameMarker2.position.z);

		// The Rect's y axis holds world z here.
		gameBounds = new Rect(minX, minZ, width, height);

	}
	
	
	public bool IsPositionOffscreen(Vector3 position){
		return !gameBounds.Contains(new Vector2(position.x, position.z));
	}

	/// <summary>
	/// Each edge is padded by radius, so a point counts as offscreen only when it is more than
	/// radius past an edge. For example, with xMax 10 and radius 1, x = 10.5 is still inside.
	/// </summary>
	public bool IsPositionOffscreen(Vector3 position, float radius){
		return position.x < gameBounds.xMin - radius ||	position.x > gameBounds.xMax + radius || position.z < gameBounds.yMin - radius || position.z > gameBounds.yMax + radius;
	}

	public Vector2 GetGameDimensions(){
		// Measures the whole visible area on every call, with no limit from the markers.
		Vector3 topLeft = ClickTracker.ConvertScreenCoordsToWorld( Vector3.zero );
		Vector3 bottomRight = ClickTracker.ConvertScreenCoordsToWorld( new Vector3(Screen.width, Screen.height, 0) );

		return new Vector2( Mathf.Abs(topLeft.x - bottomRight.x), Mathf.Abs(topLeft.z - bottomRight.z) );

	}
	void OnDrawGizmos() {
		// Marks the minimum corner, then the maximum corner in black, both at y = 0.
		Gizmos.DrawWireCube(new Vector3(gameBounds.xMin, 0f, gameBounds.yMin), Vector3.one * 1);
		Gizmos.color = Color.black;
		Gizmos.DrawWireCube(new Vector3(gameBounds.xMax, 0f, gameBounds.yMax), Vector3.one * 1);
	}
}
