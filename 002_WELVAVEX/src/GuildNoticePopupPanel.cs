/*
 * Lets the clan notice be edited in a text input and sent to the game server. OnSubmit cuts the
 * input to the GUILD_NOTICE_LENGTH limit, and SelectOk filters prohibited words and sends the
 * notice. SetClanNoticeAck writes the same filtered text into the cached clan data and the main
 * panel's label, then hides this popup.
 */
using UnityEngine;

public class GuildNoticePopupPanel : BasePanel {
	
	public UIInput input;
	
	private string notice;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		ShowPanel();
	}
	
	public override void OnEscape()
	{
		CloseClick();
	}
		
	void ShowPanel()
	{
		
	}
	
	public void OnSubmit()
	{
		// Example: with a limit of 40, a 50-character input is cut to its first 40 characters.
		// Only OnSubmit applies this limit; SelectOk does not.
		if(input.value.Length > (int)TableManager.GetFixCByParameter("GUILD_NOTICE_LENGTH").Value)
		{
			input.value = input.value.Substring(0, (int)TableManager.GetFixCByParameter("GUILD_NOTICE_LENGTH").Value);
		}
	}
	
	public void SelectOk()
	{
		if(input.value.Length == 0)
			return;
		
		// Kept in a field because SetClanNoticeAck ignores its response and applies this stored
		// filtered value, not the raw input.
		notice = TableManager.ParseProhibitByApply(input.value, (int)WELVAVEX.Constant.eApplyType.eCLAN_NOTICE);

		WELVAVEX.EFClanNoticeSet.Req packet = new WELVAVEX.EFClanNoticeSet.Req();
		packet.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		packet.notice = notice;
		packet.SetCallBack(SetClanNoticeAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, packet);
	}

	//길드장 - 공지사항 수정
	void SetClanNoticeAck(string data)
	{
		Singleton<GameManager>.instance.NetdataManager.GetClan().notice = notice;
		
		GuildMainPanel guildMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>( );
		if(guildMainPanel != null)
		{
			guildMainPanel.noticeLabel.text = notice;
		}
		
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
	}
	
	public void SelectCancel()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
	}
}
