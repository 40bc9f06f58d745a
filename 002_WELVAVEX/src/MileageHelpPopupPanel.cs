/*
 * Wires a help popup's three buttons after base initialisation: close, a daily quest shortcut and
 * a diamond shop shortcut. The daily quest shortcut opens only once quest progress passes the
 * DAILYQUEST_OPEN_EPISODE value. Escape also closes the popup.
 */
using UnityEngine;

public class MileageHelpPopupPanel : BasePanel {
    public GameObject CloseButton;
    public GameObject DailyButton;
    public GameObject DiaShopButton;
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        UIEventListener.Get(CloseButton).onClick = (go) => { CloseClick(); };

       
        UIEventListener.Get(DailyButton).onClick = (go) =>
        {
            // Either the current quest index or the last quest index must be greater than the
            // threshold; equal is not enough. If the daily quest panel is already open, this popup
            // closes instead of opening another one.
            if (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value ||
                Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)
            {
                if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL) == null)
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_PANEL);
                }
                else
                {
                    CloseClick();
                }
            }
            else
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Clear_Episode_DailyQuest",null,null,null,true);
            }
        };

        UIEventListener.Get(DiaShopButton).onClick = (go) =>
        {
            // The VIP panel is hidden first. If a cash shop is already open, this popup is closed
            // before the diamond shop is shown again.
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VIP_INFO_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.VIP_INFO_PANEL);
            }
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CASH_SHOP_PANEL) == null)
            {
                Util.ShowCurrencyShop((int)GOODS_TYPE.DIA); 
            }
            else
            {
                CloseClick();

                Util.ShowCurrencyShop((int)GOODS_TYPE.DIA); 
            }
        };
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
