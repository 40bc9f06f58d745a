/*
 * Builds PopupData descriptions for modal messages and passes them to the UI manager's popup
 * panel. The fixed helpers (plain, version mismatch, server error, network error, caller-labelled)
 * each make one button. That button's label is the shared key for the action, color and font-color
 * maps. The code-driven helpers read the title, message, icon, title color and up to two buttons
 * from a message table row. Each row's button action number becomes a delegate through
 * GetMessageAct unless the caller supplies its own action. Every path ends in OpenPopup, which
 * relays an object array holding the data first and a cancel flag second, the shape
 * PopupPanel2.Init reads back.
 */
using UnityEngine;
using System;
using WELVAVEX;
using TextInterpretor;
using ugui = UnityEngine.UI;

public class PopupManager
{
    public void ShowMessage(string Msg, string title = "")
    {
        PopupData popupData = new PopupData();
        popupData.title = title;
        popupData.message = Msg;
        // The same localized OK text is looked up for the action, color and font-color maps
        // because the panel fetches a button's colors by its label. This button only hides the
        // popup panel.
        popupData.buttonDic.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), () =>
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
        });
        // A fresh popButtonColor supplies its default colors for the single button.
        popButtonColor popBtColor = new popButtonColor();
        popupData.buttonColor.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), popBtColor.LDColorBt);
        popupData.buttonFontColor.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), popBtColor.LDColorBtFont);
        // No cancel button; shown through ShowPopupPanel.
        OpenPopup(popupData, false, true);
    }

    public void ShowMessageByDifferentClientVersion(string Msg, string title, string Url)
    {
        PopupData popupData = new PopupData();
        popupData.title = title;
        popupData.message = Msg;
        // The only button opens the given URL and then quits the application.
        popupData.buttonDic.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), () =>
        {
            Application.OpenURL(Url);
            Application.Quit();
        });
        popButtonColor popBtColor = new popButtonColor();
        popupData.buttonColor.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), popBtColor.LDColorBt);
        popupData.buttonFontColor.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), popBtColor.LDColorBtFont);
        OpenPopup(popupData, false, true);
    }

    public void ShowMessageByBaseServerError(string Msg, string title)
    {
        PopupData popupData = new PopupData();

        popupData.title = title;
        // The code is appended after a fixed prefix; for example, Msg "500" gives "SERVER ERROR",
        // a newline, then "CODE: 500".
        popupData.message = "SERVER ERROR\nCODE: " + Msg;

        // This label is literal text, not a localized string, and it is the key for all three
        // maps.
        string butten = "OK";

        popupData.buttonDic.Add(butten, () =>
        {
            Application.Quit();
        });

        popButtonColor popBtColor = new popButtonColor();
        popupData.buttonColor.Add(butten, popBtColor.LDColorBt);
        popupData.buttonFontColor.Add(butten, popBtColor.LDColorBtFont);

        OpenPopup(popupData, false, true);
    }

    public void ShowMessageByBaseNetworkError(string Msg, string title = "", bool bExceptPrefix = true)
    {
        PopupData popupData = new PopupData();
        popupData.title = title;
        // With the default bExceptPrefix of true the message is Msg alone; passing false with Msg
        // "12" yields "Network ERROR", a newline, then "CODE: 12".
        popupData.message = ((bExceptPrefix == true) ? string.Empty : "Network ERROR\nCODE: ") + Msg;
        // Confirming quits the application, as in the server-error popup.
        popupData.buttonDic.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), () =>
        {
            Application.Quit();
        });
        popButtonColor popBtColor = new popButtonColor();
        popupData.buttonColor.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), popBtColor.LDColorBt);
        popupData.buttonFontColor.Add(TableManager.GetExternalLocalizeString("OK_String_01", Util.GetLanguage()), popBtColor.LDColorBtFont);
        OpenPopup(popupData, false, true);
    }

    public bool ShowMessageByCode(string strCode, Action action, bool popup = true)
    {
        // Supplies no replace data and no second action, so a second button, if the row has one,
        // keeps its table-defined behaviour.
        return ShowMessageByCode(strCode, null, action, null, popup);
    }

    public void ShowMessageByNoneMessageCode(string title, string msg , string buttnDicmsg, Action action = null)
    {
        PopupData popupData = new PopupData();

        popupData.title = title;
        popupData.message = msg;
        // A supplied action runs as given and does not hide the popup itself; without one, the
        // button quits the application.
        if (action != null)
        {
            popupData.buttonDic.Add(buttnDicmsg.ToString(), () =>
            {
                action();
            });
        }
        else if (action == null)
        {
            popupData.buttonDic.Add(buttnDicmsg.ToString(), () =>
            {
                Application.Quit();
            });
        }

        popButtonColor popBtColor = new popButtonColor();
        popupData.buttonColor.Add(buttnDicmsg.ToString(), popBtColor.LDColorBt);
        popupData.buttonFontColor.Add(buttnDicmsg.ToString(), popBtColor.LDColorBtFont);
        // Uses the OpenPopup defaults: no cancel button, shown through ShowPopupPanel.
        OpenPopup(popupData);
    }


    /// <summary>
    /// Returns false only when strCode is null or when neither the code nor the
    /// common_server_message fallback is in the message table; otherwise it opens the popup and
    /// returns true.
    /// </summary>
    public bool ShowMessageByCode(string strCode, object[] replaceDatas = null, Action action = null, Action action1 = null, bool popup = true)
    {
        if( strCode == null )
        {
            return false;
        }
        
        // Single quotes are stripped before the lookup, so a code passed as 'abc' finds the row
        // for abc.
        var m = TableManager.GetMessageByCode(strCode.Replace("'", string.Empty));
        
        if ( m == null )
        {
            Debug.Log("Can't Find StrMessageCode:  " + strCode);
            // An unknown code falls back to the generic server message row instead of showing
            // nothing.
            m = TableManager.GetMessageByCode("common_server_message");
        }
        
        if ( m != null )
        {
            Action act0;
            // Without a caller action, the first button gets the row's BT1_Act behaviour from
            // GetMessageAct.
            if(action == null)
            {
                act0 = GetMessageAct(m.BT1_Act);
            }
            else
            {
                // The wrapper hides the popup before running the caller's action, so a popup the
                // action opens itself is not closed by this hide.
                act0 = () =>
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                    action();
                };
            }

            Action act1;
            if(action1 == null)
            {
                act1 = GetMessageAct(m.BT2_Act);
            }
            else
            {
                act1 = () =>
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                    action1();
                };
            }

            PopupData popupData = new PopupData();
            popupData.title = m.Title.Format();
            popupData.message = m.Message.Format(replaceDatas);
            // A label of "0" or an empty label means the row has no such button, so nothing is
            // added for it.
            if (m.BT1_Label != "0" && !string.IsNullOrEmpty(m.BT1_Label))
            {
                popupData.buttonDic.Add(m.BT1_Label.Format(), act0);
            }
            popupData.icon = m.Icon;
            // A title of "0" is copied into LabelCheck; the panel takes that as the signal to hide
            // its title icon group and drop the title.
            if (m.Title == "0")
            {
                popupData.LabelCheck = m.Title;
            }
            if (m.BT2_Label != "0" && !string.IsNullOrEmpty(m.BT2_Label))
            {
                popupData.buttonDic.Add(m.BT2_Label, act1);
            }
            popupData.LDColorTitle = m.Title_Color;

            // One popButtonColor is reused for both buttons. Each button's values are written into
            // the maps right after they are set, so the first button's entries are already stored
            // before the second button overwrites the fields.
            var popBtColor = new popButtonColor();
            if (m.BT1_Label != "0" && !string.IsNullOrEmpty(m.BT1_Label))
            {
                popBtColor.LDColorBt = m.BT1_Color;
                popBtColor.LDColorBtFont = m.BT1_Font_Color;
                popupData.buttonColor.Add(m.BT1_Label.Format(), popBtColor.LDColorBt);
                popupData.buttonFontColor.Add(m.BT1_Label.Format(), popBtColor.LDColorBtFont);
            }
            if (m.BT2_Label != "0" && !string.IsNullOrEmpty(m.BT2_Label))
            {
                popBtColor.LDColorBt = m.BT2_Color;
                popBtColor.LDColorBtFont = m.BT2_Font_Color;
                popupData.buttonColor.Add(m.BT2_Label.Format(), popBtColor.LDColorBt);
                popupData.buttonFontColor.Add(m.BT2_Label.Format(), popBtColor.LDColorBtFont);
            }

		    // When popup is false, the popup goes through ShowPanel with relay data instead of
		    // ShowPopupPanel; there is no cancel button.
		    OpenPopup(popupData, false, popup);

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same table-driven popup as ShowMessageByCode, plus a price shown on the first button. When
    /// the player cannot afford the price in currencyType, the first button's behaviour may be
    /// replaced.
    /// </summary>
    public bool ShowBuyMessageByCode(
        string strCode,
        int currencyType,
        int price,
        object[] replaceDatas = null,
        Action action = null,
        Action action1 = null,
        bool IsShowCurrencyShop = true)
    {
        // If the check fails and IsShowCurrencyShop is set, the caller's action is discarded. The
        // first button instead opens the Not_Enough_Move_Shop message, with the currency name
        // filling both placeholders, and confirming that message opens the shop for the same
        // currency. With IsShowCurrencyShop false, the original action stays even when the balance
        // is short.
        if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, price) == false)
        {
            if (IsShowCurrencyShop)
            {
                action = () =>
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop",
                                new object[] { Util.GetCurrencyName(currencyType), Util.GetCurrencyName(currencyType) },
                                () =>
                                {
                                    Util.ShowCurrencyShop(currencyType);
                                });
                };
            }
        }
        
        var m = TableManager.GetMessageByCode(strCode.Replace("'", string.Empty));
        
        if (m == null)
        {
            Debug.Log("Can't Find StrMessageCode:  " + strCode);
            m = TableManager.GetMessageByCode("common_server_message");
        }

        if (m != null)
        {
            Action act0;
            if (action == null)
            {
                act0 = GetMessageAct(m.BT1_Act);
            }
            else
            {
                act0 = () =>
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                    action();
                };
            }

            Action act1;
            if (action1 == null)
            {
                act1 = GetMessageAct(m.BT2_Act);
            }
            else
            {
                act1 = () =>
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                    action1();
                };
            }

            PopupData popupData = new PopupData();
            popupData.title = m.Title.Format();
            popupData.message = m.Message.Format(replaceDatas);
            if (m.BT1_Label != "0" && !string.IsNullOrEmpty(m.BT1_Label))
            {
                popupData.buttonDic.Add(m.BT1_Label.Format(), act0);
            }
            if (m.BT2_Label != "0" && !string.IsNullOrEmpty(m.BT2_Label))
            {
                popupData.buttonDic.Add(m.BT2_Label.Format(), act1);
            }

            // Only the first button gets currency data, so the panel builds it as a currency
            // button showing this type and price, and the second as a plain label button.
            popCurrencyData currencyData = new popCurrencyData();
            currencyData.currencyTpye = currencyType;
            currencyData.price = price;
            if (m.BT1_Label != "0" && !string.IsNullOrEmpty(m.BT1_Label))
            {
                popupData.currencyButtonDic.Add(m.BT1_Label.Format(), currencyData);
            }

            popupData.icon = m.Icon;
            if (m.Title == "0")
            {
                popupData.LabelCheck = m.Title;
            }
            popupData.LDColorTitle = m.Title_Color;

            var popBtColor = new popButtonColor();
            if (m.BT1_Label != "0" && !string.IsNullOrEmpty(m.BT1_Label))
            {
                popBtColor.LDColorBt = m.BT1_Color;
                popBtColor.LDColorBtFont = m.BT1_Font_Color;
                popupData.buttonColor.Add(m.BT1_Label.Format(), popBtColor.LDColorBt);
                popupData.buttonFontColor.Add(m.BT1_Label.Format(), popBtColor.LDColorBtFont);
            }
            if (m.BT2_Label != "0" && !string.IsNullOrEmpty(m.BT2_Label))
            {
                popBtColor.LDColorBt = m.BT2_Color;
                popBtColor.LDColorBtFont = m.BT2_Font_Color;
                popupData.buttonColor.Add(m.BT2_Label.Format(), popBtColor.LDColorBt);
                popupData.buttonFontColor.Add(m.BT2_Label.Format(), popBtColor.LDColorBtFont);
            }

            // Always shown through ShowPopupPanel with no cancel button; unlike ShowMessageByCode,
            // there is no popup flag here.
            OpenPopup(popupData);

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shows an account popup for another user with a visit button and, for users not in the
    /// friends map, an add-friend button.
    /// </summary>
    public void ShowUserVisitAndFreind(WELVAVEX.Account.Delegatee delegatee, string nick, long uid, Action action1 = null)
    {
        var popBtColor = new popButtonColor();
        var popupData = new PopupData();
        popupData.titleAcountInfo = delegatee;
        popupData.titleAcountInfoNick = nick;
        popupData.buttonDic.Add(TableManager.ParseUICode("Chatting_UI_15", true), () =>
        {
            // Visiting does not hide the popup here; action1, if given, runs after the visit panel
            // is requested.
            Singleton<GameManager>.instance.UIManager.ShowVisitPanel(uid);
            if (action1 != null)
            {
                action1();
            }
        });
        popupData.buttonColor.Add(TableManager.ParseUICode("Chatting_UI_15", true).ToString(), popBtColor.LDColorBt);
        popupData.buttonFontColor.Add(TableManager.ParseUICode("Chatting_UI_15", true).ToString(), popBtColor.LDColorBtFont);

        // Friendship is checked by using the uid's string form as the key of the friends map.
        if (!Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(uid.ToString()))
        {
            popupData.message = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_14", false), nick);
            popupData.buttonDic.Add(TableManager.ParseUICode("Chatting_UI_16", true), () =>
            {
                // The popup is hidden before the friend request is sent.
                Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                Singleton<GameManager>.instance.UIManager.FriendAddRequest(uid);
            });
            popupData.buttonColor.Add(TableManager.ParseUICode("Chatting_UI_16", true).ToString(), popBtColor.LDColorBt);
            popupData.buttonFontColor.Add(TableManager.ParseUICode("Chatting_UI_16", true).ToString(), popBtColor.LDColorBtFont);
        }
        else
        {
            popupData.message = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_20", false), nick);
            popupData.buttonColor.Add(TableManager.ParseUICode("Chatting_UI_20", true).ToString(), popBtColor.LDColorBt);
            popupData.buttonFontColor.Add(TableManager.ParseUICode("Chatting_UI_20", true).ToString(), popBtColor.LDColorBtFont);
        }

        // cancelButton is true here; the account title set above is what makes the panel turn on
        // its close button.
        OpenPopup(popupData, true);
    }

    /// <summary>
    /// When popup is true, ShowPopupPanel gets the bare object array; when false, ShowPanel gets
    /// the same array wrapped in BaseUIRelayData for POPUP_PANEL.
    /// </summary>
    public void OpenPopup(PopupData popupData, bool cancelButton = false, bool popup = true)
    {
        if( popup )
        {
            Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.POPUP_PANEL, new object[] { popupData, cancelButton });
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.POPUP_PANEL, new BaseUIRelayData(UI_PANEL.POPUP_PANEL, new object[] { popupData, cancelButton }));
        }
    }

    /// <summary>
    /// Maps a table button action number to a delegate. Values with no matching case reach default
    /// and keep the initial delegate, which only hides the popup.
    /// </summary>
    public static Action GetMessageAct(int ButtonActValue)
    {
        Action messageAct = () =>
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
        };

        switch ((MESSAGE_ACT_NUM)ButtonActValue)
        {
            // NONE and CLOSE_POPUP behave the same as the default.
            case MESSAGE_ACT_NUM.NONE:
            case MESSAGE_ACT_NUM.CLOSE_POPUP:
                messageAct = () =>
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;
            // Reloads through the ReStart level without hiding the popup first.
            case MESSAGE_ACT_NUM.RE_START:
                messageAct = () =>
                {
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
                };
                break;
            case MESSAGE_ACT_NUM.QUIT_GAME:
                messageAct = () =>
                {
                    Application.Quit();
                };
                break;
            // The shop opens before the popup is hidden.
            case MESSAGE_ACT_NUM.MOVE_CASH_SHOP:
                messageAct = () =>
                {
                    Util.ShowCurrencyShop(1);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;

            // Closes the gold shop, energy shop and shop popup panels before opening currency shop
            // 2, then hides the message popup.
            case MESSAGE_ACT_NUM.MOVE_GOLD_SHOP:
                messageAct = () =>
                {
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GOLD_SHOP_PANEL);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ENERGY_SHOP_PANEL);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
                    Util.ShowCurrencyShop(2);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;

            case MESSAGE_ACT_NUM.MOVE_CASTLE_SHOP:
                messageAct = () =>
                {
                    Util.ShowCurrencyShop(8);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;

            case MESSAGE_ACT_NUM.MOVE_ENERGY_SHOP:
                messageAct = () =>
                {
                    Util.ShowShop_CategoryGroup(10);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;

            // Opens the guild panel and leaves the message popup open.
            case MESSAGE_ACT_NUM.MOVE_RAID_GUILD_RECEIPT:
                messageAct = () =>
                {
                    Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
                };
                break;

            case MESSAGE_ACT_NUM.MOVE_DARK_SHOP:
                messageAct = () =>
                {
                    Util.ShowShop_CategoryGroup(24);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;

            // Opens the friend boss ruins panel and leaves the message popup open.
            case MESSAGE_ACT_NUM.MOVE_FRIEND_BOSS_RUINS:
                messageAct = () =>
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL);
                };
                break;

            case MESSAGE_ACT_NUM.MOVE_HERO_GAMBLE:
                messageAct = () =>
                {
                    // Opens the inventory panel with relay value 1.
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INVEN_PANEL, new BaseUIRelayData(UI_PANEL.INVEN_PANEL, 1));
                };
                break;

            // Acts only when a shop panel exists. For category group 10 it clears the hidden-shop
            // open flag and goods-list permission; for group 24 it clears the dark-shop ones. It
            // then calls ShowShopPanel(7) and hides the popup. With no shop panel, the button does
            // nothing.
            case MESSAGE_ACT_NUM.MOVE_HIDDEN_SHOP:
                messageAct = () =>
                {
                    var shopPanelObj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL);
                    if(shopPanelObj != null)
                    {
                        var shopPanel = shopPanelObj.GetComponent<ShopPanel>();
                        if(shopPanel.curCategoryGroup == 10)
                        {
                            Singleton<GameManager>.instance.GamedataManager.SetIsHiddenShopOpen(false);
                            Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList = false;
                        }
                        else if(shopPanel.curCategoryGroup == 24)
                        {
                            Singleton<GameManager>.instance.GamedataManager.SetIsDakShopOpen(false);
                            Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList = false;
                        }
                        shopPanel.ShowShopPanel(7);
                        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                    }
                };
                break;

            // Makes sure the main panel exists, requests a stash box refresh for the item the
            // network data records as lacking, and hides the popup.
            case MESSAGE_ACT_NUM.MOVE_MAIL:
                messageAct = () =>
                {
                    if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null)
                    {
                        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
                    }
                    WELVAVEX.Item lackItem = Singleton<GameManager>.instance.NetdataManager.GetRecieveLackItem();
                    Singleton<GameManager>.instance.NetworkManager.StashBoxRefreshReq(lackItem);
                    Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
                };
                break;

            case MESSAGE_ACT_NUM.MOVE_SPIRIT_GAMBLE:
            messageAct = () =>
                {
                    Debug.LogError("SHOW SPIRIT INVEN");
                };
                break;
                
            default:
                break;
        }

        return messageAct;
    }
}
