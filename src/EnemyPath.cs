/*
 * Holds an ordered list of waypoints that enemies follow by index, and draws them as linked
 * spheres in the editor.
 */
using UnityEngine;

public class EnemyPath : MonoBehaviour {
	public Transform[] pathPoints;
	public Color debugPathColor = Color.white;
	public bool toPlayer;
	
	/// <summary>
	/// Out-of-range indices return null rather than throwing.
	/// </summary>
	public Transform GetPathPoint (int pointIndex) {
		if (pointIndex < 0 || pointIndex >= pathPoints.Length) {
			return null;
		}
		return pathPoints[pointIndex];
	}
	
	/// <summary>
	/// A negative index means the path has not started and yields the first point; the last index
	/// yields null, which movers treat as the end of the path.
	/// </summary>
	public Transform GetNextPathPoint (int currentPointIndex) {
		if (currentPointIndex < 0) {
			return pathPoints[0];
		}
		if (currentPointIndex == pathPoints.Length - 1) {
			return null;
		}
		return pathPoints[currentPointIndex + 1];
	}
	
	void OnDrawGizmos () {
		Gizmos.color = debugPathColor;
		for (int i = 0; i < pathPoints.Length; i++) {
			Gizmos.DrawWireSphere (pathPoints[i].position, 0.25f);
			if (i < pathPoints.Length - 1) {
				Gizmos.DrawLine (pathPoints[i].position, pathPoints[i+1].position);
			}
		}
	}
}
