/// <summary>
/// Shows Params[0] as the title and Params[1], wrapped in a colour tag pair, as the description;
/// both must be strings.
/// </summary>
public class LDToDoTooltip : LDBaseTooltip
{
	public UILabel titleLabel;

	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		titleLabel.text = (string)Params[0];
		descLabel.text = "[545454]" + (string)Params[1] + "[-]";
	}
}
