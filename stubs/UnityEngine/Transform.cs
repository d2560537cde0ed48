// Stand-in for the Unity engine's Transform: local position/rotation/scale, world values through the parent chain, children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentT == null ? local : parentT.localToWorldMatrix * local;
			}
		}

		/// Setting it keeps the world position, rotation and scale (SetParent(value, true)).
		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform value, bool worldPositionStays = true) {
			if (ReferenceEquals(value, parentT))
				return;
			for (Transform p = value; p != null; p = p.parentT)
				if (p == this) {
					Engine.Print("ERROR: A transform can't be made a child of itself or of its own children.");
					return;
				}
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = value;
			if (value != null)
				value.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				localScale = value == null ? scale : Vector3.Scale(scale, Inverse(value.lossyScale));
			}
			if (wasActive != gameObject.activeInHierarchy)
				Engine.SyncTree(gameObject);
		}

		/// Over a copy of the children, so they may be reparented or destroyed meanwhile.
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentT == null ? p : parentT.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			if (parentT != null)
				point = parentT.InverseTransformPoint(point);
			return Vector3.Scale(Inverse(localScale), Quaternion.Inverse(localRotation) * (point - localPosition));
		}

		/// Self: along the object's own axes (rotation only); World: along the world axes.
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		static Vector3 Inverse(Vector3 v) {
			return new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z);
		}
	}
}
