/*
 * Guild emblem panel: Init calls an empty ShowPanel, and the only action is SelectClose hiding
 * this panel through the UI manager.
 */
using UnityEngine;

public class GuildEmblemPanel : BasePanel
{

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        ShowPanel();
    }

    void ShowPanel()
    {

    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_EMBLEM_PANEL);
    }
}
