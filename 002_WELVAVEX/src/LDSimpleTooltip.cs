/// <summary>
/// One line of help text (Params[0]).
/// </summary>
public class LDSimpleTooltip : LDBaseTooltip
{
	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		descLabel.text = (Params != null && Params.Length > 0) ? Params[0] as string : string.Empty;
	}
}
