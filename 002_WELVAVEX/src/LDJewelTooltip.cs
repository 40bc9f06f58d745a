/// <summary>
/// A jewel (Params[0], a WELVAVEX.Jewel): its name and main stat at its level.
/// </summary>
public class LDJewelTooltip : LDBaseTooltip
{
	public UILabel nameLabel;
	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		WELVAVEX.Jewel kJewel = Params[0] as WELVAVEX.Jewel;
		nameLabel.text = Util.GetJewelName(kJewel);
		RowDataContainer.JewelStatus.DataSegment kStatus = TableManager.GetJewelStatusByIndex(kJewel.idx);
		descLabel.text = kStatus != null ? Util.GetJeweDataMainString(kStatus.Main_Status, kJewel.idx, kJewel.level) : string.Empty;
	}
}
