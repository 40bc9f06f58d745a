/*
 * Runs server selection at login. A list of country groups sits on top and the servers of the
 * chosen group below, with one server highlighted and its account level shown. Init hands off to
 * SetLastServer, which builds both lists around the last used server group and enters it at once
 * when the static serverChange flag is set. Clicking a country rebuilds the server list and picks
 * its first row, while clicking a server only moves the highlight and selectItem. SelectEnter
 * saves the choice, raises the "SelectServer" event and closes the panel. Account levels come from
 * the static serverListGetAck, which must be filled before the lists are built.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerSelectPanel : BasePanel
{
    public const float TIMEOUT = 3f;

    public UIScrollView countryScrollView;
    public UIGrid       countryGrid;
    public GameObject   contryListItemPref;

    public UIScrollView serverScrollView;
    public UIGrid       serverGrid;
    public GameObject   serverListItemPref;

    public GameObject   logOutButton;

    /// <summary>
    /// Group whose servers fill the lower grid. It is set by SetLastServer and by SelectCountry.
    /// </summary>
    private WELVAVEX.ServerGroup.ServerList       selectList;
    /// <summary>
    /// Server that SelectEnter will enter. It is updated on every server click.
    /// </summary>
    private WELVAVEX.ServerGroup.ServerList.Item  selectItem;

    /// <summary>
    /// Filled outside this class. GetAccountLevel reads it for every server row, so it must be set
    /// before the panel opens.
    /// </summary>
    public static WELVAVEX.EFUserServerListGet.Ack serverListGetAck;
    /// <summary>
    /// When true, SetLastServer enters the last server without waiting for a click. SelectEnter
    /// clears it.
    /// </summary>
    public static bool                       serverChange = false;

    public GameObject OstLabelObj;
    
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

		// The label is shown only when the parameter exists and its Value is 0. A missing
		// parameter hides it.
		if( TableManager.GetFixCByParameter("LODING_TEXT_ONOFF") != null && TableManager.GetFixCByParameter("LODING_TEXT_ONOFF").Value == 0 )
		{
			OstLabelObj.SetActive(true);
		}
		else
		{
			OstLabelObj.SetActive(false);
		}
		
        // 받아온 서버리스트로 뿌려준다.
        ShowPanel();

		// 로그아웃
		UIEventListener.Get(logOutButton).onClick = SelectLogout;
		// The button text is found through a child named "Label" on the logout button.
		logOutButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Login_UI_7", true);
	}

    public void ShowPanel()
    {
        SetLastServer();
    }

    public void SelectCountry(GameObject go)
    {
        // Select로 해줌.
        for (int i = 0; i < countryGrid.transform.childCount; i++)
        {
            if (go == countryGrid.GetChild(i).gameObject)
            {
                selectList = countryGrid.GetChild(i).GetComponent<ServerSelectCountryListItem>().serverList;
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(true);
                countryGrid.GetChild(i).FindChild("UnSelectLabel").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("Background").gameObject.SetActive(true);
            }
            else
            {
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("UnSelectLabel").gameObject.SetActive(true);
                countryGrid.GetChild(i).FindChild("Background").gameObject.SetActive(false);
            }
        }

        // Old rows are cleared first. Without this, each country click would append another full
        // set of server rows.
        NGUITools.RemoveAllChild(serverGrid.gameObject);

        foreach (WELVAVEX.ServerGroup.ServerList.Item item in selectList.items)
        {
            GameObject listObject = NGUITools.AddChild(serverGrid.gameObject, serverListItemPref);
            UIEventListener.Get(listObject).onClick = SelectServer;
            
            int accountLevel = GetAccountLevel(item.idx);
            listObject.GetComponent<ServerSelectServerListItem>().Set(item, accountLevel);
        }

        // The scroll view is reset before the grid lays out the new rows, and the first of those
        // rows is then selected.
        serverScrollView.ResetPosition();
        serverGrid.Reposition();

        // 첫번째 데이터 선택
        SelectServer(serverGrid.GetChild(0).gameObject);
    }

    public void SelectServer(GameObject go)
    {
        // Same highlight pattern as the country grid. The clicked row shows SelectGroup and the
        // highlight colour on its level label. Other rows show their plain Label and a grey level.
        for (int i = 0; i < serverGrid.transform.childCount; i++)
        {
            if (go == serverGrid.GetChild(i).gameObject)
            {
                selectItem = serverGrid.GetChild(i).GetComponent<ServerSelectServerListItem>().item;
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(true);
                serverGrid.GetChild(i).FindChild("AccountInfoGroup").FindChild("AccountLevel").GetComponent<UILabel>().color = Variable.GetColor(0.929411765f, 0.745098039f, 0.360784314f);

                serverGrid.GetChild(i).FindChild("Label").gameObject.SetActive(false);
            }
            else
            {
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(false);
                serverGrid.GetChild(i).FindChild("Label").gameObject.SetActive(true);
                serverGrid.GetChild(i).FindChild("AccountInfoGroup").FindChild("AccountLevel").GetComponent<UILabel>().color = Color.gray;
            }
        }
    }

    public void SetLastServer()
    {
        // The last server group index leads to its item, and the item idx leads to the group list
        // that contains it.
        int lastServerIndex = Singleton<GameManager>.instance.NetdataManager.GetLastServerGroup();
        selectItem = Singleton<GameManager>.instance.NetdataManager.GetServerListItem(lastServerIndex);
        selectList = Singleton<GameManager>.instance.NetdataManager.GetServerList((int)selectItem.idx);

        // The enumerator is advanced once per dictionary entry, so one country row is added for
        // each group in enumeration order.
        Dictionary<string, WELVAVEX.ServerGroup.ServerList>.Enumerator group = Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.GetEnumerator();

        for (int i = 0; i < Singleton<GameManager>.instance.NetdataManager.GetServerGroup().group.Count; ++i)
        {
            group.MoveNext();

            GameObject listObject = NGUITools.AddChild(countryGrid.gameObject, contryListItemPref);
            UIEventListener.Get(listObject).onClick = SelectCountry;
            listObject.GetComponent<ServerSelectCountryListItem>().Set(Singleton<GameManager>.instance.NetdataManager.GetServerGroupString(group.Current.Key), group.Current.Value);
        }
        
        countryScrollView.ResetPosition();
        countryGrid.Reposition();

        // 해당하는 서버리스트 찾기
        for (int i = 0; i < countryGrid.transform.childCount; i++)
        {
            // Rows are matched to selectList with ==, so a country is highlighted only when its
            // row holds the same list that was looked up above.
            if (selectList == countryGrid.GetChild(i).GetComponent<ServerSelectCountryListItem>().serverList)
            {
                selectList = countryGrid.GetChild(i).GetComponent<ServerSelectCountryListItem>().serverList;
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(true);
                countryGrid.GetChild(i).FindChild("UnSelectLabel").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("Background").gameObject.SetActive(true);
            }
            else
            {
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("Select").gameObject.SetActive(false);
                countryGrid.GetChild(i).FindChild("UnSelectLabel").gameObject.SetActive(true);
                countryGrid.GetChild(i).FindChild("Background").gameObject.SetActive(false);
            }
        }

        NGUITools.RemoveAllChild(serverGrid.gameObject);

        // Builds the rows of the last used group. Unlike SelectCountry, this highlights the stored
        // selectItem instead of the first row.
        foreach (WELVAVEX.ServerGroup.ServerList.Item item in selectList.items)
        {
            GameObject listObject = NGUITools.AddChild(serverGrid.gameObject, serverListItemPref);
            UIEventListener.Get(listObject).onClick = SelectServer;

            int accountLevel = GetAccountLevel(item.idx);
            listObject.GetComponent<ServerSelectServerListItem>().Set(item, accountLevel);
        }

        serverScrollView.ResetPosition();
        serverGrid.Reposition();

        for (int i = 0; i < serverGrid.transform.childCount; i++)
        {
            if (selectItem == serverGrid.GetChild(i).GetComponent<ServerSelectServerListItem>().item)
            {
                selectItem = serverGrid.GetChild(i).GetComponent<ServerSelectServerListItem>().item;
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(true);

                serverGrid.GetChild(i).FindChild("Label").gameObject.SetActive(false);
                serverGrid.GetChild(i).FindChild("AccountInfoGroup").FindChild("AccountLevel").GetComponent<UILabel>().color = Variable.GetColor(0.929411765f, 0.745098039f, 0.360784314f);
            }
            else
            {
                serverGrid.GetChild(i).FindChild("SelectGroup").gameObject.SetActive(false);
                serverGrid.GetChild(i).FindChild("Label").gameObject.SetActive(true);
                serverGrid.GetChild(i).FindChild("AccountInfoGroup").FindChild("AccountLevel").GetComponent<UILabel>().color = Color.gray;
            }
        }

        // Automatic entry happens only after both grids are built and selectItem is set.
        if( serverChange == true )
        {
            SelectEnter();
        }
    }

    public void SelectEnter()
    {
        // The flag is cleared before the null check, so even a call without a selection ends
        // automatic entry.
        serverChange = false;

        if (selectItem == null)
            return;

        // The chosen group idx is saved to PlayerPrefs, broadcast, and then stored in net data
        // before the panel closes.
        PlayerPrefs.SetInt("LastServerGroup", (int)selectItem.idx);

        EventListener.TriggerEvent("SelectServer", (int)selectItem.idx);

        // 서버저장후 창 닫기!
        Singleton<GameManager>.instance.NetdataManager.SetServerGroupIndex((int)selectItem.idx);
        CloseClick();
    }

    public void SelectLogout(GameObject go)
    {
        // Logout waits for confirmation of the Login_Another message. On confirm, one platform
        // type runs its own logout and every other platform reloads the ReStart scene.
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Login_Another",
        () =>
        {
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
				Util.DradevoLogout(true);
			else
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
        }, true);
    }

    public int GetAccountLevel(long idx)
    {
        // Linear search by server group. A group with no entry returns 0, which the list item
        // shows as having no level.
        for( int i = 0; i < serverListGetAck.items.Count; ++i )
        {            
            if( idx == serverListGetAck.items[i].serverGroup )
            {
                return serverListGetAck.items[i].accountLevel;
            }
        }

        return 0;
    }

    public override void OnEscape()
    {
        // Escape opens the ending popup instead of closing this panel.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
    }
}
