/*
 * Shows the opponent for the current sanctum stage before battle. The stage position and the
 * opponent both come from the stored sanctum list response, not from the clicked button.
 */
using UnityEngine;

public class SpiritSanctumReadyPanel : BasePanel{
	
    public PVPOtherGroup readyOtherGroup;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		ShowPanel();
	}

	public void ShowPanel()
	{
		RowDataContainer.StageInfo.DataSegment curStageInfo = TableManager.GetStageInfoByDungeonIDStageOrder(DUNGEON_TYPE.SPIRIT_SANCTUM, Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().pos);
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(curStageInfo.DungeonID));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(curStageInfo);
        SetPVPMember(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent);
    }

    private void SetPVPMember(WELVAVEX.EFPvPBattleList.Member selectPVPMember)
    {
        readyOtherGroup.Set(selectPVPMember);
    }

	public void SelectReady()
	{
		// Repeats ShowPanel's dungeon and stage selection just before opening team selection,
		// using the list response's pos as it stands at that moment.
		RowDataContainer.StageInfo.DataSegment curStageInfo = TableManager.GetStageInfoByDungeonIDStageOrder(DUNGEON_TYPE.SPIRIT_SANCTUM, Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().pos);
		Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(curStageInfo.DungeonID));
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(curStageInfo);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TEAM_SELECT_PANEL);
	}

	public void SelectHelp()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(14);
	}
}
