/*
 * Shows the teams that cleared a stage, fetched from the game server. Init hides the empty label
 * and recommend button, keeps the stage info from the relay data, points the button at the
 * recommend-character panel for that stage, then sends a request keyed by stage ID. The reply
 * arrives in StageClearDeckCallBack, which rebuilds the grid rows from the decoded list and shows
 * the empty label when the grid ends up with no children.
 */
using UnityEngine;

public class StageClearTeamPanel : BasePanel {
	public GameObject emptyLabel;
	
	public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject listItemPref;

	public GameObject recommendCharacterButton;

	private RowDataContainer.StageInfo.DataSegment stageInfo;

	public StageClearTeamPanel() {
	}

	public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init (panel, data);

		emptyLabel.SetActive(false);
		recommendCharacterButton.SetActive(false);

		// The relay data must carry a StageInfo.DataSegment; any other type makes this cast throw.
		stageInfo = (RowDataContainer.StageInfo.DataSegment)data.relayValue;

		UIEventListener.Get (recommendCharacterButton).onClick = delegate {
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RECOMMEND_CHARACTER_PANEL, new BaseUIRelayData(UI_PANEL.RECOMMEND_CHARACTER_PANEL,stageInfo));
		};

        WELVAVEX.EFStageClearDeck.Req req = new WELVAVEX.EFStageClearDeck.Req();
        req.stageIdx = stageInfo.StageID;
        req.SetCallBack(StageClearDeckCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send (NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    private void StageClearDeckCallBack(string data)
    {
        WELVAVEX.EFStageClearDeck.Ack ack = NJson.Decode<WELVAVEX.EFStageClearDeck.Ack>(data);

        // Old rows are cleared first, so a repeated reply replaces the list instead of appending
        // to it.
        NGUITools.RemoveAllChild(grid.gameObject);

        foreach (WELVAVEX.EFStageClearDeck.Item stageClearDeck in ack.list)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
            StageClearTeamListItem stageClearTeamItem = go.GetComponent<StageClearTeamListItem>();
            stageClearTeamItem.Set(stageClearDeck);
        }

        // Runs after every row is added, so the scroll view and grid layout account for all new
        // children.
        scrollView.ResetPosition ();
        grid.Reposition ();

        emptyLabel.SetActive(grid.transform.childCount == 0);
    }

    public void SelectClose() {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.STAGE_CLEAR_TEAM_PANEL);
    }

    /// <summary>
    /// Escape goes through the base close path, not SelectClose.
    /// </summary>
    public override void OnEscape ()
    {
        base.CloseClick();
    }
}
