/*
 * A collision area built from child areas. Each hit test returns true at the first collidable
 * child that hits, skips children whose collidable is false, and returns false when none hit.
 */
using UnityEngine;

/// <summary>
/// A collision area made up of several other collision areas
/// </summary>
public class CompositeCollision : BaseCollisionInfo {
	public BaseCollisionInfo[] collisionAreas;
			
	public override Vector2 Center
	{
		get { return base.Center; }
		set
		{
			Vector2 difference = value - Center;
			base.Center = value;
			
			// Each child's Center is recomputed from its own world position, not shifted by how
			// far the owner moved.
			foreach (BaseCollisionInfo child in collisionAreas)
			{
				child.Center = ClickTracker.ConvertWorldToScreen(child.transform.position); 
			}
			
		}
	}
	
	public override bool ToPointCollision(Vector2 point)
	{
		
		foreach (BaseCollisionInfo info in collisionAreas)
		{
			if(info.collidable) {
				if(info.ToPointCollision(point))
					return true;				
			}
		}
		return false;	
	}
	
	public override bool ToCircleCollision(Vector2 otherCenter, float otherRadius)
	{
		foreach (BaseCollisionInfo info in collisionAreas)
		{
			if( info.collidable ) {
				if(info.ToCircleCollision(otherCenter, otherRadius))
					return true;
			}
		}
		return false;
	}
	
	public override bool ToLineCollision (Vector2 lineStart, Vector2 lineEnd, float lineWidth)
	{
		foreach (BaseCollisionInfo info in collisionAreas)
		{
			if(info.collidable) {
				if(info.ToLineCollision(lineStart, lineEnd, lineWidth))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public override Vector3 GetRandomPositionInArea()
	{
		// The int overload of Random.Range excludes the upper bound, so each child is equally
		// likely.
		int roll = Random.Range(0, collisionAreas.Length);
	
		return collisionAreas[roll].GetRandomPositionInArea(); 
	}
}
