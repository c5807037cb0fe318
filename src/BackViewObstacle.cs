using UnityEngine;

public class BackViewObstacle : MonoBehaviour {
	
	public CompositeCollision safeZone;
	
	public bool hitWasTested = false;
	public bool randomAngle = true;
	public int trophyPieceNumber = -1; //this value represents the index of the trophy piece that was earned by destroying the obstacle
	
	//is this obstacle a tropht piece
	public bool IsTrophyPiece() {
		return trophyPieceNumber >= 0;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public bool IsPointInCollision( Vector2 point ) {
		
		foreach( BaseCollisionInfo safeCircle in safeZone.collisionAreas ) {
			
			float safeRadiusSq = safeCircle.worldRadius*safeCircle.worldRadius;
			
			// Tests on the XZ plane, so point.y stands for world z. The test uses a strict
			// less-than, so a point exactly on the edge does not count.
			Vector2 safeToPoint = (point - new Vector2( safeCircle.transform.position.x, safeCircle.transform.position.z ));
			float safeDistSq = safeToPoint.sqrMagnitude;
			
			if( safeDistSq < safeRadiusSq ) {return true;}
		}
		
		return false;
	}
}
