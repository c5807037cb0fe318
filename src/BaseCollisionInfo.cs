using UnityEngine;

/// <summary>
/// Base CollisionInformation, defines a particular collision area for an object as 
/// a radius around one point
/// </summary>
public class BaseCollisionInfo : MonoBehaviour {
	/// <summary>
	/// Screen-space centre; ToPointCollision, ToCircleCollision and ToLineCollision all work on
	/// screen coordinates.
	/// </summary>
	Vector2 center;  
	public bool collidable = true;
			
	Vector3 worldCenter;
	public float worldRadius;
	public float radius;  
	public float sqRadius;
	
	public virtual Vector2 Center
	{
		get { return center; }
		set
		{
			center = value;
			worldCenter = ClickTracker.ConvertScreenCoordsToWorld(center);			
		}
	}
	
	// Calculate RadiusValues from World Values
	void Start()
	{
			
		// Projects the point worldRadius along world X from the origin; the pixel gap to the
		// screen's centre column is taken as the screen radius.
		Vector3 edgeOfRadius = Camera.mainCamera.WorldToScreenPoint(Vector3.right * worldRadius);

		// The subtraction is only positive when that projected point lands left of the screen
		// centre.
		radius = (Screen.width*0.5f) - edgeOfRadius.x;
		// Cached so point tests can compare squared distances without a square root.
		sqRadius = radius*radius;
	}
	
	/// <summary>
	/// Determines whether the specifed point intersects this collision area
	/// </summary>
	/// <param name="point">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public virtual bool ToPointCollision(Vector2 point)
	{
		// Strict less-than: a point exactly on the edge does not collide.
		return ((center - point).sqrMagnitude < sqRadius);		
	}
	
	/// <summary>
	/// Determines whether the specified circle intersects this collision area.
	/// </summary>
	/// <param name="otherCenter">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <param name="otherRadius">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public virtual bool ToCircleCollision(Vector2 otherCenter, float otherRadius)
	{
		Vector2 diff = otherCenter - center;
		float rangeSum = otherRadius + radius;		
		rangeSum *= rangeSum;
		
		return (diff.sqrMagnitude < rangeSum);		
	}
	
	/// <summary>
	/// Determine if the specified line collides with this collision area
	/// </summary>
	/// <param name="lineStart">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <param name="lineEnd">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <param name="lineWidth">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public virtual bool ToLineCollision(Vector2 lineStart, Vector2 lineEnd, float lineWidth)
	{
		float sqDist = SqDistanceToLine(lineStart, lineEnd, center);
		// lineWidth is added like a radius, so it is treated as the line's half thickness.
		float circleRad = lineWidth + radius;
		circleRad *= circleRad;
	
		return (sqDist < circleRad);
	}
			
	/// <summary>
	/// Returns the shortest squared distance between a line segment and a point
	/// </summary> 
 	/// <remarks>
 	/// Algorithm based on  
 	/// http://stackoverflow.com/questions/3505008/nearest-neighbor-search-within-a-segment-sqdistance-point-to-segment
	/// </remarks> 
	/// <param name="startPoint">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <param name="endPoint">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <param name="p">
	/// A <see cref="Vector2"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public static float SqDistanceToLine(Vector2 startPoint, Vector2 endPoint, Vector2 p)
	{
		Vector2 w = startPoint - endPoint;
		float l2 = w.sqrMagnitude;
		
		// Distance to starting point
		if(l2 == 0.0f)
		{
			Vector2 diff = p - startPoint;
			return diff.sqrMagnitude;
		}
		
		// t is the projection of p onto the segment as a fraction of its length: 0 at startPoint,
		// 1 at endPoint.
		float t = Vector2.Dot (p - startPoint, endPoint - startPoint) / l2;
		if(t < 0.0f)
		{
			Vector2 diff = p - startPoint;
			return diff.sqrMagnitude;
		}
		
		// Distance to the ending point
		if(t > 1.0f)
		{
			Vector2 diff = p-endPoint;
			return diff.sqrMagnitude;
		}
		
		// Projection falls on the segment
		Vector2 projection = startPoint + (t*(endPoint-startPoint));
		return (p-projection).sqrMagnitude;					
	}
	
	public virtual Vector3 GetRandomPositionInArea()
	{
		
		// Random direction in 3D, so the result can leave the play plane.
		return this.transform.position + (Random.onUnitSphere * worldRadius); 
	}
		
	void OnDrawGizmos()
	{

	}
}
