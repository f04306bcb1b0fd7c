// Stand-in for Curvy (FluffyUnderware.Curvy), the spline asset: a spline is the polyline through its
// control points (the spline object's children, in sibling order), and a SplineController places
// its object at a distance along it, moving by Speed every frame.
using System;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvySpline : MonoBehaviour
	{
		/// <summary>Sum of the distances between consecutive control points (world positions).</summary>
		public float Length
		{
			get
			{
				float length = 0;
				for (int i = 1; i < transform.childCount; i++)
					length += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
				return length;
			}
		}

		/// <summary>World position at a distance along the spline, and the unit direction of the spline there.</summary>
		public void GetPositionAndDirection(float distance, out Vector3 position, out Vector3 direction)
		{
			int count = transform.childCount;
			direction = Vector3.zero;
			if (count == 0)
			{
				position = transform.position;
				return;
			}
			for (int i = 1; i < count; i++)
			{
				Vector3 a = transform.GetChild(i - 1).position, b = transform.GetChild(i).position;
				float segment = Vector3.Distance(a, b);
				if (segment <= 0) continue;
				direction = (b - a) / segment;
				if (distance <= segment)
				{
					position = a + direction * Math.Max(distance, 0);
					return;
				}
				distance -= segment;
			}
			position = transform.GetChild(count - 1).position;
		}
	}
}

namespace FluffyUnderware.Curvy.Controllers
{
	public class SplineController : MonoBehaviour
	{
		public CurvySpline Spline;
		public float Speed;
		public float InitialPosition;

		[NonSerialized] float mPosition;
		[NonSerialized] bool mTakeInitial;

		/// <summary>Distance along the spline, kept within 0..Spline.Length.</summary>
		public float AbsolutePosition
		{
			get { return mPosition; }
			set { mPosition = Spline ? Mathf.Clamp(value, 0, Spline.Length) : value; }
		}

		/// <summary>Readies the controller for a new run: it takes InitialPosition before its next frame.</summary>
		public void Prepare()
		{
			mTakeInitial = true;
			Apply();
		}

		/// <summary>Places the object on the spline at AbsolutePosition, facing along the spline.</summary>
		public void Apply()
		{
			if (!Spline) return;
			Vector3 position, direction;
			Spline.GetPositionAndDirection(mPosition, out position, out direction);
			transform.position = position;
			if (direction != Vector3.zero) transform.rotation = Quaternion.LookRotation(direction);
		}

		public void Refresh() { Apply(); }

		void Start() { TakeInitialPosition(); }

		void Update()
		{
			if (mTakeInitial) TakeInitialPosition();
			if (!Spline || Speed == 0) return;
			AbsolutePosition += Speed * Time.deltaTime;
			Apply();
		}

		void TakeInitialPosition()
		{
			mTakeInitial = false;
			AbsolutePosition = InitialPosition;
			Apply();
		}
	}
}
