using UnityEngine;

/// <summary>
/// The project's wrap content: a few pooled rows under a scroll view show a list of any length.
/// SetMinMaxIndex gives the list length (indexes run 0..n-1 to the right, or 0..-(n-1) downwards);
/// a row whose index falls outside the list is hidden instead of being handed to
/// onInitializeItem, and shown again when it comes back into it. It can also keep a rank tooltip (Common_RankDescTooltip) beside the row of
/// one list index: beside that row while the row is in view, pinned to the panel's edge
/// otherwise.
/// </summary>
public class EFUIWrapContent : UIWrapContent
{
	// Prefab of the rank tooltip.
	public GameObject rankDescTooltipObj;

	private int iItemCount = 0;

	private Common_RankDescTooltip kRankDescTooltip = null;
	private Transform kTooltipFollowRow = null;
	private bool bTooltipSet = false;
	private int iTooltipIndex = -1;
	private Common_RankDescTooltip.FollowPosType enTooltipPos;
	private string strTooltipTitle;
	private string strTooltipDesc;
	private int iTooltipFollowX;
	private int iTooltipFollowY;
	private int iTooltipBotDetachDistance;

	public void SetMinMaxIndex(int iCount)
	{
		iItemCount = Mathf.Max(0, iCount);
		CacheScrollView();
		if (mHorizontal)
		{
			minIndex = 0;
			maxIndex = Mathf.Max(0, iItemCount - 1);
		}
		else
		{
			minIndex = -Mathf.Max(0, iItemCount - 1);
			maxIndex = 0;
		}
	}

	/// <summary>
	/// Fills every row again for its current place, taking the current children as the rows.
	/// </summary>
	public void UpdateChildren()
	{
		if (!CacheScrollView())
			return;

		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i)
			mChildren.Add(mTrans.GetChild(i));
		for (int i = 0; i < mChildren.Count; ++i)
			UpdateItem(mChildren[i], i);
	}

	/// <summary>
	/// Scrolls the view back to the start of the list and fills the rows again from there, as the
	/// list may have changed under rows that stay in place.
	/// </summary>
	public void ResetClipping()
	{
		if (!CacheScrollView())
			return;

		MoveView(Vector2.zero);
		SortBasedOnScrollMovement();
	}

	/// <summary>
	/// Scrolls the view so the list entry iIndex is at its start.
	/// </summary>
	public void SetFocus(int iIndex)
	{
		if (!CacheScrollView())
			return;

		iIndex = Mathf.Max(0, Mathf.Min(iIndex, iItemCount - 1));
		MoveView(mHorizontal ? new Vector2(iIndex * itemSize, 0f) : new Vector2(0f, -iIndex * itemSize));
	}

	public int GetRealindex(Transform kRow)
	{
		return Mathf.RoundToInt((mHorizontal ? kRow.localPosition.x : kRow.localPosition.y) / itemSize);
	}

	// Sets the panel's clip offset and moves the scroll view the opposite way, then recycles rows.
	private void MoveView(Vector2 vClipOffset)
	{
		Vector2 vOld = mPanel.clipOffset;
		Vector3 vMove = new Vector3(vOld.x - vClipOffset.x, vOld.y - vClipOffset.y, 0f);
		mPanel.transform.localPosition += vMove;
		mPanel.clipOffset = vClipOffset;
		WrapContent();
	}

	protected override void UpdateItem(Transform kItem, int iIndex)
	{
		int iRealIndex = GetRealindex(kItem);
		if (iItemCount <= 0 || iRealIndex < minIndex || iRealIndex > maxIndex)
		{
			kItem.gameObject.SetActive(false);
			return;
		}
		// A row hidden while out of range shows again once it comes back into it.
		kItem.gameObject.SetActive(true);
		base.UpdateItem(kItem, iIndex);
	}

	/// <summary>
	/// Keeps the tooltip text and the list index it belongs to; InitToolTip shows it.
	/// </summary>
	public void SetToolTip(Common_RankDescTooltip.FollowPosType enFollowPos, int iIndex, string strTitle, string strDesc, int iFollowX, int iFollowY, int iBotDetachDistance)
	{
		bTooltipSet = true;
		enTooltipPos = enFollowPos;
		iTooltipIndex = iIndex;
		strTooltipTitle = strTitle;
		strTooltipDesc = strDesc;
		iTooltipFollowX = iFollowX;
		iTooltipFollowY = iFollowY;
		iTooltipBotDetachDistance = iBotDetachDistance;
	}

	public void InitToolTip()
	{
		if (!bTooltipSet || rankDescTooltipObj == null || !CacheScrollView())
			return;

		if (kRankDescTooltip == null)
			kRankDescTooltip = NGUITools.AddChild(mPanel.gameObject, rankDescTooltipObj).GetComponent<Common_RankDescTooltip>();
		kRankDescTooltip.Init(enTooltipPos, strTooltipTitle, strTooltipDesc, iTooltipFollowX, iTooltipFollowY, iTooltipBotDetachDistance);
		kTooltipFollowRow = null;
		UpdateToolTip();
	}

	public void DestoryToolTip()
	{
		bTooltipSet = false;
		iTooltipIndex = -1;
		kTooltipFollowRow = null;
		if (kRankDescTooltip != null)
			Destroy(kRankDescTooltip.gameObject);
		kRankDescTooltip = null;
	}

	void LateUpdate()
	{
		UpdateToolTip();
	}

	private void UpdateToolTip()
	{
		if (kRankDescTooltip == null || mTrans == null)
			return;

		Transform kRow = null;
		for (int i = 0; i < mTrans.childCount; ++i)
		{
			Transform kChild = mTrans.GetChild(i);
			if (kChild.gameObject.activeSelf && Mathf.Abs(GetRealindex(kChild)) == iTooltipIndex)
			{
				kRow = kChild;
				break;
			}
		}

		if (kRow != null && IsInView(kRow))
		{
			if (!kRankDescTooltip.IsFollowObject(kRow))
				kRankDescTooltip.SetFollowObject(kRow);
			kTooltipFollowRow = kRow;
		}
		else if (kTooltipFollowRow != null)
		{
			kRankDescTooltip.DetachFollowObject(kTooltipFollowRow, mPanel.worldCorners);
			kTooltipFollowRow = null;
		}
	}

	private bool IsInView(Transform kRow)
	{
		Vector3[] arrCorners = mPanel.worldCorners;
		Vector3 vPos = kRow.position;
		return vPos.x >= arrCorners[0].x && vPos.x <= arrCorners[2].x && vPos.y >= arrCorners[0].y && vPos.y <= arrCorners[2].y;
	}
}
