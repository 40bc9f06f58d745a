/*
 * Shows queued event popups one at a time. Init fetches the list for the relayed show type and
 * hides the panel when the list is empty. Otherwise the head of the list is shown as an image or
 * as a message. Closing removes the head, then shows the next popup or hides the panel when none
 * are left. The detail button either moves the player or opens a URL, depending on whether the
 * head has a URL index.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPopupPanel : BasePanel
{
    public UILabel titleLabel;
    public UIToggle checkButton;

    public GameObject imageGroup;
    public GameObject urlTexture;

    public GameObject textGroup;
    public UILabel textLabel;

    public UILabel detailLabel;

    private List<WELVAVEX.Event.PopUp> ShowPopupList;

    private int ShowType = 1;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // relayValue must hold a boxed int.
        ShowType = (int)data.relayValue;

        ShowPopupList = Singleton<GameManager>.instance.EventManager.GetEventPopupList(ShowType);

        if (ShowPopupList == null || ShowPopupList.Count <= 0)
        {
            EventPopupHide();
        }
        else
        {
            ShowEventPopup(ShowPopupList[0]);
        }
    }

    public override void OnEscape()
    {
        SelectClose();
    }

    private void ShowEventPopup(WELVAVEX.Event.PopUp popup)
    {
        // Type 0 shows the image group and type 1 shows the message group. Any other type changes
        // neither group nor the check box, but the detail label below is still set.
        if (popup.Type == 0)/// <summary>Image</summary>
        {
            titleLabel.text = TableManager.ParseUICode("Event_UI_01");
            imageGroup.gameObject.SetActive(true);
            textGroup.gameObject.SetActive(false);

            Singleton<GameManager>.instance.UIManager.DownloadTexture(urlTexture, Singleton<GameManager>.instance.EventManager.GetImageUrl(popup.ImageIdx));

            checkButton.value = false;
        }
        else if (popup.Type == 1)/// <summary>Message</summary>
        {
            titleLabel.text = TableManager.ParseUICode("Notice_UI_1");
            imageGroup.gameObject.SetActive(false);
            textGroup.gameObject.SetActive(true);

            textLabel.text = Singleton<GameManager>.instance.EventManager.GetString(popup.PopupMessage);

            checkButton.value = false;
        }

        // The detail label is based on the head of the list, which is the popup passed in at every
        // call site here.
        if (string.IsNullOrEmpty(ShowPopupList[0].URL_IDX))
        {
            detailLabel.text = TableManager.ParseUICode("Event_UI_11");
        }
        else
        {
            detailLabel.text = TableManager.ParseUICode("Event_UI_12");
        }
    }

    private string GetUrl()
    {
        return "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Event/EventPopupImage/";
    }

    public void SelectDetail()
    {
        // Without a URL index, reserved popups are cleared, the player is moved by the direction
        // fields and this popup is removed before the panel hides. The rest of the list is not
        // shown.
        if (string.IsNullOrEmpty(ShowPopupList[0].URL_IDX))
        {
            Singleton<GameManager>.instance.UIManager.ClearReserverdPopup();

            // Direction.
            Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)ShowPopupList[0].DirectionType
                , ShowPopupList[0].DirectionValue
                , ShowPopupList[0].DirectionValue2);

            // 팝업 닫는 구문.
            Singleton<GameManager>.instance.EventManager.RemoveEventPopup(ShowPopupList[0].Index);
            EventPopupHide();
        }
        else
        {
            Application.OpenURL(Singleton<GameManager>.instance.EventManager.GetURL(ShowPopupList[0].URL_IDX));
        }
    }

    public void SelectCheckButton()
    {
        SelectClose();
    }

    public void SelectClose()
    {
        // When the check box is on, the popup's index is also passed to ShowEventPopupList before
        // it is removed.
        if (checkButton.value)
        {
            Singleton<GameManager>.instance.EventManager.ShowEventPopupList(ShowPopupList[0].Index);
        }

        Singleton<GameManager>.instance.EventManager.RemoveEventPopup(ShowPopupList[0].Index);

        // With one entry left, the list empties and the panel hides. Otherwise the next entry
        // becomes the head and is shown.
        if (ShowPopupList.Count <= 1)
        {
            ShowPopupList.RemoveAt(0);
            EventPopupHide();
        }
        else
        {
            ShowPopupList.RemoveAt(0);
            ShowEventPopup(ShowPopupList[0]);
        }
    }

    void EventPopupHide()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.EVENT_POPUP_PANEL);
    }
}
