/// <summary>
/// A hero or monster: Params are { bool monster, int group, int grade, int level }.
/// </summary>
public class LDCharacterTooltip : LDBaseTooltip
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		LDCharacterProperty kCharacter = new LDCharacterProperty((int)Params[1], (int)Params[2]);
		nameLabel.text = Util.GetCharacterName(kCharacter);
		levelLabel.text = "Lv. " + Params[3].ToString();
		descLabel.text = kCharacter.Type_Explain;
	}
}
