// Stand-in for the Unity engine (not Unity's code): the transform hierarchy, computed through the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores each node's local pose and derives world values by walking the parent chain.
	/// </summary>
	public class Transform : Component
	{
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		/// <summary>
		/// Getter only here, whereas Unity also lets this be set.
		/// </summary>
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } }

		public Vector3 position
		{
			get { return parentTransform ? parentTransform.TransformPoint(lp) : lp; }
			set { lp = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTransform ? parentTransform.rotation * lr : lr; }
			set { lr = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		internal Vector3 lossyScale { get { return parentTransform ? Scale(parentTransform.lossyScale, ls) : ls; } }
		internal Transform root { get { return parentTransform ? parentTransform.root : this; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var p = position;
				var r = rotation;
				var s = lossyScale;
				SetParent(value);
				var ps = value ? value.lossyScale : Vector3.one;
				ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				position = p;
				rotation = r;
			}
		}

		/// <summary>
		/// Only relinks the child lists and keeps the local values, so the world pose shifts,
		/// unlike Unity's public SetParent(parent), which keeps the world pose.
		/// </summary>
		internal void SetParent(Transform value)
		{
			if (parentTransform) { parentTransform.children.Remove(this); }
			parentTransform = value;
			if (value) { value.children.Add(this); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Scale(ls, p);
			return parentTransform ? parentTransform.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform) { p = parentTransform.InverseTransformPoint(p); }
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(p.x / ls.x, p.y / ls.y, p.z / ls.z);
		}

		public void Translate(Vector3 v) { position += rotation * v; }
		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
		public Transform GetChild(int index) { return children[index]; }

		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}
}
