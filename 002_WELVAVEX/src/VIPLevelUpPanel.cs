using UnityEngine;

/// <summary>
/// Shown when the VIP grade rises; relay data is the new grade. Shows the grade's icon, name and
/// benefits from the VIP table.
/// </summary>
public class VIPLevelUpPanel : BasePanel
{
	public UISprite gradeIconSprite;
	public UILabel gradeNameLabel;
	public UILabel advantageLabel;
	public GameObject okButton;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		RowDataContainer.VIP.DataSegment kVip = TableManager.GetVIPByGrade(System.Convert.ToInt32(data.relayValue));
		if (kVip != null)
		{
			Singleton<GameManager>.instance.UIManager.SetIcon(gradeIconSprite, kVip.Grade_Icon);
			gradeNameLabel.text = kVip.VIP_Grade_Name.ToString();
			advantageLabel.text = kVip.VIP_Advantage;
		}

		UIEventListener.Get(okButton).onClick = (go) => { CloseClick(); };
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
