/*
 * Sets up the in-game UI for PvP. On init, the SkillDirection preference is saved and then forced
 * to 1; OnDestroy writes the saved value back. The top-right area shows view, chat and pause and
 * hides auto, total points and skip. The bottom-left area hides direction and replay skip and
 * shows speed only if content 1002 is open. The minimap overrides are empty, so no minimap is
 * built or moved.
 */
using UnityEngine;

public class PvPInGameUI : BaseInGameUI
{
	#region member variable declare
	
	/// <summary>
	/// True when SkillDirection was 1 before the match; written back in OnDestroy.
	/// </summary>
	protected bool bSavedDirectionStatus = false;
	
	#endregion
	
	#region Overrides
	
	public override void InitInGameUI(BaseGamePanel _panel)
	{
		base.InitInGameUI(_panel);
		
		// This must be read before the SetPlayerPref call below, or the saved state would always
		// be 1.
		bSavedDirectionStatus
			= Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1) == 1;
		
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", 1);
	}
	
	protected override void InitTopRightButton()
	{
		panel.viewButton.SetActive(true);
		
		panel.chatButton.SetActive(true);   //pvp
		panel.autoButton.SetActive(false);
		panel.TotalPointGroup.SetActive(false);
		panel.SkipButton.SetActive(false);
		
		// Event Listeners
		UIEventListener.Get(panel.viewButton).onClick = SeletViewButton;
		UIEventListener.Get(panel.chatButton).onClick = SelectChatButton;
		UIEventListener.Get(panel.pauseButton).onClick = SelectPauseButton;
		
		// Enum.Parse throws if the stored string is not a CameraModeType member name. The default
		// is "AUTO".
		LDCameraController.CameraModeType eCameraModeType = (LDCameraController.CameraModeType)System.Enum.Parse(typeof(LDCameraController.CameraModeType), PlayerPrefs.GetString("CameraType", "AUTO"));
		SetCameraModeViewType(eCameraModeType);
		
		panel.pauseButton.SetActive(true);
		// This overrides the earlier SetActive(true) on the chat button with the tutorial check.
		panel.chatButton.SetActive(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.INGAME_PAUSE_BUTTON, false));
		
		// Forces the grid to lay out again after the visibility changes above.
		panel.TopRightGrid.repositionNow = true;
	}
	
	protected override void InitBottomLeftButton()
	{
		panel.DirectionButton.SetActive(false);
		
		// If content 1002 is not open, the speed is forced to 0 and timeScale to 1. Otherwise
		// timeScale comes from the table: GAMEPLAY_SPEED_1 when the stored speed is 0,
		// GAMEPLAY_SPEED_2 for any other value.
		if( false == ContentOpenManager.IsUseableContennt(1002, false) )
		{
			panel.speedButton.SetActive(false);
			// forcibly set game speed to normal at start in-game
			Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1.0f;
		}
		else
		{
			panel.speedButton.SetActive(true);
			Time.timeScale = Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() == 0 
				? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value
					: TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value;
		}
		
		// A stored 0 shows OFF; any other value shows ON.
		int nValue = Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1);
		
		if(nValue == 0)
			panel.DirectionOnOffLabel.text = "OFF";
		else
			panel.DirectionOnOffLabel.text = "ON";
		
		panel.replaySkipButton.SetActive(false);
		
		UIEventListener.Get(panel.DirectionButton).onClick = SelectDirectionOnOffButton;
		UIEventListener.Get(panel.speedButton).onClick = SelectGameSpeedButton;
		UIEventListener.Get(panel.replaySkipButton).onClick = SelectSkipReplayButton;
		
		UpdateGameSpeedButton();
		
		panel.BottomLeftGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Left empty so PvP builds no minimap.
	/// </summary>
	public override void SetMiniMap(int LinkCount)
	{
		
	}
	
	public override void MoveMiniMap(int MoveLink) 
	{
		
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		// Restore the state
		if(Singleton<GameManager>.HasReferences())
			Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", bSavedDirectionStatus == true ? 1 : 0);
	}
	#endregion
}
