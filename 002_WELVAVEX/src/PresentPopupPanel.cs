/*
 * Lists every friend from the network data as a PresentItem row in a grid, passing each row the
 * goods segment relayed into Init. On submit, it caps the typed nickname at the table's maximum
 * name length.
 */
using UnityEngine;
using WELVAVEX;

public class PresentPopupPanel : BasePanel {

    public UIInput NickInput;
    public UILabel NikcNameLabel;
    public UIGrid FriendsListGrid;
    public GameObject PresentItemPrefab;
    private RowDataContainer.Goods.DataSegment goodsData;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // Only an exact DataSegment relay sets goodsData; otherwise the field keeps its earlier
        // value.
        if(data.relayValue.GetType() == typeof(RowDataContainer.Goods.DataSegment))
        {
            goodsData = (RowDataContainer.Goods.DataSegment)data.relayValue;
        }
        foreach (Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
        {
            GameObject obj = NGUITools.AddChild(FriendsListGrid.gameObject, PresentItemPrefab);
            PresentItem presentItemScript = obj.GetComponent<PresentItem>();
            presentItemScript.SetPresentItem(friend, goodsData);
        }
        // Repositioning after all rows are added lays out the new children.
        FriendsListGrid.Reposition();
    }
	public void OnSubmit()
    {
        // If USER_MAX_NAME_LEN is 12, a 15-character entry is cut to its first 12 characters;
        // shorter entries are left untouched.
        if(NickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
        {
            NickInput.value = NickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
        }
    }

    public void FriendsItemClicked()
    {

    }

    public void PresentButtonClicked()
    {

    }
}
