using UnityEngine;

/// <summary>
/// Page about one owned jewel tree (relay data is the tree's table index): its level and how
/// many jewels it holds.
/// </summary>
public class JewelTreeInfoPanel : BasePanel
{
	public UILabel levelLabel;
	public UILabel countLabel;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		WELVAVEX.JewelTree kTreeInfo = Singleton<GameManager>.instance.NetdataManager.GetJewelTreeInfo((int)data.relayValue);
		levelLabel.text = kTreeInfo != null ? "Lv. " + kTreeInfo.level.ToString() : string.Empty;
		countLabel.text = kTreeInfo != null ? kTreeInfo.count.ToString() : "0";
	}
}
