/*
 * Popup that searches for a guild by its typed name. On submit, the input is cut to the table's
 * maximum name length. SelectFind sends the name to the game server, and the reply hides this
 * popup and opens the guild main panel with the found clan.
 */
using UnityEngine;

public class GuildFindPopupPanel : BasePanel
{
    public UIInput input;
    
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);
    }

    public void OnSubmit()
    {
        // For example, with a maximum of 12, a 15-character entry keeps its first 12 characters.
        // SelectFind sends input.value as it stands, so the cut applies only if OnSubmit ran
        // first.
        if(input.value.Length > (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value)
        {
            input.value = input.value.Substring(0, (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value);
        }
    }

    public void SelectFind()
    {
        WELVAVEX.EFClanFind.Req req = new WELVAVEX.EFClanFind.Req();

        req.name = input.value;
        req.SetCallBack((data) => FindClanAck(data));
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void FindClanAck(string data)
    {
        WELVAVEX.EFClanFind.Ack ack = NJson.Decode<WELVAVEX.EFClanFind.Ack> (data);
        
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, new BaseUIRelayData(UI_PANEL.GUILD_MAIN_PANEL, ack.clan));
    }
}
