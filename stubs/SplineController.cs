// Small working replacement for the outside spline-following script: the transform moves along a
// Catmull-Rom curve through the children of SplineRoot over Duration seconds, then the callback runs once.
using UnityEngine;
using System.Collections.Generic;

public delegate void OnEndCallback();

public class SplineController : MonoBehaviour
{
	public GameObject SplineRoot;
	public float Duration = 10;

	private List<Vector3> points = new List<Vector3>();
	private OnEndCallback onEnd;
	private float followStart;
	private bool following;

	/// <summary>Takes the children of SplineRoot as control points, in order; none while it is null.</summary>
	public void Initialize()
	{
		points.Clear();
		following = false;
		if (SplineRoot == null)
			return;
		foreach (Transform child in SplineRoot.transform)
			points.Add(child.position);
	}

	public void FollowSpline(OnEndCallback callback)
	{
		onEnd = callback;
		followStart = Time.time;
		following = points.Count > 0;
		if (following)
			transform.position = points[0];
	}

	void Update()
	{
		if (!following)
			return;
		float t = Duration > 0 ? Mathf.Clamp01((Time.time - followStart) / Duration) : 1;
		transform.position = GetPoint(t);
		if (t >= 1)
		{
			following = false;
			if (onEnd != null)
				onEnd();
		}
	}

	/// <summary>The curve at t from 0 (first point) to 1 (last point), each segment an equal share.</summary>
	private Vector3 GetPoint(float t)
	{
		if (points.Count == 1)
			return points[0];
		int segments = points.Count - 1;
		float scaled = t * segments;
		int i = Mathf.Min((int)scaled, segments - 1);
		float u = scaled - i;
		Vector3 p0 = points[Mathf.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Mathf.Min(i + 2, segments)];
		return 0.5f * ((2 * p1) + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
	}
}
