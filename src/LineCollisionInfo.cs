using UnityEngine;

/// <summary>
/// Collision with thickness that represents a line
/// </summary>
public class LineCollisionInfo : BaseCollisionInfo {
	/// <summary>
	/// Screen-space segment ends, recomputed every frame from the transform.
	/// </summary>
	public Vector2 startPoint;	
	public Vector2 endPoint;
	public bool useScale = true;
		
	public float worldLength;
	
	void Update () {
		
		// If we want to, we can have the length be depending on the current scale
		if(useScale)
		{
			// Length follows the object's world Z scale, so scaling the object stretches the line.
			worldLength = this.transform.lossyScale.z;					
		}
		
		
		 // Calculate Values
		startPoint = ClickTracker.ConvertWorldToScreen(GetWorldStartPoint());
		endPoint = ClickTracker.ConvertWorldToScreen(GetWorldEndPoint());		
	}
	
	public Vector3 GetWorldStartPoint()
	{
		// The line runs along the transform's forward axis, centred on its position.
		return transform.position + (this.transform.forward * worldLength /2.0f);
	}
	
	public Vector3 GetWorldEndPoint()
	{
		return transform.position - (this.transform.forward * worldLength /2.0f);
	}
	
	public override bool ToPointCollision (Vector2 point)
	{			
		// Get the square distance from the line to the point provided
		float sqDist = SqDistanceToLine(startPoint, endPoint, point);
				
		// Circular collision then determined base only on the radius
		return (sqDist < sqRadius);
	}
	
	public override bool ToCircleCollision (Vector2 otherCenter, float otherRadius)
	{					
		// Get the square distance from the line to the other circle's center
		float sqDist = SqDistanceToLine(startPoint, endPoint, otherCenter);
		float circleRad = otherRadius + radius;				
		circleRad *= circleRad;
		
		return (sqDist < circleRad);
	}
		
	public override bool ToLineCollision (Vector2 otherStart, Vector2 otherEnd, float otherWidth)
	{	
		// Calculate squared distance between the points of this line and the other	
		float fromThis  = Mathf.Min(SqDistanceToLine(startPoint, endPoint, otherStart), SqDistanceToLine(startPoint,endPoint, otherEnd));
		float fromOther = Mathf.Min(SqDistanceToLine(otherStart, otherEnd, startPoint), SqDistanceToLine(otherStart, otherEnd, endPoint));
		float tDist = Mathf.Min(fromThis, fromOther); // Find min of all four
		
		// Segments that cross each other are at no distance, however far their ends are
		Vector2 thisDir = endPoint - startPoint, otherDir = otherEnd - otherStart, gap = otherStart - startPoint;
		float cross = thisDir.x * otherDir.y - thisDir.y * otherDir.x;
		float alongThis = (gap.x * otherDir.y - gap.y * otherDir.x) / cross;
		float alongOther = (gap.x * thisDir.y - gap.y * thisDir.x) / cross;
		if(alongThis >= 0 && alongThis <= 1 && alongOther >= 0 && alongOther <= 1)
		{
			tDist = 0;
		}
	
		// otherWidth is added like a radius, matching BaseCollisionInfo.ToLineCollision.
		float circleRad = radius + otherWidth;
		circleRad *= circleRad;
		
		return (tDist < circleRad);
	}
	
	public override Vector3 GetRandomPositionInArea()
	{
		// Generate a value within half the world radius to determine how far off center to go laterally
		float lateralPosition = Random.Range(-worldRadius*0.5f, worldRadius*0.5f);
		
		Vector3 startPoint = GetWorldStartPoint();
		Vector3 endPoint = GetWorldEndPoint();
  
		Vector3 offsetAxis = endPoint - startPoint;	
		  
		float verticalPosition = Random.Range(0.0f, offsetAxis.magnitude); 
		
		offsetAxis.Normalize();
		// Perpendicular to the line within the XZ plane.
		Vector3 lateralAxis = new Vector3(offsetAxis.z, 0, -offsetAxis.x); 		
		  
		return startPoint + (offsetAxis*verticalPosition) + (lateralAxis*lateralPosition);  
	}
	
	void OnDrawGizmos()
	{						
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(ClickTracker.ConvertScreenCoordsToWorld(this.Center) + (transform.forward * worldLength / 2f), worldRadius);	
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(ClickTracker.ConvertScreenCoordsToWorld(this.Center) - (transform.forward * worldLength / 2f), worldRadius);	
	}
}
