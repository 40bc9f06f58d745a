/*
 * Shows a short popup for one achievement. Init reads the achievement index from the relay data,
 * SetPopup fills DescLabel from the table row at the player's current level, and SelectMove opens
 * the full achievement panel.
 */
using UnityEngine;
using WELVAVEX;
using TextInterpretor;

public class AchievementCompletePanel : BasePanel
{
	public UILabel DescLabel;

	int AchievementIdx;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		AchievementIdx = (int)data.relayValue;
		
		SetPopup();
	}

	public void SetPopup()
	{
		Achievement achievementInfo = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchievementIdx);

		var achievementData = TableManager.GetAchievementByMstID(achievementInfo.idx, achievementInfo.level);
		DescLabel.text = LDStringParser.Format(achievementData.PopupString, new object[0]);
	}

	public void SelectMove()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL);
	}
}
