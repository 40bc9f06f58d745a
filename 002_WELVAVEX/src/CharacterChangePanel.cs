/*
 * Panel announcing a character change: it downloads a localized image from the CDN, offers a link
 * out, and records per account which evolution groups have been shown. The record is a
 * JSON-encoded IntList in PlayerPrefs under the account UID followed by "CharChangeList", which
 * the static GetCharChangeList reads back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CharacterChangePanel : BasePanel
{
    public GameObject urlTexture;

    private RowDataContainer.Char_Change.DataSegment charChange;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        // The relay value must be a Char_Change row; the cast throws otherwise.
        charChange = (RowDataContainer.Char_Change.DataSegment)data.relayValue;

        Show();
    }

    private void Show()
    {
        RowDataContainer.Char_Change_Image.DataSegment charChangeImage = TableManager.GetChar_Change_ImageByImageFile(charChange.ImageGroup, Util.GetLanguageString());
        if (charChangeImage != null)
        {
            Singleton<GameManager>.instance.UIManager.DownloadTexture(urlTexture, GetUrl() + charChangeImage.Image_URL);
        }

        SetCharChangeList(charChange.Evolution_Group_Index);
    }

    public string GetUrl()
    {
        // Builds the CDN image folder from NetworkMessenger settings; the table's Image_URL is
        // appended to it.
        return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Image/";
    }

    public void SelectDetail()
    {
        RowDataContainer.Char_Change_Image.DataSegment charChangeImage = TableManager.GetChar_Change_ImageByImageFile(charChange.URL, Util.GetLanguageString());
        if (charChangeImage != null)
        {
            Application.OpenURL(charChangeImage.Image_URL);
        }
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.CHARACTER_CHANGE_PANEL);
    }

    public static List<int> GetCharChangeList()
    {
        // When decoding yields null, an empty list is returned instead.
        IntList list = NJson.Decode<IntList>(PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "CharChangeList"));
        
        if(list == null)
        {
            list = new IntList();
        }

        return list.list;
    }

    public void SetCharChangeList(int index)
    {
        long accountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
        IntList list = NJson.Decode<IntList>(PlayerPrefs.GetString(accountUID.ToString() + "CharChangeList"));

        if (list == null)
        {
            list = new IntList();
        }

        // Each index is stored once; repeated calls for the same group leave the saved list
        // unchanged.
        if (!list.list.Contains(index))
        {
            list.list.Add(index);
        }

        PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "CharChangeList", NJson.Encode(list));
    }
}
