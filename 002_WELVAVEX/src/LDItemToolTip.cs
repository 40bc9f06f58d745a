/// <summary>
/// A currency or item: Params are { int currency type, value }, shown with the currency table's
/// tooltip text.
/// </summary>
public class LDItemToolTip : LDBaseTooltip
{
	public UILabel nameLabel;
	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		int iCurrencyType = System.Convert.ToInt32(Params[0]);
		long lValue = System.Convert.ToInt64(Params[1]);
		nameLabel.text = Util.GetCurrencyName(iCurrencyType, lValue);
		descLabel.text = Util.GetCurrencyDesc(iCurrencyType, lValue);
	}
}
