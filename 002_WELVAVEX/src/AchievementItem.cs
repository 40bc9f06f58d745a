/*
 * Fills one reusable row of the achievement list from three sources: a type record, the player's
 * saved progress and the table row for that level. SetAchievement decides which of the quick-move
 * button, the reward buttons or the completed group is visible, and renames the GameObject with a
 * state prefix. SelectQuick and SelectReward act on the type record it stored, so SetAchievement
 * must run before either button works.
 */
using System;
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel DescLabel;
	public UILabel ProgressLabel;
	public UILabel LevelLabel;
	public UISprite RewardIcon;
	public UILabel RewardCountLabel;

	public GameObject RewardButton;
	public GameObject QuickButton;
	public GameObject RewardButtonOver;
	public UILabel RewardButtonLabel;
	public UILabel QuickButtonLabel;
	public GameObject CompleteGroup;

	/// <summary>
	/// Replaced on every SetAchievement call, because the list panel reuses this row for other
	/// achievements; the button handlers read it.
	/// </summary>
	RowDataContainer.AchievementType.DataSegment achievementTypeData;
	void Awake()
	{
		RewardButtonLabel.text = TableManager.ParseUICode("Achievement_UI_12", true);
		QuickButtonLabel.text = TableManager.ParseUICode("Achievement_UI_9", true);
	}

	public void SetAchievement(RowDataContainer.AchievementType.DataSegment NewAchievementTypeData)
	{
		achievementTypeData = NewAchievementTypeData;
		
		// A player with no saved record is shown at level 1.
		int level = 1;

		// In the custom format "20000" the leading 2 is copied literally and the zeros are digit
		// placeholders, so ID 57 gives "20057". The prefix changes to 1 when the reward can be
		// claimed and to 9 when the achievement is completed.
		gameObject.name = string.Format("{0:20000}", achievementTypeData.ID);
		WELVAVEX.Achievement achievementInfo = Singleton<GameManager>.instance.NetdataManager.GetAchievement(achievementTypeData.ID);
		if(achievementInfo != null)
		{
			level = achievementInfo.level;
		}

		var achievementData = TableManager.GetAchievementByMstID(achievementTypeData.ID, level);
		
		// Every state widget is hidden first so a reused row does not keep the previous
		// achievement's buttons.
		RewardButton.SetActive(false);
		RewardButtonOver.SetActive(false);
		QuickButton.SetActive(false);
		CompleteGroup.SetActive(false);
		// A table row whose Level is below the player's saved level is treated as finished, so the
		// completed group is shown.
		if(achievementData != null && achievementData.Level < level)
		{
			CompleteGroup.SetActive(true);
			gameObject.name = string.Format("{0:90000}", achievementTypeData.ID);
		}
		
		TitleLabel.text = LDStringWrapper.ParseAchievementString(achievementTypeData.Description, achievementTypeData);
		
		if(achievementData != null)
		{
			LevelLabel.text = achievementData.Level.ToString();
			DescLabel.text = LDStringWrapper.ParseAchievementString(achievementData.Description, achievementTypeData);
			
			if(achievementInfo != null)
			{
				ProgressLabel.text = achievementInfo.value + " / " + achievementData.Value;
				// Progress below the target shows the quick-move button, greyed and unclickable
				// when the type has no direction; for example 3 / 10 shows it, while 10 / 10 shows
				// the reward buttons unless the row is already completed.
				if(achievementInfo.value < achievementData.Value)
				{
					QuickButton.SetActive(true);
					if(achievementTypeData.DirectionType == (int)QUICK_DIRECTION_TYPE.TYPE_NONE)
					{
						QuickButton.collider.enabled = false;
						QuickButton.GetComponent<UIButton>().EnableColor(false);
					}
					else
					{
						QuickButton.collider.enabled = true;
						QuickButton.GetComponent<UIButton>().EnableColor(true);
					}
				}
				else
				{
					if(CompleteGroup.activeSelf == false)
					{
						gameObject.name = string.Format("{0:10000}", achievementTypeData.ID);
						RewardButton.SetActive(true);
						RewardButtonOver.SetActive(true);
					}
				}
			}
			else
			{
				ProgressLabel.text = "0" + " / " + achievementData.Value;
				QuickButton.SetActive(true);
				if(achievementTypeData.DirectionType == (int)QUICK_DIRECTION_TYPE.TYPE_NONE)
				{
					QuickButton.collider.enabled = false;
					QuickButton.GetComponent<UIButton>().EnableColor(false);
				}
				else
				{
					QuickButton.collider.enabled = true;
					QuickButton.GetComponent<UIButton>().EnableColor(true);
				}
			}

			RowDataContainer.Reward.DataSegment[] rewardData = TableManager.GetRewardByRewardIndex(achievementData.RewardID);
			if(rewardData != null)
			{
				// Only the first reward entry appears on the row.
				Singleton<GameManager>.instance.UIManager.SetIcon(RewardIcon, Util.GetCurrencyIconSpriteName((int)rewardData[0].Type, rewardData[0].Value, ICON_SPRITE_SIZE.SMALL_SPRITE));
				RewardCountLabel.text = "X " + rewardData[0].Count;
			}
		}
		else
		{
			// With no table row for this level, the row shows dashes and is marked completed.
			DescLabel.text = "-";
			ProgressLabel.text = "-";
			
			CompleteGroup.SetActive(true);
			gameObject.name = string.Format("{0:90000}", achievementTypeData.ID);
		}
	}

	public void SelectQuick()
	{
		Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)achievementTypeData.DirectionType, achievementTypeData.DirectionValue, achievementTypeData.DirectionValue2);
	}

	public void SelectReward()
	{
		Singleton<GameManager>.instance.AchievementManager.RewardAchievement(achievementTypeData.ID);
	}
}
