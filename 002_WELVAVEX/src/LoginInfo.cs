/*
 * Shows the server groups and their servers in two popup lists, starting from the server saved as
 * the last one used. When the player confirms a different server, the game restarts. Init fills
 * the group list, SelectServerGroup refills the server list for the chosen group, and SelectOK
 * saves the choice in PlayerPrefs and loads the ReStart scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginInfo : MonoBehaviour
{
    public UIPopupList serverGroupPopupList;
    public UIPopupList serverItemPopupList;
    public UILabel serverItemLabel;

    void Start()
    {        
        Init();
    }

    private void Init()
    {        
        serverGroupPopupList.Clear();

        // The enumerator is advanced once per entry, so the group popup gets one display string
        // per dictionary key, in enumeration order.
        Dictionary<string, WELVAVEX.ServerGroup.ServerList>.Enumerator iter = Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.GetEnumerator();
        for (int i = 0; i < Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.Count; ++i)
        {
            iter.MoveNext();
            serverGroupPopupList.AddItem(Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(iter.Current.Key));
        }

        int lastServerGroupId = Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup();
        // The saved last-server value looks up a server item, and that item's idx in turn finds
        // its server list, whose display string becomes the selected group.
        WELVAVEX.ServerGroup.ServerList.Item lastServerItem = Singleton<GameManager>.instance.NetdataManager.GetServerListItem(lastServerGroupId);
        WELVAVEX.ServerGroup.ServerList lastServerList = Singleton<GameManager>.instance.NetdataManager.GetServerList((int)lastServerItem.idx);

        serverGroupPopupList.value = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(lastServerList);
        serverItemPopupList.value = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(lastServerItem.name);
    }
    
    public void SelectServerGroup()
    {
        WELVAVEX.ServerGroup.ServerList selectServerList = Singleton<GameManager>.instance.NetdataManager.GetServerList(serverGroupPopupList.value);

        if (selectServerList != null)
        {
            serverItemPopupList.Clear();

            foreach (WELVAVEX.ServerGroup.ServerList.Item item in selectServerList.items)
            {
                serverItemPopupList.AddItem(Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(item.name));
            }

            // After the refill, the label takes the popup's current value, and that text is
            // written back to the popup.
            serverItemLabel.text = Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(serverItemPopupList.value);
            serverItemPopupList.value = serverItemLabel.text;
        }
    }
    //======================================================
    public void SelectOK()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.OPTION_PANEL);

        // If the chosen group and server resolve to the same item as the saved one, only the panel
        // is hidden. Otherwise the item's idx is saved as LastServerGroup, serverChange is flagged
        // and the ReStart scene loads.
        if (Singleton<GameManager>.instance.NetdataManager.GetServerListItem(serverGroupPopupList.value, serverItemPopupList.value) !=
            Singleton<GameManager>.instance.NetdataManager.GetServerListItem(Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup()))
        {
            PlayerPrefs.SetInt("LastServerGroup", (int)Singleton<GameManager>.instance.NetdataManager.GetServerListItem(serverGroupPopupList.value, serverItemPopupList.value).idx);
            ServerSelectPanel.serverChange = true;

            Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
        }
    }    
}
