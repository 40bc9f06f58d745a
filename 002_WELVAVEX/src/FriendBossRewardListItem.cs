/*
 * Fills one row of a rank-reward list: the rank range, the ruins reward count, and the min–max
 * count and icon of an item box. The row is reset before each fill because the popup panel reuses
 * the same row objects for different data. UpdateFirendBossRewardListItem runs through the reward
 * entries, and each item-type entry is passed to FriendBossRewardListSpecialItem, which looks up
 * that item's box contents.
 */
using UnityEngine;

public class FriendBossRewardListItem : BaseUIObject 
{
	public UILabel kMajorRankNumberLabel;
    public UILabel kMinorRankNumberLabel;
	
	public UILabel kRuinsCountLabel;
	public UISprite RutinsSpecialBoxSprite;
	public UILabel SpecialItemMin;
	public UILabel SpecialItemMax;
	public FriendBossRewardListItem()
	{
		
	}

	public void InitializeWidgets()
	{
	}

	public void UpdateFirendBossRewardListItem(RowDataContainer.RankReward.DataSegment rankRewardData)
    {
    	// The row object is recycled when the list scrolls, so every field is cleared first.
    	// Otherwise a rank with no ruins or item reward would keep the previous rank's values.
    	kRuinsCountLabel.text = "x0";
    	SpecialItemMin.text = string.Empty;
    	SpecialItemMax.text = string.Empty;
    	RutinsSpecialBoxSprite.spriteName = string.Empty;
    	
        // The "###,##0" format adds group separators and still prints a lone zero, so 1234 becomes
        // "1,234" and 0 becomes "0".
        kMajorRankNumberLabel.text = rankRewardData.Min.ToString("###,##0") + TableManager.ParseUICode("PVP_UI_26", true) + " ~";
		kMinorRankNumberLabel.text = rankRewardData.Max.ToString("###,##0") + TableManager.ParseUICode("PVP_UI_26", true);
        	
        if(TableManager.GetRewardByRewardIndex(rankRewardData.RewardID) != null)
        {
        	RowDataContainer.Reward.DataSegment[] _reward = TableManager.GetRewardByRewardIndex(rankRewardData.RewardID);
        	for(int i = 0; i < _reward.Length ; i++)
        	{
        		if(_reward == null)
        			return;
        		
        		if(_reward[i].Type == (int)ITEM_TYPE.ITEM)
        		{
        			FriendBossRewardListSpecialItem(_reward[i]);
        		}
        		else if(_reward[i].Type == (int)ITEM_TYPE.RUINS_CREATE_STAND_ON)
        		{
        			kRuinsCountLabel.text = "x"+_reward[i].Count;
        		}
        	}
        }
    }
	
	private void FriendBossRewardListSpecialItem(RowDataContainer.Reward.DataSegment rewardData)
	{
		// The reward's Value is used as the item ID of a box. Min and Max are the smallest and
		// largest Count over that box's entries, so counts of 3, 1 and 5 show "1" and "5".
		RowDataContainer.Box.DataSegment[] _BoxData = TableManager.GetBoxByItemID(rewardData.Value);
		
		if(_BoxData == null)
        	return;
        		
        int Min = int.MaxValue;
		int Max = int.MinValue;
		
		for(int i = 0 ; i < _BoxData.Length ; i++ )
		{
			if(Min >= _BoxData[i].Count)
				Min = _BoxData[i].Count;
			if(Max <= _BoxData[i].Count)
				Max = _BoxData[i].Count;
		}
		
		SpecialItemMin.text = Min.ToString();
		SpecialItemMax.text = Max.ToString();
		
		// Each item-type box entry calls SetIcon on the one shared sprite, so the icon ends up
		// showing the last such entry.
		for(int i = 0; i < _BoxData.Length ; i++)
		{
			if(_BoxData[i].Type == (int)ITEM_TYPE.ITEM)
			{
				FriendBossRewardSpecialItemSprite(_BoxData[i].Value);
			}
		}
	}
	
	private void FriendBossRewardSpecialItemSprite(long ItemId)
	{
		Singleton<GameManager>.instance.UIManager.SetIcon(RutinsSpecialBoxSprite, TableManager.GetItemListByItemID(ItemId).Image);
	}
}
