// Stand-in for the Unity engine's Transform: the object tree with local and world placement.
// A blank object answers Find and GetChild with blank children made on the spot.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform value, bool worldPositionStays = true)
		{
			if (value == mParent) return;
			var pos = position;
			var rot = rotation;
			bool was = gameObject.Live;
			if (mParent != null) mParent.children.Remove(this);
			else EngineLoop.roots.Remove(gameObject);
			mParent = value;
			if (value != null) value.children.Add(this);
			else if (!gameObject.asset) EngineLoop.roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			if (was != gameObject.Live) EngineLoop.ActivationChanged(gameObject, gameObject.Live);
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return mParent == null ? local : mParent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = mParent == null ? p : mParent.InverseTransformPoint(p);
			local = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(Div(local.x, localScale.x), Div(local.y, localScale.y), Div(local.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		/// <summary>Finds a child by a path of names, inactive children included.</summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				var next = t.children.FirstOrDefault(c => c.name == part && !c.gameObject.destroyed);
				// A missing step under a blank object gets a new blank child of that name, so Find
				// never gives null there; Unity's Find gives null for a missing child.
				if (next == null && t.gameObject.blank) next = t.MakeChild(part);
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// On a blank object an index past the end adds blank children named by their index until
		/// it exists; Unity's GetChild throws for an index out of range.
		/// </summary>
		public Transform GetChild(int index)
		{
			while (gameObject.blank && children.Count <= index) MakeChild(children.Count.ToString());
			return children[index];
		}

		Transform MakeChild(string childName)
		{
			var go = new GameObject(childName, true, gameObject.asset) { layer = gameObject.layer };
			go.transform.SetParent(this, false);
			return go.transform;
		}

		public int GetSiblingIndex() { return mParent == null ? 0 : mParent.children.IndexOf(this); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
