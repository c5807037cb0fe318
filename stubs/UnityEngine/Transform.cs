// Stand-in for the Unity engine: the transform hierarchy (local position, rotation and scale under a
// parent; world values derived from them).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable<Transform>
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				rotation = r;
				position = p;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public IEnumerator<Transform> GetEnumerator() { return children.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return children.GetEnumerator(); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}

		public void LookAt(Vector3 point) { LookAt(point, Vector3.up); }
		public void LookAt(Vector3 point, Vector3 worldUp) { if (point != position) rotation = Quaternion.LookRotation(point - position, worldUp); }

		/// <summary>Turns about the object's own centre around a world axis, by an angle in radians.</summary>
		public void RotateAround(Vector3 axis, float radians)
		{
			rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis) * rotation;
		}

		/// <summary>Turns about the object's own centre around a local axis, by an angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float radians)
		{
			localRotation = localRotation * Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis);
		}
	}
}
