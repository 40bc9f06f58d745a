/*
 * In-game HUD variants for specific modes, built on BaseInGameUI. Each overrides init hooks to
 * show a point counter, limit a boss banner to one showing, or lock the speed and auto buttons,
 * based on config table values and the player's stage progress.
 */
using UnityEngine;
using WELVAVEX;

#region Extension
public class FriendBossInGameUI : BaseInGameUI
{
	public FriendBossInGameUI()
	{
	}
	protected override void InitTopRightButton()
	{
		base.InitTopRightButton();
		// The point counter is shown starting at zero, followed by a table-driven suffix.
		panel.TotalPointGroup.SetActive(true);
		panel.TotalPointLabel.text = "0" + TableManager.ParseUICode("PVP_UI_26");
	}

	protected override void InitBottomLeftButton()
	{
		base.InitBottomLeftButton();
		//speed 버튼 listener
		if (TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
		{
			// A GAMEPLAY_ONOFF value of 0 forces speed index 0 and a timeScale of 1 before the
			// button is refreshed.
			Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1;
		}
		UpdateGameSpeedButton();
	}
}

public class GuildInGameUI : BaseInGameUI
{
	public GuildInGameUI()
	{
	}
	public override void InitInGameUI(BaseGamePanel _panel)
	{
		base.InitInGameUI(_panel);
	}
	/// <summary>
	/// Counts banner showings so ShowBossAppear reaches the base method only the first time per
	/// instance.
	/// </summary>
	private int ShowBossAppearCount = 0;
	protected override void InitTopRightButton()
	{
		base.InitTopRightButton();
		panel.TotalPointGroup.SetActive(true);
		panel.TotalPointLabel.text = "0" + TableManager.ParseUICode("PVP_UI_26");
	}
	public override void ShowBossAppear()
	{
		if (ShowBossAppearCount > 0)
			return;
		base.ShowBossAppear();
		ShowBossAppearCount++;
	}
}

public class HeroInGameUI : BaseInGameUI
{
	public HeroInGameUI()
	{
	}
	protected override void InitBottomLeftButton()
	{
		base.InitBottomLeftButton();
		//speed 버튼 listener
		Tower.Stage NextStage = Singleton<GameManager>.instance.NetdataManager.GetTowerStageByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID,Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
        // When the VIP tier has no auto battle and the stage is missing or below 3 stars, pressing
        // the auto button shows a tooltip.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == 0)
        {
            if (NextStage == null || NextStage.stars < 3)
				UIEventListener.Get(panel.autoButton).onPress = AutoOnPress;
		}

		if (TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
		{
			Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1;
		}
		else
		{
			// With AUTOBATTLE_OPEN_TYPE 1 and a stage not yet cleared with a star, speed resets to
			// index 0, timeScale is taken from GAMEPLAY_SPEED_2 for a nonzero stored speed or
			// GAMEPLAY_SPEED_1 otherwise, and the button's click handler is replaced by a press
			// tooltip.
			if (TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_TYPE").Value == 1)
			{
				if (NextStage == null || NextStage.stars < 1)
				{
					Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
					Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0 ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value;
					UIEventListener.Get(panel.speedButton).onClick = null;
					UIEventListener.Get(panel.speedButton).onPress = SpeedOnPress;
				}
			}
		}

		UpdateGameSpeedButton();
	}

	//controll 버튼
	public void SpeedOnPress(GameObject go, bool State)
	{
		// Acts on press-down only; the tooltip's anchor size is the background sprite's size times
		// its local scale.
		if (State == false)
			return;

		UISprite bg = go.transform.FindChild("BackGroup/background").GetComponent<UISprite>();
		float width, height;
		Vector2 localSizeTemp = bg.localSize;
		width = localSizeTemp.x * bg.transform.localScale.x;
		height = bg.localSize.y * bg.transform.localScale.y;
		Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, bg.transform, Variable.GetVector3(width, height, 1f), TableManager.ParseUICode("SpeedPlay_Tooltip"));
	}

	//controll 버튼
	public void AutoOnPress(GameObject go, bool State)
	{
		if (State == false)
			return;

		// Same as SpeedOnPress, except the background sprite is a direct child of the button.
		UISprite bg = go.transform.FindChild("background").GetComponent<UISprite>();
		float width, height;
		Vector2 localSizeTemp = bg.localSize;
		width = localSizeTemp.x * bg.transform.localScale.x;
		height = bg.localSize.y * bg.transform.localScale.y;
		Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, bg.transform, Variable.GetVector3(width, height, 1f), TableManager.ParseUICode("Autoplay_Tooltip"));
	}
}
#endregion
