/*
 * Builds a character collection screen with a row of category tabs on each side, a detail area for
 * the selected category, a horizontal list of that category's characters, and one achievement
 * reward tied to the category. Init creates paired tabs from the category table and selects the
 * one named by the relay data. SelectCategoryTap then drives SetCategory, which fills the
 * character list and calls SetAchievementGroup, which in turn calls SetAchievementReward to show
 * progress and reward. selectIndex decides which achievement matches, and achievementTypeData is
 * what the claim button rewards. The refresh callback is registered in Init and removed in Hide.
 */
using System.Collections.Generic;

public class CollectionPanel : BasePanel
{
	public UIGrid r_TapGroup;
	public UIGrid l_TapGroup;

	public UnityEngine.GameObject tapPref;

	public UnityEngine.GameObject comingSoonGroup;
	
	public UISprite titleIconSprite;
	public UILabel nameLabel;
	public UILabel stotyLabel;

	public UISprite mainSprite;

	public UIScrollView characterListScroll;
	public UIGrid characterListGrid;
	public UnityEngine.GameObject characterPref;

	public UnityEngine.GameObject arrowSprite;

	public UILabel achievementNameLabel;
	public UILabel achievementMaxCountLabel;

	public UnityEngine.GameObject achievementButton;

	public UISprite achievementFocusSprite;

	public UISprite achievementFlagSprite;

	public UnityEngine.GameObject achievementItemRoot;
	public UnityEngine.GameObject Common_ItemObj;

	/// <summary>
	/// Category rows in table order; the tab objects and selectIndex all use positions in this
	/// array.
	/// </summary>
	private RowDataContainer.Char_Category.DataSegment[] charCategoryDataList;

	/// <summary>
	/// Characters shown for the current category after filtering and sorting; SelectCharacterDetail
	/// may trim it further before handing it to the detail panel.
	/// </summary>
	private List<RowDataContainer.Char_List.DataSegment> charDataList = new List<RowDataContainer.Char_List.DataSegment>();

	private List<RowDataContainer.AchievementType.DataSegment> AchieveList = new List<RowDataContainer.AchievementType.DataSegment>();

	/// <summary>
	/// Tabs at the same position in both lists stand for the same category, and each tab's name is
	/// its index as a string.
	/// </summary>
	private List<UnityEngine.GameObject> r_TapGroupList = new List<UnityEngine.GameObject>();
	private List<UnityEngine.GameObject> l_TapGroupList = new List<UnityEngine.GameObject>();

	/// <summary>
	/// Starts at -1 so the first SelectCategoryTap call is never skipped as a repeat selection.
	/// </summary>
	private int selectIndex = -1;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// Paired with RemoveEvent in Hide, so achievement refreshes stop once the panel is hidden.
		EventListener.RegistEvent (RefreshAchievementList);

		Singleton<GameManager>.instance.AchievementManager.CheckAchievementInfoList(null);

		charCategoryDataList = TableManager.GetCharCategoty();

		for(int index = 0; index < charCategoryDataList.Length; ++index)
		{
			// Each category gets a right tab and a left tab from the same prefab, both at half
			// scale and both routed to SelectCategoryTap.
			UnityEngine.GameObject rightGO = NGUITools.AddChild(r_TapGroup.gameObject, tapPref);
			UIEventListener.Get(rightGO).onClick = SelectCategoryTap;
			rightGO.GetComponent<UISprite>().spriteName = charCategoryDataList[index].Category_Icon;
			// The name is the tab's index (0, 1, 2, ...), which SelectCategoryTap reads back with
			// int.Parse.
			rightGO.name = r_TapGroupList.Count.ToString();
			rightGO.transform.localScale = UnityEngine.Vector3.one * 0.5f;
			r_TapGroupList.Add(rightGO);

			UnityEngine.GameObject leftGO = NGUITools.AddChild(l_TapGroup.gameObject, tapPref);
			leftGO.name = l_TapGroupList.Count.ToString();
			leftGO.GetComponent<UISprite>().spriteName = charCategoryDataList[index].Category_Icon;
			leftGO.transform.localScale = UnityEngine.Vector3.one * 0.5f;
			l_TapGroupList.Add(leftGO);

			UIEventListener.Get (leftGO).onClick = SelectCategoryTap;
		}

		// relayValue must be a valid category index; it picks the right-side tab, whose selection
		// lays out both tab rows and the category content.
		SelectCategoryTap(r_TapGroupList[(int)data.relayValue]);

		UIEventListener.Get (achievementButton).onClick = RecieveButton;
	}

	private void SetCategory(int category)
	{
		titleIconSprite.spriteName = charCategoryDataList[category].Category_Icon;
		mainSprite.spriteName = charCategoryDataList[category].Category_Image;
		nameLabel.text = charCategoryDataList[category].Category_Title;
		stotyLabel.text = TextInterpretor.LDStringParser.Format(charCategoryDataList[category].Category_String);

		// Old character icons are removed before the list is rebuilt for the new category.
		NGUITools.RemoveAllChild(characterListGrid.gameObject);

		charDataList.Clear();
		charDataList.AddRange(TableManager.GetCharListByCharacterCategory(charCategoryDataList[category].Category_Index));
		// Rows with EncAble 0 are dropped; index-- keeps the loop from skipping the row that
		// shifts into the removed slot.
		for(int index = 0; index < charDataList.Count; ++index)
		{
			if(charDataList[index].EncAble == 0)
			{
				charDataList.RemoveAt(index);
				index--;
			}
		}
		// Sorted ascending by EncSort, so a row with EncSort 2 comes before one with EncSort 5.
		charDataList.Sort (delegate(RowDataContainer.Char_List.DataSegment x, RowDataContainer.Char_List.DataSegment y) {
			return x.EncSort.CompareTo(y.EncSort);
		});
		for(int index = 0; index < charDataList.Count; ++index)
		{
			UnityEngine.GameObject charGO = NGUITools.AddChild(characterListGrid.gameObject, characterPref);

			// The player's character for this evolution group is passed with the row to build the
			// icon, and ExtraObjectScript keeps the row for the click handler.
			WELVAVEX.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charDataList[index].Evolution_Group_Index);

			charGO.GetComponent<Common_Character>().SetCollectionCharcterIcon(charDataList[index], character);

			charGO.GetComponent<ExtraObjectScript>().data = charDataList[index];
			UIEventListener.Get(charGO).onClick = SelectCharacterDetail;
		}

		// More than five characters pins the list left and shows the arrow; five or fewer are
		// centered with no arrow.
		if(charDataList.Count > 5)
		{
			characterListScroll.contentPivot = UIWidget.Pivot.Left;
			arrowSprite.SetActive(true);
		}
		else
		{
			characterListScroll.contentPivot = UIWidget.Pivot.Center;
			arrowSprite.SetActive(false);
		}

		// The grid is laid out before ResetPosition so the scroll view measures the new children.
		characterListGrid.Reposition();
		characterListScroll.ResetPosition();


		SetAchievementGroup();
	}

	/// <summary>
	/// Achievement type chosen for the current category; RecieveButton claims its ID.
	/// </summary>
	RowDataContainer.AchievementType.DataSegment achievementTypeData;

	private void SetAchievementGroup()
	{
		RowDataContainer.AchievementType.DataSegment[] achievementGroupList =
			Singleton<GameManager>.instance.AchievementManager.GetAchievementTypeList(3);

		if(achievementGroupList == null) return;

		for(int index = 0; index < achievementGroupList.Length; ++index)
		{
			// Type_Condition2 is one-based while selectIndex is zero-based, so category 0 matches
			// Type_Condition2 1. If several types match, each is displayed in turn and the last
			// stays on screen and in achievementTypeData.
			if(achievementGroupList[index].Type_Condition2 == selectIndex + 1)
			{
				achievementTypeData = achievementGroupList[index];
			    	SetAchievementReward(achievementGroupList[index].ID);
			}
		}
	}

	private void SetAchievementReward(int rewardIdx)
	{
	   	// Button, focus and progress label start hidden and the title is reset; only the branches
	   	// below turn them back on.
	   	achievementButton.SetActive(false);

		achievementFocusSprite.gameObject.SetActive(false);

		achievementMaxCountLabel.gameObject.SetActive(false);

		achievementNameLabel.text = TableManager.ParseUICode("Collection_UI_01");
		
		// Without a server record the achievement is treated as level 1.
		int achieveLevel = 1;

		WELVAVEX.Achievement achieve = Singleton<GameManager>.instance.NetdataManager.GetAchievement(rewardIdx);
		if(achieve != null)
		  achieveLevel = achieve.level;
		
		RowDataContainer.Achievement.DataSegment rowData = TableManager.GetAchievementByMstID (rewardIdx, achieveLevel);

		RowDataContainer.Reward.DataSegment[] rewardList = TableManager.GetRewardByRewardIndex(rowData.RewardID);

		if(rewardList == null)
			return;

		// When the table row found for the player's level has a lower Level than that level, the
		// achievement is shown as finished: grayed flag and the first reward marked as already
		// received.
		if(rowData.Level < achieveLevel)
		{
			achievementNameLabel.text = TableManager.ParseUICode("Daily_Quest_UI_6");
			achievementFlagSprite.isGray = true;

			SetRewardData(rewardList[0], true);
		}
		else
		{	    
			if(rowData != null)
			{
		  		  if (achieve != null)
				  {
					// Progress at or above the row's target shows the claim button; below it shows
					// a count such as "3  /  10", and with no server record "0 /  10".
					if (achieve.value >= rowData.Value)
					{
						achievementButton.SetActive (true);
						achievementFocusSprite.gameObject.SetActive(true);
						achievementButton.transform.FindChild ("Label").GetComponent<UILabel> ().text = TableManager.ParseUICode("Collection_UI_12");
					} 
				        else
				        {
						achievementMaxCountLabel.gameObject.SetActive(true);
						achievementMaxCountLabel.text = achieve.value + "  /  " + rowData.Value;
				        }
				  }
				  else
				  {
						achievementMaxCountLabel.gameObject.SetActive(true);
						achievementMaxCountLabel.text = "0 /  " + rowData.Value;
				  }
			}

			SetRewardData(rewardList[0]);
		}
	}

	private void SetRewardData(RowDataContainer.Reward.DataSegment rewardData, bool isAlreadyGet = false)
	{
		// Any earlier reward icon is cleared so the root holds exactly one item.
		NGUITools.RemoveAllChild(achievementItemRoot);
		UnityEngine.GameObject go = NGUITools.AddChild(achievementItemRoot, Common_ItemObj);

		go.GetComponent<Common_Item>().SetCurrency(rewardData.Type, (int)rewardData.Count, rewardData.Value, ICON_SPRITE_SIZE.MEDIUM_SPRITE, true, true, isAlreadyGet);
	        go.transform.localScale = UnityEngine.Vector2.one * 0.8f;
			UIEventListener.Get(go).onPress = Common_Item.AssetInfoOnPress;
	}

	private void SelectCharacterDetail(UnityEngine.GameObject go)
	{
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

		RowDataContainer.Char_List.DataSegment char_List = (RowDataContainer.Char_List.DataSegment)go.GetComponent<ExtraObjectScript>().data;

		// A row with evolution group 0 opens nothing and only flashes the coming-soon notice.
		if(char_List.Evolution_Group_Index != 0)
		{
			// Zero-group rows are removed from charDataList itself, so the detail panel gets the
			// trimmed list and the clicked row's index within it; the list stays trimmed until
			// SetCategory rebuilds it.
			for(int index = 0; index < charDataList.Count; ++index)
			{
				if(charDataList[index].Evolution_Group_Index == 0)
				{
					charDataList.RemoveAt(index);
					index--;
				}
			}

			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COLLECTION_DETAIL_PANEL, new BaseUIRelayData(UI_PANEL.COLLECTION_DETAIL_PANEL, charDataList.IndexOf((RowDataContainer.Char_List.DataSegment)go.GetComponent<ExtraObjectScript>().data), charDataList));

		}
		else
		{
			// Shown at full alpha, faded out after a one second delay, and deactivated when the
			// fade ends.
			comingSoonGroup.SetActive(true);
			comingSoonGroup.GetComponent<UISprite>().alpha = 1.0f; 
			CUSTOM_ANIMATION_DATA animationData = new CUSTOM_ANIMATION_DATA();
			animationData.delayTime = 1.0f;
			UIDirectionManager.SetAnimation(comingSoonGroup, UIDirectionManager.ANIMAIONTYPE.FADE_OUT, delegate() {
				comingSoonGroup.SetActive(false);
			}, animationData);
		}		
	}

	private void SelectCategoryTap(UnityEngine.GameObject go)
	{
		if(selectIndex == int.Parse(go.name))return;

		selectIndex = int.Parse(go.name);

		// Records the selected index with the UI manager under COLLECTION_PANEL.
		Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.COLLECTION_PANEL, selectIndex);

		// Right tabs show categories after the selection and left tabs those before it, so the
		// selected one is hidden on both sides. With four categories and selection 1, the left row
		// shows 0 and the right row shows 2 and 3.
		for(int index = 0; index < r_TapGroupList.Count; ++index)
		{
			r_TapGroupList[index].SetActive(index > selectIndex);
		}

		r_TapGroup.Reposition();

		for(int index = 0; index < l_TapGroupList.Count; ++index)
		{
			l_TapGroupList[index].SetActive(index < selectIndex);
		}

		l_TapGroup.Reposition();

		SetCategory(selectIndex);
	}

	public void SelectLeftSlot()
	{
		// Shifts the content one cell right, clamped to bounds.size.x/2 - viewWidth/2 - cellWidth;
		// with bounds 1000, view 500 and cell 100, a target of 180 becomes 150.
		UnityEngine.Vector3 charScrollPos = Variable.GetVector3(characterListScroll.transform.localPosition.x + characterListGrid.cellWidth, characterListScroll.transform.localPosition.y, characterListScroll.transform.localPosition.z);

		if(charScrollPos.x > characterListScroll.bounds.size.x / 2.0f - characterListScroll.panel.GetViewSize().x/2.0f - characterListGrid.cellWidth)
			charScrollPos = Variable.GetVector3( characterListScroll.bounds.size.x / 2.0f - characterListScroll.panel.GetViewSize().x/2.0f - characterListGrid.cellWidth, characterListScroll.transform.localPosition.y,  characterListScroll.transform.localPosition.z);

		// SpringPanel animates toward the target at strength 13, then its strength is set to 8.
		SpringPanel.Begin(characterListScroll.gameObject, charScrollPos, 13f).strength = 8f;
	}

	public void SelectRightSlot()
	{
		// Shifts the content one cell left, clamped to -viewWidth/2 + cellWidth; with view 500 and
		// cell 100 the target cannot go below -150.
		UnityEngine.Vector3 charScrollPos = Variable.GetVector3(characterListScroll.transform.localPosition.x - characterListGrid.cellWidth, characterListScroll.transform.localPosition.y, characterListScroll.transform.localPosition.z);

		if(charScrollPos.x < -characterListScroll.panel.GetViewSize().x/2.0f + characterListGrid.cellWidth)
			charScrollPos = Variable.GetVector3(-characterListScroll.panel.GetViewSize().x/2.0f + characterListGrid.cellWidth, characterListScroll.transform.localPosition.y, characterListScroll.transform.localPosition.z);

		SpringPanel.Begin(characterListScroll.gameObject, charScrollPos, 13f).strength = 8f;
	}

	/// <summary>
	/// Rebuilds the per-group achievement list, then redraws the achievement for the current
	/// category.
	/// </summary>
	private void RefreshAchievementList()
	{
		RefreshView ();

		SetAchievementGroup();
	}

 	private static System.Comparison<RowDataContainer.Char_List.DataSegment> ach;
 
	private void RefreshView()
	{
		AchieveList.Clear ();
		AchieveList.AddRange (Singleton<GameManager>.instance.AchievementManager.GetAchievementTypeList (3));

		int achieveLevel = 1;

		// Each pair sharing an AchivGroup is cut to one entry: an entry whose server level is
		// above its table row's Level goes first, otherwise the higher ID goes. Removing first
		// uses first-- and break so the row moved into its slot is checked next; removing second
		// uses second-- so the inner loop stays in place.
		for (int first = 0; first < AchieveList.Count; first++)
		{
			achieveLevel = 1;
			// 업적 값 가져오기
			WELVAVEX.Achievement firstAchieve = (WELVAVEX.Achievement)Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchieveList[first].ID);
			if (firstAchieve != null)
				achieveLevel = firstAchieve.level;

			RowDataContainer.Achievement.DataSegment firstRow = TableManager.GetAchievementByMstID (AchieveList [first].ID, achieveLevel);

			for (int second  = 0; second < AchieveList.Count; second ++)
			{
				if (first == second)
					continue;
				

				achieveLevel = 1;
				// 업적 값 가져오기
				WELVAVEX.Achievement secondAchieve = (WELVAVEX.Achievement)Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchieveList[second].ID);
				if (secondAchieve != null)
					achieveLevel = secondAchieve.level;

				RowDataContainer.Achievement.DataSegment secondRow = TableManager.GetAchievementByMstID (AchieveList [second].ID, achieveLevel);

				if (AchieveList [first].AchivGroup == AchieveList [second].AchivGroup)
				{
					if (firstAchieve != null && firstAchieve.level > firstRow.Level)
					{
						AchieveList.RemoveAt (first);
						first--;
						break;
					} 
					else if (secondAchieve != null && secondAchieve.level > secondRow.Level)
					{
						AchieveList.RemoveAt (second);
						second--;
					}
					else 
					{
						if (AchieveList[first].ID < AchieveList[second].ID)
						{
							AchieveList.RemoveAt (second);
							second--;
						} else
						{
							AchieveList.RemoveAt (first);
							first--;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Claims the reward for the type last chosen by SetAchievementGroup.
	/// </summary>
	public void RecieveButton(UnityEngine.GameObject go)
	{
		Singleton<GameManager>.instance.AchievementManager.RewardAchievement(achievementTypeData.ID);
	}

	public override void Hide()
	{
		base.Hide();

		EventListener.RemoveEvent (RefreshAchievementList);
	}
}
