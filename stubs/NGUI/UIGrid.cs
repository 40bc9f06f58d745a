// Stand-in for NGUI's UIGrid and UITable. A grid's child list holds its children sorted by name
// (a stable sort, so equal names keep their order), by onCustomSort when that is set, or in their own order when
// its sorting is None;
// Reposition places them in that order, cellWidth apart in one row. A table stacks its children
// downwards by their widget bounds. RepositionInitFrame is a project addition to the toolkit.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool repositionNow;
	public Comparison<Transform> onCustomSort;
	// A grid placeholder may keep its children in their own order (None).
	public Sorting sorting = Sorting.Alphabetic;

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	readonly List<Transform> mRemoved = new List<Transform>();

	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!mRemoved.Contains(child))
			{
				list.Add(child);
			}
		}
		mRemoved.RemoveAll(child => child == null || child.parent != t);
		return sorting == Sorting.None && onCustomSort == null ? list : SortStable(list, onCustomSort ?? ByName);
	}

	internal static int ByName(Transform a, Transform b)
	{
		return string.CompareOrdinal(a.name, b.name);
	}

	// Insertion sort: children that compare equal keep their order.
	internal static List<Transform> SortStable(List<Transform> list, Comparison<Transform> cmp)
	{
		for (int i = 1; i < list.Count; i++)
		{
			Transform t = list[i];
			int j = i - 1;
			for (; j >= 0 && cmp(list[j], t) > 0; j--)
			{
				list[j + 1] = list[j];
			}
			list[j + 1] = t;
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	// Leaves t under the grid but out of its list.
	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform || mRemoved.Contains(t))
		{
			return false;
		}
		mRemoved.Add(t);
		return true;
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			Vector3 pos = list[i].localPosition;
			list[i].localPosition = new Vector3(i * cellWidth, 0f, pos.z);
		}
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			Reposition();
		}
	}
}

public class UITable : MonoBehaviour
{
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			list.Add(t.GetChild(i));
		}
		return UIGrid.SortStable(list, UIGrid.ByName);
	}

	public void Reposition()
	{
		float y = 0f;
		foreach (Transform child in GetChildList())
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child, child);
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(pos.x, y - b.max.y, pos.z);
			y -= b.size.y;
		}
	}

	public void RepositionInitFrame()
	{
		Reposition();
	}

	void Start()
	{
		Reposition();
	}
}
