using UnityEngine;
using WELVAVEX;
using TextInterpretor;

/// <summary>
/// Shows the chosen opponent and the honor and rating that winning against them gives, and starts
/// team selection for the PvP dungeon.
/// </summary>
public class PVPReadyPanel : BasePanel {
	public PVPOtherGroup readyOtherGroup;

	public UILabel medalLabel;
	public UILabel ratingLabel;

	int listIndex;

	public static EFPvPBattleList.Member selectPVPMember;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		ShowPanel ();
	}

	public void ShowPanel()
	{
		// The opponent's position in the battle list is found by reference; if it is absent,
		// listIndex keeps its last value.
		for (int i = 0; i < PVPBattleListPanel.pvpBattleList.members.Count; i++) {
			if(PVPBattleListPanel.pvpBattleList.members[i] == selectPVPMember)
			{
				listIndex = i;
				break;
			}
		}
		SetPVPMember (selectPVPMember);
	}

	void SetPVPMember(EFPvPBattleList.Member selectPVPMember)
	{
		PVPReadyPanel.selectPVPMember = selectPVPMember;
		
		readyOtherGroup.Set(selectPVPMember);
		// Honor and rating gains are read per list slot, 1-based; listIndex 0 reads the "SLOT1"
		// parameters.
		string pointMedal = "+" + TableManager.GetFixCByParameter("PVP_ATTACK_WIN_HONOR_SLOT"+(listIndex+1)).Value.ToString();
		medalLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_45"), pointMedal);
		ratingLabel.text = "+" + TableManager.GetFixCByParameter("PVP_ATTACK_WIN_RATING_SLOT" + (listIndex + 1)).Value.ToString() + TableManager.ParseUICode("PVP_UI_26");
	}

	public void SelectReady()
	{
		// Dungeon 1701 with stage 170101 is set before the team select panel opens.
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101));

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
	}

	public void SelectHelp()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(14, null);
	}

	/// <summary>
	/// Left and right wrap across exactly four opponents, indexes 0 to 3; a list with fewer members
	/// throws on the index.
	/// </summary>
	public void SelectLeft()
	{
		if (listIndex == 0) {
			listIndex = 3;
		} else {
			listIndex --;
		}
		SetPVPMember (PVPBattleListPanel.pvpBattleList.members [listIndex]);
	}

	public void SelectRight()
	{
		if (listIndex == 3) {
			listIndex = 0;
		} else {
			listIndex ++;
		}
		SetPVPMember (PVPBattleListPanel.pvpBattleList.members [listIndex]);
	}
}
