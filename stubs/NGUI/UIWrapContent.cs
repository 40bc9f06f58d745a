// Stand-in for NGUI's UIWrapContent: keeps a few rows under a scroll view and recycles them. The
// children sit itemSize apart along the scroll axis (rightwards or downwards); whenever the view
// scrolls, a child that falls more than half the rows' span behind the view's centre is moved to
// the other end, if its new index is within minIndex..maxIndex (or they are equal), and
// onInitializeItem fills it with its child slot and its real index (the position over itemSize,
// so vertical indexes run negative).
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (mPanel == null)
		{
			return false;
		}
		mScroll = mPanel.GetComponent<UIScrollView>();
		mHorizontal = mScroll == null || mScroll.movement == UIScrollView.Movement.Horizontal;
		mPanel.onClipMove = OnMove;
		return true;
	}

	void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	// Takes the children in their order along the scroll axis and lays them out from the start.
	public virtual void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView())
		{
			return;
		}
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; i++)
		{
			mChildren.Add(mTrans.GetChild(i));
		}
		if (mHorizontal)
		{
			UIGrid.SortStable(mChildren, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		}
		else
		{
			UIGrid.SortStable(mChildren, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		}
		ResetChildPositions();
	}

	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	public virtual void WrapContent()
	{
		if (mPanel == null && !CacheScrollView())
		{
			return;
		}
		float fExtent = itemSize * mChildren.Count * 0.5f;
		Vector4 cr = mPanel.finalClipRegion;
		Vector3 center = mTrans.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f)));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			for (int iGuard = 0; iGuard < 1000; iGuard++)
			{
				Vector3 pos = t.localPosition;
				float fDistance = mHorizontal ? pos.x - center.x : pos.y - center.y;
				if (Mathf.Abs(fDistance) <= fExtent)
				{
					break;
				}
				float fShift = fDistance < 0f ? fExtent * 2f : -fExtent * 2f;
				if (mHorizontal)
				{
					pos.x += fShift;
				}
				else
				{
					pos.y += fShift;
				}
				int iRealIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex != maxIndex && (iRealIndex < minIndex || iRealIndex > maxIndex))
				{
					break;
				}
				t.localPosition = pos;
				UpdateItem(t, i);
			}
		}
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
		{
			Vector3 pos = item.localPosition;
			int iRealIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
			onInitializeItem(item.gameObject, index, iRealIndex);
		}
	}
}
