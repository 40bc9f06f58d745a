/*
 * Sets up the in-game UI for weekly dungeons. The help label text is chosen by the last selected
 * stage's Level_Theme, and the game speed is forced to normal when GAMEPLAY_ONOFF is 0.
 */
using UnityEngine;

public class WeeklyDungeonInGameUI : BaseInGameUI
{
	protected override void InitTopCenter()
    {
		base.InitTopCenter();
		
		panel.HelpMessageLabel.text = string.Empty;
		// Themes 3, 2 and 1 map to three different help texts; any other theme leaves the label
		// empty.
		switch(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Level_Theme)
		{
		case 3:
			panel.HelpMessageLabel.text = TableManager.ParseUICode("Weekly_Stage_01", true);
			break;
		case 2:
			panel.HelpMessageLabel.text = TableManager.ParseUICode("Weekly_Stage_02", true);
			break;
		case 1:
			panel.HelpMessageLabel.text = TableManager.ParseUICode("Weekly_Stage_03", true);
			break;
		}
	}
	
	protected override void InitBottomLeftButton()
	{
		base.InitBottomLeftButton();
		
		// 100% Off시 강제로 끄도록
		if((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0 )
		{
			// forcibly set game speed to normal at start in-game
			Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1.0f;
		}
		
		UpdateGameSpeedButton();
	}
}
