// Part of the stand-in for the Unity engine: the object tree and each object's placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parent != null ? parent.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parent != null ? parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parent != null ? parent.rotation * localRotation : localRotation; }
			set { localRotation = parent != null ? Quaternion.Inverse(parent.rotation) * value : value; }
		}

		Vector3 lossyScale
		{
			get
			{
				Vector3 s = parent != null ? parent.lossyScale : Vector3.one;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		// Setting the parent keeps the world placement, as the engine does.
		public Transform parent
		{
			get { return parentValue; }
			set
			{
				for (Transform t = value; t != null; t = t.parent)
					if (t == this)
						return;
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				position = p;
				rotation = r;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				if (wasActive != gameObject.activeInHierarchy)
					Engine.Refresh(gameObject);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			parentValue?.children.Remove(this);
			parentValue = value;
			value?.children.Add(this);
		}

		public Transform root => parent != null ? parent.root : this;
		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			// Iterates a copy, so children reparented during the loop are all visited; Unity walks
			// by index and skips some.
			return children.ToArray().GetEnumerator();
		}

		// A child by name, or a path of names ("A/B"); inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z) + localPosition;
			return parent != null ? parent.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((parent != null ? parent.InverseTransformPoint(p) : p) - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
