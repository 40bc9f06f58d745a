/*
 * Displays one gift mail and handles claiming it. SetGift stores the inbox entry and must run
 * before IconClick, SelectReward or SelectBoxReward, which all read it. It builds the title
 * according to the mail category, summarizes the attached items and shows the time left. Tapping
 * the icon previews the contents. SelectReward either opens a selection panel for choosable boxes,
 * passing SelectBoxReward as the callback, or checks stash room and asks the mail manager to grant
 * the whole mail.
 */
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;

public class GiftItem : MonoBehaviour
{
    public UISprite RewardIcon;
    public UISprite TpyeIcon;
    public GameObject IconObj;
    public UILabel TitleLabel;
    public UILabel DescLabel;
    public UILabel LimitLabel;
    public UILabel RewardButtonLabel;

    /// <summary>
    /// Inbox entry set by SetGift; it stays null until SetGift runs.
    /// </summary>
    WELVAVEX.EFMailBoxList.Ack.Inbox mailinfo;

    void Awake()
    {
        RewardButtonLabel.text = TableManager.ParseUICode("Mail_UI_7");
        // Icon clicks reach IconClick through the NGUI event listener rather than an inspector
        // binding.
        UIEventListener.Get(IconObj).onClick = IconClick;
    }
    
    public void SetGift(WELVAVEX.EFMailBoxList.Ack.Inbox NewMailInfo)
    {   
        mailinfo = NewMailInfo;

        // The category decides how context becomes the title: 2 is a UI text code, 3 is a JSON
        // message with arguments, 4 is an event-manager string key, and anything else is shown as
        // raw text.
        if (NewMailInfo.category == 2)
            TitleLabel.text = TableManager.ParseUICode(mailinfo.context);
        else if (NewMailInfo.category == 3)
        {
            var msgJson = NJson.Decode<WELVAVEX.EFMailBoxList.Ack.Msg>(mailinfo.context);
            List<object> msgArgvObj = new List<object>();
            // Arguments of type 1 are inserted as their literal key, and type 2 keys are
            // translated through the UI table first; any other type adds nothing to the argument
            // list.
            for (int i = 0; i < msgJson.argv.Count; i++)
            {
                switch (msgJson.argv[i].type)
                {
                    case 1:
                        msgArgvObj.Add(msgJson.argv[i].key);
                        break;
                    case 2:
                        msgArgvObj.Add(TableManager.ParseUICode(msgJson.argv[i].key));
                        break;
                }
            }
            TitleLabel.text = LDStringParser.Format(TableManager.ParseUICode(msgJson.code), msgArgvObj.ToArray());
        }
        else if (NewMailInfo.category == 4)            
            TitleLabel.text = Singleton<GameManager>.instance.EventManager.GetString(mailinfo.context);
        else
            TitleLabel.text = mailinfo.context;
        // The description and icon are set only when the mail has at least one item.
        if (mailinfo.items.Count > 0)
        {
            if (mailinfo.items.Count <= 1)
            {
                // The "###,###" format groups thousands, e.g. 12500 becomes "12,500", while a
                // count of 0 formats as an empty string.
                DescLabel.text = LDStringParser.Format(TableManager.ParseUICode("Mail_UI_37", false), Util.GetCurrencyName(mailinfo.items[0].type, mailinfo.items[0].value), mailinfo.items[0].count.ToString("###,###"));
                Singleton<GameManager>.instance.UIManager.SetIcon(RewardIcon, Util.GetCurrencyIconSpriteName(mailinfo.items[0].type, mailinfo.items[0].value, ICON_SPRITE_SIZE.MEDIUM_SPRITE));
            }
            else
            {
                // Several items get a generic label and the event icon; the full list is shown
                // through IconClick.
                DescLabel.text = TableManager.ParseUICode("Reward_Check_Icon_1");
                Singleton<GameManager>.instance.UIManager.SetIcon(RewardIcon, "icon_EVENT");
            }
        }
        // The mail date acts as the end point: its difference from the current server time is
        // shown as the remaining time.
        LimitLabel.text = LDStringParser.Format(TableManager.ParseUICode("Mail_UI_6", false), Util.ParseRemainTime(mailinfo.date - Singleton<GameManager>.instance.NetdataManager.GetServerTime(), Util.REMAINTIME_LIMIT.LIMIT_HOUR));
    }


    /// <summary>
    /// Several items are each added to the preview panel, while a single item of type 23, 29 or 34
    /// shows the matching random box contents; any other single item does nothing.
    /// </summary>
    private void IconClick(GameObject go)
    {
        if (mailinfo.items.Count > 1)
        {
            // An already open preview panel is reused; ShowPanel is called only when GetPanel
            // finds none.
            GameObject pop = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (pop == null)
                pop = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL);

            for (int i = 0; i < mailinfo.items.Count; i++)
                pop.GetComponent<ItemPreviewPanel>().SetItemInfo(mailinfo.items[i].type, mailinfo.items[i].value,mailinfo.items[i].count, null);
        }
        else if (mailinfo.items[0].type == 23)
        {
            GameObject pop = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (pop == null)
                pop = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL);

            pop.GetComponent<ItemPreviewPanel>().SetCharacterRandomBox(mailinfo.items[0].value);
        }
        else if (mailinfo.items[0].type == 29)
        {
            GameObject pop = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (pop == null)
                pop = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL);

            pop.GetComponent<ItemPreviewPanel>().SetJewelRandomBox(mailinfo.items[0].value);
        }
        else if (mailinfo.items[0].type == 34)
        {
            GameObject pop = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ITEM_PREVIEW_PANEL);
            if (pop == null)
                pop = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_PREVIEW_PANEL);

            pop.GetComponent<ItemPreviewPanel>().SetSpiritRandomBox(mailinfo.items[0].value);
        }
    }

    /// <summary>
    /// If the first item has type 24, 30 or 35, SelectReward opens a character, jewel or spirit
    /// selection panel, handing it the box value as a long and SelectBoxReward as the pick
    /// callback; everything else is claimed directly.
    /// </summary>
    public void SelectReward()
    {
        if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0 && mailinfo.items[0].type == 24)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_SELECT_PANEL, new BaseUIRelayData(UI_PANEL.CHARACTER_SELECT_PANEL, new object[] { (long)mailinfo.items[0].value, new System.Action<int>(SelectBoxReward) }));
        else if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0 && mailinfo.items[0].type == 30)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_SELECT_PANEL, new BaseUIRelayData(UI_PANEL.JEWEL_SELECT_PANEL, new object[] { (long)mailinfo.items[0].value, new System.Action<int>(SelectBoxReward) }));
        else if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0 && mailinfo.items[0].type == 35)
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SELECT_PANEL, new BaseUIRelayData(UI_PANEL.SPIRIT_SELECT_PANEL, new object[] { (long)mailinfo.items[0].value, new System.Action<int>(SelectBoxReward) }));
        else
        {
            if (mailinfo != null && mailinfo.items != null && mailinfo.items.Count > 0)
            {
                // Jewel (type 29) and spirit (type 34) counts are totalled across all items so
                // stash room can be checked first; e.g. jewel items of 2 and 3 need room for 5.
                int jewel = 0;
                int spirit = 0;

                for (int i = 0; i < mailinfo.items.Count; i++)
                {
                    if (mailinfo.items[i].type == 29)
                        jewel += mailinfo.items[i].count;
                    else if (mailinfo.items[i].type == 34)
                        spirit += mailinfo.items[i].count;
                }

                // If either stash check fails, the method returns without calling RewardGift.
                if (jewel > 0 && Util.CheckJewelEnoughStash(false, jewel) == false)
                    return;
                if (spirit > 0 && Util.CheckSpiritEnoughStash(false, spirit) == false)
                    return;
            }
            Singleton<GameManager>.instance.MailManager.RewardGift(mailinfo.idx);
        }
    }
    /// <summary>
    /// Called back by a selection panel; it forwards the chosen value with the mail index to
    /// RewardGift.
    /// </summary>
    private void SelectBoxReward(int value)
    {
        Singleton<GameManager>.instance.MailManager.RewardGift(mailinfo.idx, value);
    }
}
