/*
 * Tracks achievement progress against the achievement tables and keeps, per category, the IDs
 * whose current level target has been met. Server replies to CheckAchievementInfoList and
 * RewardAchievement are checked item by item against their table rows. Each reply updates
 * RewardAchievementDic, stores the item in NetdataManager and fires "RefreshAchievementList".
 * GetAchievementTypeList orders a category's type rows with SortBySorting, which reads that stored
 * progress. CompleteAchievementCount combines both to count entries ready for reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using RowDataContainer;
using WELVAVEX;
using Achievement = RowDataContainer.Achievement;

public class AchievementManager
{
	/// <summary>
	/// Cleared by the first CheckAchievementInfoList call, so only that first request is sent with
	/// bEntire = 1 and every later one with 0.
	/// </summary>
	bool bFirstReq = true;
	
	/// <summary>
	/// Holds only the callback of the latest CheckAchievementInfoList call; ReceiveAchieveList runs
	/// it once and clears it, so a second request sent before the first reply replaces the earlier
	/// callback.
	/// </summary>
	Action 									AchievementListCallBack;
	//완료된 업적 리스트
	Dictionary<int, List<int> > 			RewardAchievementDic = new Dictionary<int, List<int> >();
	
	/// <summary>
	/// Category to type rows, filled lazily by LoadAchievementType on the first
	/// GetAchievementTypeList call and reordered in place by every later call.
	/// </summary>
	Dictionary<int, List<AchievementType.DataSegment> >			AchievementTypeSortDic = new Dictionary<int, List<AchievementType.DataSegment> >();

	/// <summary>
	/// Comparison for type rows where a negative result puts a first. An entry with stored progress
	/// that meets its target moves ahead, and one whose stored level is above the Level of its
	/// table row moves to the back. Everything else, including two entries without progress, falls
	/// through to ascending Sorting. Example: a at level 2 with value 12 against a row Value of 10,
	/// and b with no progress, gives -1.
	/// </summary>
	public static int SortBySorting(AchievementType.DataSegment a, AchievementType.DataSegment b)
	{
		// Either lookup is null when the server has not reported that achievement; each
		// combination is handled separately below.
		WELVAVEX.Achievement aAchievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(a.ID);
		WELVAVEX.Achievement bAchievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(b.ID);

		if(aAchievement != null && bAchievement == null)
		{
			Achievement.DataSegment aachivement = TableManager.GetAchievementByMstID(a.ID, aAchievement.level);
			
			// A row Level below the stored level means the stored level has no row of its own, and
			// that entry sorts after the other.
			if(aachivement.Level < aAchievement.level)
			{
				return 1;
			}
			
			if(aAchievement.value >= aachivement.Value)
			{
				return -1;
			}
		}
		else if(bAchievement != null && aAchievement == null)
		{
			Achievement.DataSegment bachivement = TableManager.GetAchievementByMstID(b.ID, bAchievement.level);
			
			if(bachivement.Level < bAchievement.level)
			{
				return -1;
			}
			
			if(bAchievement.value >= bachivement.Value)
			{
				return 1;
			}
		}
		else if(aAchievement != null && bAchievement != null)
		{
			Achievement.DataSegment aachivement = TableManager.GetAchievementByMstID(a.ID, aAchievement.level);
			Achievement.DataSegment bachivement = TableManager.GetAchievementByMstID(b.ID, bAchievement.level);
			
			// Skipped only when both entries are above their row Level, in which case the pair is
			// ordered by Sorting alone.
			if(aachivement.Level >= aAchievement.level || bachivement.Level >= bAchievement.level)
			{
				if(aachivement.Level < aAchievement.level)
				{
					return 1;
				}
			
				if(bachivement.Level < bAchievement.level)
				{
					return -1;
				}
				
				// When both targets are met, a is tested first and is placed first.
				if(aAchievement.value >= aachivement.Value)
				{
					return -1;
				}
				
				if(bAchievement.value >= bachivement.Value)
				{
					return 1;
				}
			}
		}
		
		if (a.Sorting < b.Sorting)
		{
			return -1;
		}
		else if (a.Sorting > b.Sorting)
		{
			return 1;
		}
		return 0;
	}
	
	
	/// <summary>
	/// Groups type rows by Category in table order; it appends without clearing, so it is only
	/// called while the dictionary is empty.
	/// </summary>
	void LoadAchievementType()
	{
		AchievementType.DataSegment[] mAchievementType = TableManager.GetAchievementTypeArray();
		for(int i = 0; i < mAchievementType.Length; i++)
		{
			if(!AchievementTypeSortDic.ContainsKey(mAchievementType[i].Category))
			{
				AchievementTypeSortDic.Add(mAchievementType[i].Category, new List<AchievementType.DataSegment>());
			}
			
			AchievementTypeSortDic[mAchievementType[i].Category].Add(mAchievementType[i]);
		}
	}
	
	/// <summary>
	/// Returns a new array for the category, or null if no type row has that Category; the cached
	/// list is re-sorted first, so each call reflects current progress.
	/// </summary>
	public AchievementType.DataSegment[] GetAchievementTypeList(int Category)
	{
		if(AchievementTypeSortDic.Count <= 0)
		{
			LoadAchievementType();
		}
		
		if(AchievementTypeSortDic.ContainsKey(Category))
		{
			// For each position i, any later entry that SortBySorting places before the entry at i
			// is moved into i, and later comparisons use the moved entry. Example: [C, A, B] with
			// A before C and B before A becomes [A, C, B], then [B, A, C].
			for(int i = 0; i < AchievementTypeSortDic[Category].Count; i++)
			{
				for(int j = i + 1; j < AchievementTypeSortDic[Category].Count; j++)
				{
					if(SortBySorting(AchievementTypeSortDic[Category][i], AchievementTypeSortDic[Category][j]) == 1)
					{
						AchievementType.DataSegment tempItem = AchievementTypeSortDic[Category][j];
						AchievementTypeSortDic[Category].RemoveAt(j);
						AchievementTypeSortDic[Category].Insert(i, tempItem);
					}
				}
			}

			return AchievementTypeSortDic[Category].ToArray();
		}
		return null;
	}

	
	//업적 리스트 정보 체크 요청
    public void CheckAchievementInfoList(Action CallBack = null)
    {
		//Request
        EFAchieveList.Req req = new EFAchieveList.Req();
		AchievementListCallBack = CallBack;

		//CallBack
		req.SetCallBack(ReceiveAchieveList);
		
		req.bEntire = bFirstReq == true ? 1 : 0;
		bFirstReq = false;
		
        // The reply reaches ReceiveAchieveList through the callback set above.
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }
	
	//리시브
	void ReceiveAchieveList(string data)
	{
		//Response
        EFAchieveList.Ack ack = NJson.Decode<EFAchieveList.Ack>(data);
		
		
		// Each item is checked against the table row for its ID and level and against the type row
		// that gives its category; it is then stored in NetdataManager whether or not a row was
		// found.
		foreach(WELVAVEX.Achievement mAchievement in ack.items.Values)
		{
			Achievement.DataSegment mAchievementData = TableManager.GetAchievementByMstID(mAchievement.idx, mAchievement.level);
			
			AchievementType.DataSegment mAchievementTypeData = TableManager.GetAchievementTypeByID(mAchievement.idx);
			
			if(mAchievementData != null)
			{
				// Same over-level rule as in SortBySorting: the ID is dropped from the ready list.
				if (mAchievementData.Level < mAchievement.level)
				{
					//업적 레벨이 실제 게임 내 허용되지 않는 레벨인 경우 => 데이터 정보 오류가 있는 업적 데이터 => 보유 업적 제거
					//완료된 업적 리스트에서 업적 레벨이 상이한 업적을 삭제!
					if(RewardAchievementDic.ContainsKey(mAchievementTypeData.Category) && RewardAchievementDic[mAchievementTypeData.Category].Contains(mAchievement.idx))
					{
						//완료된 업적 리스트에서 업적 레벨이 상이한 업적을 삭제!
						RewardAchievementDic[mAchievementTypeData.Category].Remove(mAchievement.idx);
					}
				}
				else
				{
					// RewardAchievementDic keeps each ID at most once per category, and only while
					// its progress meets the current level's Value; unmet progress removes it in
					// the else branch.
					if(mAchievement.value >= mAchievementData.Value) 
					{
						if(!RewardAchievementDic.ContainsKey(mAchievementTypeData.Category))
						{
							RewardAchievementDic.Add(mAchievementTypeData.Category, new List<int>());
						}
						
						if(!RewardAchievementDic[mAchievementTypeData.Category].Contains(mAchievement.idx))
						{
							// The popup is shown only for a newly added ID whose row has IsPopup =
							// 1, and only while no achievement popup panel is open.
							if(1 == mAchievementData.IsPopup && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ACHIEVEMENT_POPUP_PANEL) == null)
							{
								Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACHIEVEMENT_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.ACHIEVEMENT_POPUP_PANEL, mAchievement.idx));
							}
							
							RewardAchievementDic[mAchievementTypeData.Category].Add(mAchievement.idx);
						}
					}
					else
					{
						if(RewardAchievementDic.ContainsKey(mAchievementTypeData.Category) && RewardAchievementDic[mAchievementTypeData.Category].Contains(mAchievement.idx))
						{
							RewardAchievementDic[mAchievementTypeData.Category].Remove(mAchievement.idx);
						}
					}
				}
			}
			
			Singleton<GameManager>.instance.NetdataManager.SetAchievement(mAchievement);
		}
		
		// The callback runs after every item is applied, so callers see the updated lists and
		// counts.
		if(AchievementListCallBack != null)
		{
			AchievementListCallBack();
		}
		AchievementListCallBack = null;

		// GooglePlay GPGS Achievement 업적 정보 업데이트
		GameServiceManager.UpdateAchievement();

		EventListener.TriggerEvent("RefreshAchievementList");
	}
	
	//업적 보상 받기.
	public void RewardAchievement(int AchievementId)
	{
		//Request
        EFAchieveReward.Req req = new EFAchieveReward.Req();
        // An idx of 0 claims every reward at once and is answered by AllReceiveAchevementReward;
        // any other value claims one achievement through ReceiveAchevementReward.
        req.idx = AchievementId;

		//CallBack
		if(AchievementId == 0)
        	req.SetCallBack(AllReceiveAchevementReward);
		else
        	req.SetCallBack(ReceiveAchevementReward);
			
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	//리시브
	void ReceiveAchevementReward(string data)
	{
		//Response
        EFAchieveReward.Ack ack = NJson.Decode<EFAchieveReward.Ack>(data);
		
		// Each achievement in the reply is re-evaluated with the list-reply rules, but without
		// popups.
		foreach(WELVAVEX.Achievement mAchievement in ack.items.Values)
		{
			SetAchieveInfoByReceiveAchevementReward(mAchievement);
		}
		
		// The two reward handlers differ only in this fourth argument, 9 here and 0 in
		// AllReceiveAchevementReward.
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 9, 0);
		EventListener.TriggerEvent("RefreshAchievementList");
	}
	
	//리시브
	void AllReceiveAchevementReward(string data)
	{
		//Response
        EFAchieveReward.Ack ack = NJson.Decode<EFAchieveReward.Ack>(data);
		foreach(WELVAVEX.Achievement mAchievement in ack.items.Values)
		{
			SetAchieveInfoByReceiveAchevementReward(mAchievement);
		}
		
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0, 0, 0);
		EventListener.TriggerEvent("RefreshAchievementList");
	}
	
	/// <summary>
	/// Applies one item to RewardAchievementDic and NetdataManager using the level and Value rules
	/// of ReceiveAchieveList, but shows no popup and expects a table row to exist for the item's ID
	/// and level.
	/// </summary>
	public void SetAchieveInfoByReceiveAchevementReward(WELVAVEX.Achievement achieveInfo)
	{
		Achievement.DataSegment mAchievementData = TableManager.GetAchievementByMstID(achieveInfo.idx, achieveInfo.level);
		
		AchievementType.DataSegment mAchievementTypeData = TableManager.GetAchievementTypeByID(achieveInfo.idx);
		
		if (mAchievementData.Level < achieveInfo.level)
		{
			//업적 레벨이 실제 게임 내 허용되지 않는 레벨인 경우 => 데이터 정보 오류가 있는 업적 데이터 => 보유 업적 제거
			//완료된 업적 리스트에서 업적 레벨이 상이한 업적을 삭제!
			if(RewardAchievementDic.ContainsKey(mAchievementTypeData.Category) && RewardAchievementDic[mAchievementTypeData.Category].Contains(achieveInfo.idx))
			{
				//완료된 업적 리스트에서 업적 레벨이 상이한 업적을 삭제!
				RewardAchievementDic[mAchievementTypeData.Category].Remove(achieveInfo.idx);
			}
		}
		else
		{
			if(achieveInfo.value >= mAchievementData.Value) 
			{
				if(!RewardAchievementDic.ContainsKey(mAchievementTypeData.Category))
				{
					RewardAchievementDic.Add(mAchievementTypeData.Category, new List<int>());
				}
				
				if(!RewardAchievementDic[mAchievementTypeData.Category].Contains(achieveInfo.idx))
				{
					RewardAchievementDic[mAchievementTypeData.Category].Add(achieveInfo.idx);
				}
			}
			else
			{
				if(RewardAchievementDic.ContainsKey(mAchievementTypeData.Category) && RewardAchievementDic[mAchievementTypeData.Category].Contains(achieveInfo.idx))
				{
					RewardAchievementDic[mAchievementTypeData.Category].Remove(achieveInfo.idx);
				}
			}
		}
		
		Singleton<GameManager>.instance.NetdataManager.SetAchievement(achieveInfo);
	}
	
	//완료된 업적의 갯수가 궁금할 때 호출
	//인자 유무에 따른 처리
	public int CompleteAchievementCount(int Category = 0)
	{
		int CompleteCount = 0;

		if(RewardAchievementDic.Count > 0)
		{
			List<AchievementType.DataSegment>			mTempreAchivementTypeArr = new List<AchievementType.DataSegment>();
			
			if(Category == 0)
			{
				foreach(int tempreCategory in RewardAchievementDic.Keys)
				{
					mTempreAchivementTypeArr.Clear();
					mTempreAchivementTypeArr.AddRange(Singleton<GameManager>.instance.AchievementManager.GetAchievementTypeList(tempreCategory));
				
					// Achievements with no stored progress are looked up at level 1.
					int tempreLv = 1;
					for(int i = 0; i < mTempreAchivementTypeArr.Count; ++i)
					{
						tempreLv = 1;
						WELVAVEX.Achievement tempreNetAchievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(mTempreAchivementTypeArr[i].ID);
						if(tempreNetAchievement != null)
						{
							tempreLv = tempreNetAchievement.level;
						}
						Achievement.DataSegment tempreItem = TableManager.GetAchievementByMstID(mTempreAchivementTypeArr[i].ID, tempreLv);
						
						for(int j = 0; j < mTempreAchivementTypeArr.Count; ++j)
						{
							if(i == j)
								continue;
						
							tempreLv = 1;
							WELVAVEX.Achievement tempreNetAchievement2 = Singleton<GameManager>.instance.NetdataManager.GetAchievement(mTempreAchivementTypeArr[j].ID);
							if(tempreNetAchievement2 != null)
							{
								tempreLv = tempreNetAchievement2.level;
							}
							Achievement.DataSegment tempreItem2 = TableManager.GetAchievementByMstID(mTempreAchivementTypeArr[j].ID, tempreLv);
							
							// Within one AchivGroup, an entry whose stored level exceeds its row
							// Level is removed first; otherwise the higher ID of the pair goes.
							// Example: 101 and 102 both in progress leave 101, but if 101 is over
							// level, 102 remains. After removing at i, --i and break let the outer
							// ++i re-examine the element now at i.
							if(mTempreAchivementTypeArr[i].AchivGroup == mTempreAchivementTypeArr[j].AchivGroup)
							{
								if(tempreNetAchievement != null && tempreNetAchievement.level > tempreItem.Level)
								{
									mTempreAchivementTypeArr.RemoveAt(i);
									--i;
									break;
								}
								if(tempreNetAchievement2 != null && tempreNetAchievement2.level > tempreItem2.Level)
								{
									mTempreAchivementTypeArr.RemoveAt(j);
									--j;
								}
								else if(mTempreAchivementTypeArr[i].ID < mTempreAchivementTypeArr[j].ID)
								{
									mTempreAchivementTypeArr.RemoveAt(j);
									--j;
								}
								else
								{
									mTempreAchivementTypeArr.RemoveAt(i);
									--i;
									break;
								}
							}
						}
					}
					
					// A ready ID counts only if it survived the group filter.
					for(int i = 0; i < RewardAchievementDic[tempreCategory].Count; ++i)
					{
						for(int j = 0; j < mTempreAchivementTypeArr.Count; j++)
						{
							if(mTempreAchivementTypeArr[j].ID == RewardAchievementDic[tempreCategory][i])
							{
								CompleteCount++;
								break;
							}
						}
					}
				}
			}
			else if(RewardAchievementDic.ContainsKey(Category))
			{
				// Uses the same group filter and counting as the Category 0 branch, on one
				// category.
				mTempreAchivementTypeArr.AddRange(Singleton<GameManager>.instance.AchievementManager.GetAchievementTypeList(Category));

				int tempreLv = 1;
				for(int i = 0; i < mTempreAchivementTypeArr.Count; ++i)
				{
					tempreLv = 1;
					WELVAVEX.Achievement tempreNetAchievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(mTempreAchivementTypeArr[i].ID);
					if(tempreNetAchievement != null)
					{
						tempreLv = tempreNetAchievement.level;
					}
					Achievement.DataSegment tempreItem = TableManager.GetAchievementByMstID(mTempreAchivementTypeArr[i].ID, tempreLv);
					
					for(int j = 0; j < mTempreAchivementTypeArr.Count; ++j)
					{
						if(i == j)
							continue;
					
						tempreLv = 1;
						WELVAVEX.Achievement tempreNetAchievement2 = Singleton<GameManager>.instance.NetdataManager.GetAchievement(mTempreAchivementTypeArr[j].ID);
						if(tempreNetAchievement2 != null)
						{
							tempreLv = tempreNetAchievement2.level;
						}
						Achievement.DataSegment tempreItem2 = TableManager.GetAchievementByMstID(mTempreAchivementTypeArr[j].ID, tempreLv);
						
						if(mTempreAchivementTypeArr[i].AchivGroup == mTempreAchivementTypeArr[j].AchivGroup)
						{
							if(tempreNetAchievement != null && tempreNetAchievement.level > tempreItem.Level)
							{
								mTempreAchivementTypeArr.RemoveAt(i);
								--i;
								break;
							}
							if(tempreNetAchievement2 != null && tempreNetAchievement2.level > tempreItem2.Level)
							{
								mTempreAchivementTypeArr.RemoveAt(j);
								--j;
							}
							else if(mTempreAchivementTypeArr[i].ID < mTempreAchivementTypeArr[j].ID)
							{
								mTempreAchivementTypeArr.RemoveAt(j);
								--j;
							}
							else
							{
								mTempreAchivementTypeArr.RemoveAt(i);
								--i;
								break;
							}
						}
					}
				}
				
				for(int i = 0; i < RewardAchievementDic[Category].Count; ++i)
				{
					for(int j = 0; j < mTempreAchivementTypeArr.Count; j++)
					{
						if(mTempreAchivementTypeArr[j].ID == RewardAchievementDic[Category][i])
						{
							CompleteCount++;
							break;
						}
					}
				}
			}
		}
		
		return CompleteCount;
	}

}
