// Stand-in for NGUI: layout. UIGrid places its active children on a grid of fixed cells, UITable
// places them side by side by the width of their widgets, UIScrollView has no clipping to keep
// content inside, and NGUIMath measures widget rectangles.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// The active children in sibling order (inactive templates are left out).
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) list.Add(child);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	// One row to the right, or one column downwards.
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(i * cellWidth, 0f, z)
				: new Vector3(0f, -i * cellHeight, z);
		}
	}
}

public class UITable : MonoBehaviour
{
	public bool repositionNow;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) list.Add(child);
		return list;
	}

	// One row, left to right; each child is as wide as the widgets under it.
	public void Reposition()
	{
		repositionNow = false;
		float x = 0f;
		foreach (Transform child in GetChildList())
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child, child);
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(x - b.min.x, pos.y, pos.z);
			x += b.size.x;
		}
	}

	void LateUpdate()
	{
		if (repositionNow) Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;

	void Awake()
	{
		mStart = transform.localPosition;
	}

	// Back to where the view started.
	public void ResetPosition()
	{
		transform.localPosition = mStart;
	}

	// Nothing is clipped here, so content never lies out of bounds and nothing moves.
	public void RestrictWithinBounds(bool instant)
	{
	}
}

public static class NGUIMath
{
	// Bounds, in relativeTo's local space, of the rectangles (width x height, centred) of the
	// enabled widgets on active objects at or under content.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		if (relativeTo != null && content != null) Collect(relativeTo, content, ref bounds, ref any);
		return bounds;
	}

	static void Collect(Transform relativeTo, Transform t, ref Bounds bounds, ref bool any)
	{
		if (!t.gameObject.activeSelf) return;
		foreach (UIWidget w in t.GetComponents<UIWidget>())
		{
			if (!w.enabled) continue;
			float hx = w.width * 0.5f, hy = w.height * 0.5f;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3(i < 2 ? -hx : hx, i % 2 == 0 ? -hy : hy, 0f);
				Vector3 p = relativeTo.InverseTransformPoint(t.TransformPoint(corner));
				if (any) bounds.Encapsulate(p);
				else { bounds = new Bounds(p, Vector3.zero); any = true; }
			}
		}
		foreach (Transform child in t) Collect(relativeTo, child, ref bounds, ref any);
	}
}
