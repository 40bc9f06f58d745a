/*
 * Pages through notices supplied by PluginManager, starting at index 0 on each Init. SetNotice
 * hides the panel when no notice exists at the current index. It skips ahead when the notice's day
 * equals today's day of year, and otherwise clears the check mark and loads the image. The check
 * button toggles a per-notice day flag, the left button opens the notice URL, and the right button
 * moves to the next notice or hides the panel.
 */
using UnityEngine;
using WELVAVEX;

public class NoticePopupPanel : BasePanel
{
	public GameObject UrlTexture;
	public GameObject CheckSprite;

	private int currentIndex;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		Singleton<GameManager>.instance.PluginManager.IsShowNotice = false;

		currentIndex = 0;
		SetNotice();
	}

	private void SetNotice()
	{
		WelmezaNoticeInfo info = Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(currentIndex);

		if(info == null)
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.NOTICE_POPUP_PANEL);
			return;
		}

		// Skipping moves through RightButtonClicked, which increments the index and calls
		// SetNotice again.
		if(info.day == System.DateTime.Now.DayOfYear)
		{
			RightButtonClicked();
			return;
		}

		CheckSprite.SetActive(false);

		Singleton<GameManager>.instance.UIManager.DownloadTexture(UrlTexture, info.imagePath);
	}

	public override void OnEscape()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.NOTICE_POPUP_PANEL);
	}

	public void CheckButtonClicked()
	{
		Debug.Log("CheckButtonClicked  : " + !CheckSprite.activeSelf);

		CheckSprite.SetActive(!CheckSprite.activeSelf);
		// Passes the new check state for the notice at the current index.
		Singleton<GameManager>.instance.PluginManager.SetWelmezaNoticeInfoDay(currentIndex, CheckSprite.activeSelf);
	}

	public void LeftButtonClicked()
	{
		WelmezaNoticeInfo info = Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(currentIndex);

		if(info != null)
		{
			Application.OpenURL(info.url);
		}
	}

	public void RightButtonClicked()
	{
		++currentIndex;

		WelmezaNoticeInfo info = Singleton<GameManager>.instance.PluginManager.GetWelmezaNoticeInfo(currentIndex);

		if(info != null)
		{
			SetNotice();
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.NOTICE_POPUP_PANEL);
		}
	}
}
