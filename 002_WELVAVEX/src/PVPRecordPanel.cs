using WELVAVEX;
using UnityEngine;

/// <summary>
/// Shows attack and defence history for single or multi PVP, chosen by the rank type passed in the
/// relay data.
/// </summary>
public class PVPRecordPanel : BasePanel
{
	public UILabel titleLabel;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject listItemPref;

	private enum TAB
	{
		ATTACK = 0,
		DEFENSE,
	}

    private EFPvPHistory.Ack pvpHistory;
    private EFMultiPvPHistory.Ack multipvpHistory;
    private EFTopRankerList.RankType viewRankType;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // With no rank type in the relay data, viewRankType keeps its default value, and the
        // switch in ShowPanel sends a request only for the two PVP modes.
        if (data != null && data.relayValue is EFTopRankerList.RankType)
        {
            viewRankType = (EFTopRankerList.RankType)data.relayValue;
        }
        ShowPanel();
    }

    private void ShowPanel()
    {
        titleLabel.text = TableManager.ParseUICode("PVP_UI_36");

        switch (viewRankType)
        {
            case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                {
                    // Resets the pending reward count for this mode before fetching the history.
                    Singleton<GameManager>.instance.NetdataManager.SetPVPRewards(0);
                    EFPvPHistory.Req req = new EFPvPHistory.Req();
                    req.SetCallBack(PvPHistoryAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                }
                break;
            case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                {
                    Singleton<GameManager>.instance.NetdataManager.SetMultiPVPRewards(0);
                    EFMultiPvPHistory.Req req = new EFMultiPvPHistory.Req();
                    req.SetCallBack(multiPvPHistoryAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                }
                break;
        }
    }

    /// <summary>
    /// Always opens on the attack tab once the history arrives, then passes the rewards on with
    /// category 3.
    /// </summary>
    private void multiPvPHistoryAck(string data)
    {
        multipvpHistory = NJson.Decode<EFMultiPvPHistory.Ack>(data);
       
        ShowPanel(TAB.ATTACK);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(multipvpHistory.rewards, 3);
    }

    private void PvPHistoryAck(string data)
    {
        pvpHistory = NJson.Decode<EFPvPHistory.Ack>(data);
        
        ShowPanel(TAB.ATTACK);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(pvpHistory.rewards, 3);
    }
    
    /// <summary>
    /// Rebuilds the grid from scratch for the chosen tab; this needs the history for the current
    /// mode to have arrived, or it dereferences null.
    /// </summary>
    private void ShowPanel(TAB tab)
    {
        NGUITools.RemoveAllChild(grid.gameObject);

        switch (tab)
        {
            case TAB.ATTACK:
                {
                    switch (viewRankType)
                    {
                        case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                            {
                                titleLabel.text = TableManager.ParseUICode("PVP_UI_36");
                                for (int i = 0; i < pvpHistory.atkHistory.Count; i++)
                                {
                                    GameObject listItem = NGUITools.AddChild(grid.gameObject, listItemPref);
                                    listItem.GetComponent<PVPRecordListItem>().Set(pvpHistory.atkHistory[i]);
                                }
                            }
                            break;
                        case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                            {
                                titleLabel.text = TableManager.ParseUICode("PVP_UI_36");
                                for (int i = 0; i < multipvpHistory.atkHistory.Count; i++)
                                {
                                    GameObject listItem = NGUITools.AddChild(grid.gameObject, listItemPref);
                                    listItem.GetComponent<PVPRecordListItem>().Set(multipvpHistory.atkHistory[i]);
                                }
                            }
                            break;
                    }                  
                }
                break;
            case TAB.DEFENSE:
                {
                    switch (viewRankType)
                    {
                        case EFTopRankerList.RankType.ePVP_SINGLE_MODE:
                            {
                                titleLabel.text = TableManager.ParseUICode("PVP_UI_37");
                                for (int i = 0; i < pvpHistory.defHistory.Count; i++)
                                {
                                    GameObject listItem = NGUITools.AddChild(grid.gameObject, listItemPref);
                                    listItem.GetComponent<PVPRecordListItem>().Set(pvpHistory.defHistory[i]);

                                }
                            }
                            break;
                        case EFTopRankerList.RankType.ePVP_MULTI_MODE:
                            {
                                titleLabel.text = TableManager.ParseUICode("PVP_UI_37");
                                for (int i = 0; i < multipvpHistory.defHistory.Count; i++)
                                {
                                    GameObject listItem = NGUITools.AddChild(grid.gameObject, listItemPref);
                                    listItem.GetComponent<PVPRecordListItem>().Set(multipvpHistory.defHistory[i]);

                                }
                            }
                            break;
                    }                 
                }
                break;
        }

        // Scroll position and grid layout are reset after the children are added so the new rows
        // are laid out from the top.
        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void SelectTab(GameObject go)
    {
        // Tab buttons must be named with the enum's integer value, "0" for attack and "1" for
        // defence; any other name makes int.Parse throw.
        ShowPanel((TAB)int.Parse(go.name));
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.PVP_RECORD_PANEL);
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
