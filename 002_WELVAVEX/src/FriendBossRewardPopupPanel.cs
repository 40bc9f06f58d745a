/*
 * Popup that lists the rank rewards for one rank type. The rank type is taken from the relay data
 * and read from rank-reward class 4. Only five row objects are created; EFUIWrapContent recycles
 * them as the list scrolls and calls OnInitializeItem to bind each row to the reward at its real
 * index. The shortcut button closes the popup and opens the ruins depot panel.
 */
using UnityEngine;

public class FriendBossRewardPopupPanel : BasePanel 
{
	public UILabel kRewardTitleLabel;
	public UILabel kDescriptionLabel;
	
	public UILabel kGotoRuinsDepotButtonLabel;
	
	public GameObject kCloseButtonObject;
	public GameObject kShortCutButtonObject;
	
	
	public GameObject kRewardRoot;
	public GameObject kpfRewardListItem;
	
	
	private System.Collections.Generic.List<RowDataContainer.RankReward.DataSegment>	ltRewardData;

	public FriendBossRewardPopupPanel()
	{
	}
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		UIEventListener.Get(kCloseButtonObject).onClick = (GameObject go) => { CloseClick(); };
		UIEventListener.Get(kShortCutButtonObject).onClick = ShortCutButtonClick;
		
		// relayValue is unboxed as long, then narrowed to int for the table lookup.
		long rLong =(long)data.relayValue;
		ltRewardData = TableManager.GetRankRewardByRewardClassNRankTypeValue(4, (int)rLong);
		
		// Old rows are removed first, so reopening the popup does not stack extra copies on top of
		// the five pooled rows.
		Util.RemoveAllChild(kRewardRoot, false);
		for (int i = 0; i < 5 ; i++)
		{
			NGUITools.AddChild(kRewardRoot, kpfRewardListItem);
		}
		
		kRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItem;
		// SetMinMaxIndex is given the data count, which bounds how far the list can scroll. It
		// does not depend on the five row objects.
		kRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(ltRewardData.Count);
		kRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
		kRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
        kRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
	}
	
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Rows whose real index is past the end of the data are hidden rather than bound. This
		// happens when there are fewer than five rewards.
		if (realIndex < ltRewardData.Count)
		{
			go.SetActive(true);

			go.GetComponent<FriendBossRewardListItem>().UpdateFirendBossRewardListItem(ltRewardData[realIndex]);
		}
		else
		{
			go.SetActive(false);
		}
	}
	
	void ShortCutButtonClick(GameObject go)
	{
		CloseClick();
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL);
	}
	
    public override void OnEscape()
    {
        CloseClick();
    }
}
