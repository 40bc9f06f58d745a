using WELVAVEX;
/// <summary>
/// Shows the player's own PVP info next to the info of a ranked opponent picked from the weekly
/// list.
/// </summary>
public class PVPViewPanel : BasePanel
{
    public PVPMyGroup myGroup;
    public PVPOtherGroup viewOtherGroup;
    private EFTopRankerList.WeeklyRank ranking;
    private int rankingMode;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // Expects an object[] of { WeeklyRank, int rank type }, as PVPUserListItem.SelectButton
        // sends.
        object[] viewDataArr = data.relayValue as object[];

        ranking = (EFTopRankerList.WeeklyRank)viewDataArr[0];
        rankingMode = (int)viewDataArr[1];

        ShowPanel();
    }

    private void ShowPanel()
    {
        myGroup.rankType = (EFTopRankerList.RankType)rankingMode;
        myGroup.RefreshInfo();

        viewOtherGroup.Set(ranking, (EFTopRankerList.RankType)rankingMode);
    }

	public void SelectReadyClose()
	{
		this.BackClick();
	}
}
