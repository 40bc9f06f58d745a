using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the player pick one jewel from a reward box, like SpiritSelectBoxPanel for spirits.
/// Relay data is an object[] of { long box item ID, Action&lt;int&gt; callback }; OK passes the
/// chosen row's Value to the callback.
/// </summary>
public class JewelSelectBoxPanel : BasePanel
{
	public UIScrollView ScrollView;
	public EFUIWrapContent Wrapcontent;
	public GameObject CommonJewelSimpleObj;
	public GameObject OkButton;

	System.Action<int> selectCallback;
	List<RowDataContainer.Reward_Jewel.DataSegment> rewardJewelList = new List<RowDataContainer.Reward_Jewel.DataSegment>();
	// Real index of the checked row, -1 while none.
	int selectRealIndex = -1;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		object[] datas = data.relayValue as object[];
		selectCallback = datas[1] as System.Action<int>;
		UIEventListener.Get(OkButton).onClick = SelectOk;
		OkButton.SetActive(false);

		rewardJewelList.Clear();
		rewardJewelList.AddRange(TableManager.GetRewardJewelByItemID((long)datas[0]));
		if (rewardJewelList.Count == 0)
		{
			CloseClick();
			return;
		}
		rewardJewelList.Sort((x, y) => x.Sorting.CompareTo(y.Sorting));

		ScrollView.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;
		NGUITools.RemoveAllChild(Wrapcontent.gameObject);
		Wrapcontent.SetMinMaxIndex(rewardJewelList.Count);
		// Fifteen pooled rows are reused for any list length.
		for (int i = 0; i < 15; ++i)
			UIEventListener.Get(NGUITools.AddChild(Wrapcontent.gameObject, CommonJewelSimpleObj)).onClick = JewelClicked;
		Wrapcontent.SortBasedOnScrollMovement();
		Wrapcontent.onInitializeItem = OnInitializeItem;
		Wrapcontent.UpdateChildren();
		Wrapcontent.ResetClipping();
	}

	void JewelClicked(GameObject go)
	{
		OkButton.SetActive(true);
		// Rows are named by their real index in OnInitializeItem.
		int clickedIndex = int.Parse(go.name);
		if (selectRealIndex == clickedIndex)
			return;

		Transform beforeSelected = Wrapcontent.transform.FindChild(selectRealIndex.ToString());
		if (beforeSelected != null)
			beforeSelected.GetComponent<Common_JewelSimple>().ChangeState(Common_JewelSimple.State.NONE);
		go.GetComponent<Common_JewelSimple>().ChangeState(Common_JewelSimple.State.CHECK);
		selectRealIndex = clickedIndex;
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		int iIndex = Mathf.Abs(realIndex);
		if (iIndex >= rewardJewelList.Count)
		{
			go.SetActive(false);
			return;
		}

		go.SetActive(true);
		go.name = iIndex.ToString();
		Common_JewelSimple kJewel = go.GetComponent<Common_JewelSimple>();
		kJewel.SetData(rewardJewelList[iIndex]);
		kJewel.ChangeState(selectRealIndex == iIndex ? Common_JewelSimple.State.CHECK : Common_JewelSimple.State.NONE);
	}

	void SelectOk(GameObject go)
	{
		if (selectRealIndex == -1 || Util.CheckJewelEnoughStash(false) == false)
			return;

		if (selectCallback != null)
			selectCallback((int)rewardJewelList[selectRealIndex].Value);
		CloseClick();
	}
}
