using System.Text;
using UnityEngine;

/// <summary>
/// Help for the VIP lucky box (relay data is the box's shop category): how many boxes each VIP
/// grade may buy, one line per grade of the VIP table.
/// </summary>
public class UIVIPBoxHelpPopupPanel : BasePanel
{
	public UILabel descLabel;
	public GameObject closeButton;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		StringBuilder kDesc = new StringBuilder();
		for (int iGrade = 0; ; ++iGrade)
		{
			RowDataContainer.VIP.DataSegment kVip = TableManager.GetVIPByGrade(iGrade);
			if (kVip == null)
			{
				// The table may start at grade 1.
				if (iGrade == 0)
					continue;
				break;
			}
			kDesc.Append(kVip.VIP_Grade_Name).Append(" : ").Append(kVip.VIP_RandomBox_Buy).Append('\n');
		}
		descLabel.text = kDesc.ToString().TrimEnd('\n');

		UIEventListener.Get(closeButton).onClick = (go) => { CloseClick(); };
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
