/*
 * Adjusts the regular stage's bottom-left buttons from the stage record, VIP data and table
 * switches. It decides whether pressing auto shows a tooltip, and whether the speed is reset and
 * the speed button's click is swapped for a tooltip. SpeedOnPress and AutoOnPress show a tooltip
 * sized to the button's background sprite on press.
 */
using UnityEngine;

public class NormalInGameUI : BaseInGameUI
{
	#region Punction member functions..
	#region Initialize functions..
	protected override void InitBottomLeftButton()
	{
		// 베이스 하단 좌측 버튼들 설정
		base.InitBottomLeftButton();

			// Looks up the player's record for the last selected dungeon and stage order; a null
			// record is treated as no stars below.
			WELVAVEX.Dungeon.Stage CurStageData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder);

			// When the VIP data has Auto_Battle 0 and the stage has fewer than 3 stars, pressing
			// auto shows a tooltip.
			if (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == 0)
			{
				if (CurStageData == null || CurStageData.stars < 3)
				{
					UIEventListener.Get(panel.autoButton).onPress = AutoOnPress;
				}
			}
			// GAMEPLAY_ONOFF 0 forces speed setting 0 and timeScale 1. Otherwise, with
			// AUTOBATTLE_OPEN_TYPE 1, a stage with no star yet gets its speed reset, except in
			// dungeon mode 3101.
			if ((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
			{
				Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
				Time.timeScale = 1.0f;
			}
			else if (TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_TYPE").Value == 1)
			{
				if (CurStageData == null || CurStageData.stars < 1)
				{
					if (Singleton<GameManager>.instance.GamedataManager.GetGameData().dungeonMode != 3101)
					{
						Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
						// A nonzero speed picks GAMEPLAY_SPEED_2 as timeScale; zero picks
						// GAMEPLAY_SPEED_1.
						Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0 ?
											TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value :
											TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value;
						// The speed button loses its click handler, and pressing it shows the
						// speed tooltip.
						UIEventListener.Get(panel.speedButton).onClick = null;
						UIEventListener.Get(panel.speedButton).onPress = SpeedOnPress;
					}
				}
			}
			// This runs on every path, so the button reflects whatever speed the branches left.
			UpdateGameSpeedButton();
	}
	#endregion

	#region Auto, GameSpeed..
	public void SpeedOnPress(GameObject go, bool State)
	{
		if (State)
		{
			UISprite Icon = go.transform.FindChild("BackGroup/background").GetComponent<UISprite>();

			// 툴팁 생성
			float fWidth;
			float fHeight;

			// The tooltip size is the sprite's local size times its scale; for example, 80x40 at
			// scale 1.5 gives 120x60.
			fWidth = Icon.localSize.x * Icon.transform.localScale.x;
			fHeight = Icon.localSize.y * Icon.transform.localScale.y;
			Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, Icon.transform, Variable.GetVector3(fWidth, fHeight, 1.0f), TableManager.ParseUICode("SpeedPlay_Tooltip")
				);
		}
	}
	public void AutoOnPress(GameObject go, bool State)
	{
		// Releasing does nothing; the tooltip appears only on press. The sprite path here is
		// "background", while the speed button's is "BackGroup/background".
		if (!State)
		{
		}
		else
		{
			UISprite Icon = go.transform.FindChild("background").GetComponent<UISprite>();

			// 툴팁 생성
			float fWidth;
			float fHeight;

			fWidth = Icon.localSize.x * Icon.transform.localScale.x;
			fHeight = Icon.localSize.y * Icon.transform.localScale.y;
			Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, Icon.transform, Variable.GetVector3(fWidth, fHeight, 1.0f), TableManager.ParseUICode("Autoplay_Tooltip")
				);
		}
	}
	#endregion
	#endregion
}
