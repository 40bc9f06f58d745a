/*
 * Lists achievements of the dungeon or battle category in a scrolling wrap view built from a small
 * pool of reused rows. Tab toggles call RefreshView, which rebuilds AchieveList, thins it within
 * each achievement group and drives the wrap content; OnInitializeItem then binds pooled rows to
 * list entries. A listener registered in Init and removed in Hide lets reward replies refresh the
 * current tab. CheckNewCompelete sets the tab markers and the all-receive button from the counts
 * of completed achievements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELVAVEX;

public class AchievementPanel : BasePanel
{
	public UIScrollView scrollView;
	public EFUIWrapContent warpContent;
	
	public GameObject achievementItemObj;
	public UILabel NoticeLabel;
	public GameObject AllReceiveButton;

	public UIToggle DugeonTab;
	public UIToggle BattleTab;

	/// <summary>
	/// The category shown last; RefreshAchievementList redraws it when the event fires.
	/// </summary>
	ACHIEVEMENT_CATEGORY CurType;
	List<RowDataContainer.AchievementType.DataSegment> AchieveList = new List<RowDataContainer.AchievementType.DataSegment>();

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		// Validators run on each toggle change and both return true, so the change goes through
		// and only the tab being switched on rebuilds the list.
		DugeonTab.validator = SelectDungeonTab;
		BattleTab.validator = SelectBattleTab;
		
		EventListener.RegistEvent(RefreshAchievementList);

		Singleton<GameManager>.instance.AchievementManager.CheckAchievementInfoList(null);
	}

	bool SelectDungeonTab(bool bState)
	{
		if(bState == false) return true;
		
		RefreshView(ACHIEVEMENT_CATEGORY.CATEGORY_DUNGEON);
		return true;
	}

	bool SelectBattleTab(bool bState)
	{
		if(bState == false) return true;
		
		RefreshView(ACHIEVEMENT_CATEGORY.CATEGORY_BATTLE);
		return true;
	}

	/// <summary>
	/// A tab gets a new marker while its category counts at least one completed achievement, and
	/// the all-receive button is enabled while either category does.
	/// </summary>
	void CheckNewCompelete()
	{
		int complete = 0;
		complete = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_CATEGORY.CATEGORY_DUNGEON);
		if(complete > 0)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(DugeonTab.gameObject, 0.8f, -72f, 20f, 0, false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(DugeonTab.gameObject);
		}
		
		complete = Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_CATEGORY.CATEGORY_BATTLE);
		if(complete > 0)
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(BattleTab.gameObject, 0.8f, -72f, 20f, 0, false);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(BattleTab.gameObject);
		}

		if(Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_CATEGORY.CATEGORY_DUNGEON) > 0 || 
			Singleton<GameManager>.instance.AchievementManager.CompleteAchievementCount((int)ACHIEVEMENT_CATEGORY.CATEGORY_BATTLE) > 0)
		{
			AllReceiveButton.collider.enabled = true;
			AllReceiveButton.GetComponent<UIButton>().EnableColor(true);
		}
		else
		{
			AllReceiveButton.collider.enabled = false;
			AllReceiveButton.GetComponent<UIButton>().EnableColor(false);
		}
	}

	void RefreshAchievementList()
	{
		CheckNewCompelete();
		RefreshView(CurType);
	}

	void RefreshView(ACHIEVEMENT_CATEGORY NewType)
	{
		CurType = NewType;
		AchieveList.Clear();
		
		CheckNewCompelete();
		
		AchieveList.AddRange(Singleton<GameManager>.instance.AchievementManager.GetAchievementTypeList((int)NewType));
		
		int level = 1;
		// Each pair of entries in the same AchivGroup is thinned in order. An entry finished past
		// its table level is dropped first, then the other one if it is finished, and otherwise
		// the higher ID goes; for example, unfinished IDs 3 and 7 in one group leave 3.
		for(int i = 0 ; i < AchieveList.Count ; i++)
		{
			level = 1;
			WELVAVEX.Achievement infoA = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchieveList[i].ID);
			if(infoA != null)
			{
				level = infoA.level;
			}
			RowDataContainer.Achievement.DataSegment listA = TableManager.GetAchievementByMstID(AchieveList[i].ID, level);
			for(int j = 0 ; j < AchieveList.Count ; j++)
			{
				if(i == j) continue;
				level = 1;
				WELVAVEX.Achievement infoB = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchieveList[j].ID);
				if(infoB != null)
				{
					level = infoB.level;
				}
				RowDataContainer.Achievement.DataSegment listB = TableManager.GetAchievementByMstID(AchieveList[j].ID, level);

				if(AchieveList[i].AchivGroup == AchieveList[j].AchivGroup)
				{
					if(infoA != null && infoA.level > listA.Level)
					{
						AchieveList.RemoveAt(i);
						// Stepping i back and breaking makes the outer loop compare the entry that
						// shifted into slot i.
						i--;
						break;
					}
					else if(infoB != null && infoB.level > listB.Level)
					{
						AchieveList.RemoveAt(j);
						// Stepping j back keeps the entry that shifted into slot j from being
						// skipped.
						j--;
					}
					else if(AchieveList[i].ID < AchieveList[j].ID)
					{
						AchieveList.RemoveAt(j);
						j--;
					}
					else
					{
						AchieveList.RemoveAt(i);
						i--;
						break;
					}
				}
			}
		}

		
		// Five rows are created only on the first refresh; later refreshes reuse them, and the
		// wrap content maps them over the whole list.
		if(warpContent.transform.childCount <= 0)
		{
			for(int i = 0 ; i < 5 ; i++)
			{
				NGUITools.AddChild(warpContent.gameObject, achievementItemObj);
			}
			warpContent.SortBasedOnScrollMovement();
		}
		
		for(int i = 0; i < warpContent.transform.childCount; ++i)
		{
			warpContent.transform.GetChild(i).gameObject.SetActive(true);
		}

		warpContent.onInitializeItem = OnInitializeItem;
		warpContent.SetMinMaxIndex(AchieveList.Count);

		warpContent.UpdateChildren();
		warpContent.ResetClipping();
		warpContent.WrapContent();
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// realIndex is used as an absolute value, and pooled rows past the end of the list are
		// hidden; with 3 entries, for example, a row at index 4 is hidden.
		if(AchieveList.Count > Mathf.Abs(realIndex))
		{
			go.SetActive(true);
			go.GetComponent<AchievementItem>().SetAchievement(AchieveList[Mathf.Abs(realIndex)]);
		}
		else
		{
			go.SetActive(false);
		}
	}

	public void SelectAllRecieveButton()
	{
		// Passes 0 where AchievementItem passes a single achievement ID.
		Singleton<GameManager>.instance.AchievementManager.RewardAchievement(0);
	}

	public override void Hide()
	{
		base.Hide();

		// Removing the listener stops reward events from refreshing this panel once it is hidden.
		EventListener.RemoveEvent(RefreshAchievementList);
	}
}
