/*
 * Adapts the shared in-game panel for a mode that shows a countdown and a step counter instead of
 * a stage name and minimap. InitInGameUI hides the stage name, the clock visuals, the minimap and
 * the step group. Each SetClearTime call then reads the remaining seconds and the index from
 * GamedataManager, redraws the timer, and reveals the step group once the index passes 1. The
 * minimap overrides are empty, so base calls to them do nothing here.
 */
using System;
using UnityEngine;

public class ImmortalInGameUI : BaseInGameUI
{
	#region Punction member functions..
	#region Initialize functions..
	public override void InitInGameUI(BaseGamePanel _panel)
	{
		// 베이스 인게임 UI 초기화
		base.InitInGameUI(_panel);

		// 스테이지 이름 숨기기
		panel.stageNameLabel.text = string.Empty;

		// 인게임 시간 숨기기
		panel.clearTimeBgSprite.gameObject.SetActive(false);
		panel.clearTimeSandClock.gameObject.SetActive(false);

		panel.MiniMapGroup.SetActive(false);
		panel.stepGroup.SetActive(false);
	}
	#endregion

	#region InGame UI Update..
	public override void SetMiniMap(int LinkCount) { }

	public override void MoveMiniMap(int MoveLink) { }

	public override void SetClearTime()
	{
		int LeftPlayTime = (int)Singleton<GameManager>.instance.GamedataManager.GetLeftPlayTimeSecond();
		
		// At 10 seconds or fewer, the background and sand clock appear and the label turns red.
		// Above that they are hidden and the label is white. Both branches format the text the
		// same way.
		if (LeftPlayTime <= 10)
		{
			panel.clearTimeBgSprite.gameObject.SetActive(true);
			panel.clearTimeSandClock.gameObject.SetActive(true);

			// 색상 붉게
			panel.clearTimeLabel.color = Color.red;
			// TimeSpan splits the seconds into hours, minutes and seconds; for example, 75 seconds
			// prints as "00:01:15".
			TimeSpan timeSpan = new TimeSpan(0, 0, LeftPlayTime);
			panel.clearTimeLabel.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
		}
		else
		{
			panel.clearTimeBgSprite.gameObject.SetActive(false);
			panel.clearTimeSandClock.gameObject.SetActive(false);

			// 색상 하얗게
			panel.clearTimeLabel.color = Color.white;
			TimeSpan timeSpan = new TimeSpan(0, 0, LeftPlayTime);
			panel.clearTimeLabel.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
		}

		// The step group is only ever switched on here, never off, and only once the index minus
		// one is positive, that is, at index 2 or more.
		if (Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() - 1 > 0)
		{
			if (panel.stepGroup.activeSelf == false)
			{
				panel.stepGroup.SetActive(true);
			}
		}

		// The label shows the index minus one, except that index 0 shows "1". For example, index 3
		// shows "2".
		panel.stepLabel.text = Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() != 0 ? (Singleton<GameManager>.instance.GamedataManager.GetImmortalIndex() - 1).ToString() : "1";
	}
	#endregion
	#endregion
}
