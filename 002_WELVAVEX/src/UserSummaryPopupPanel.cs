using UnityEngine;

/// <summary>
/// Another player's profile (relay data is a WELVAVEX.UserSummary): nickname, account level and
/// guild.
/// </summary>
public class UserSummaryPopupPanel : BasePanel
{
	public UILabel nickLabel;
	public UILabel levelLabel;
	public UILabel guildLabel;
	public GameObject closeButton;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		WELVAVEX.UserSummary kSummary = data.relayValue as WELVAVEX.UserSummary;
		nickLabel.text = kSummary.nick;
		levelLabel.text = "Lv. " + kSummary.level.ToString();
		guildLabel.text = kSummary.clan != null ? kSummary.clan.name : string.Empty;

		UIEventListener.Get(closeButton).onClick = (go) => { CloseClick(); };
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
