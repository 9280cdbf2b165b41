// Stands in for UnityEngine.Transform: the hierarchy and the local/world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal Transform parent_t;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 local_position;
		internal Quaternion local_rotation = Quaternion.identity;
		internal Vector3 local_scale = Vector3.one;

		public Transform parent
		{
			get { return parent_t; }
			set { SetParent(value); }
		}

		public Vector3 localPosition
		{
			get { return local_position; }
			set { local_position = value; }
		}

		public Quaternion localRotation
		{
			get { return local_rotation; }
			set { local_rotation = value; }
		}

		public Vector3 localScale
		{
			get { return local_scale; }
			set { local_scale = value; }
		}

		public Vector3 position
		{
			get { return (object)parent_t == null ? local_position : parent_t.ToWorld(local_position); }
			set { local_position = (object)parent_t == null ? value : parent_t.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parent_t == null ? local_rotation : parent_t.rotation * local_rotation; }
			set { local_rotation = (object)parent_t == null ? value : parent_t.rotation.Conjugate() * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies the local scales axis by axis and ignores rotations, whereas Unity's
			// lossyScale takes rotated parents into account.
			get
			{
				Vector3 s = local_scale;
				for(Transform p = parent_t; (object)p != null; p = p.parent_t)
					s = Vector3.Mul(s, p.local_scale);
				return s;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws ArgumentOutOfRangeException here, where Unity throws a
			// UnityException.
			return children[index];
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			local_rotation = local_rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		Vector3 ToWorld(Vector3 v)
		{
			v = local_position + local_rotation * Vector3.Mul(local_scale, v);
			return (object)parent_t == null ? v : parent_t.ToWorld(v);
		}

		Vector3 ToLocal(Vector3 v)
		{
			if((object)parent_t != null)
				v = parent_t.ToLocal(v);
			return Vector3.Div(local_rotation.Conjugate() * (v - local_position), local_scale);
		}

		void SetParent(Transform p)
		{
			if(ReferenceEquals(p, parent_t))
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			Transform old = parent_t;
			if((object)old != null)
				old.children.Remove(this);
			parent_t = p;
			if((object)p != null)
				p.children.Add(this);
			position = pos;
			rotation = rot;
			local_scale = (object)p == null ? scale : Vector3.Div(scale, p.lossyScale);
			EngineHost.Reparented(this, old);
		}
	}
}
