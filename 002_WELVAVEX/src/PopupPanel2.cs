/*
 * Builds the message popup from the PopupData stored in the first slot of the relayed object
 * array. It sets up the title area, the message text and one button per label, then colors the
 * title bar. Buttons are prefab instances under buttonRoot, recorded in ButtonList in creation
 * order, so Escape clicks the most recently added one. A blur panel is shown behind the popup on
 * Init and removed on Hide.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupPanel2 : BasePanel {

    public UILabel messageLabel;
    public GameObject titleRoot;
    public GameObject MessageRoot;
    public GameObject buttonRoot;
    public GameObject commonTitlePrf;
    public GameObject commonTitleAccountInfoPrf;
    public GameObject commonButtonPrf;
    public GameObject commonCurrencyButtonPrf;
    public GameObject TitleImageGroup;
    public UISprite titleColorSprite;

    /// <summary>
    /// Buttons in creation order; OnEscape relies on the last entry.
    /// </summary>
    public List<GameObject> ButtonList = new List<GameObject>();  

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        object[] relayData = data.relayValue as object[];
        if (relayData[0] != null)
        {
            PopupData popupData = (PopupData)relayData[0];

            // The close button starts hidden and is turned back on only for account-info popups
            // below.
            transform.FindChild("CloseButton").gameObject.SetActive(false);

            // A LabelCheck of "0" hides the icon group and nulls the title, so the title block
            // below is skipped.
            if (popupData.LabelCheck == "0" )
            {
                TitleImageGroup.SetActive(false);

                popupData.title = null;
            }
            else
            {
                TitleImageGroup.SetActive(true);
                Singleton<GameManager>.instance.UIManager.SetIcon(TitleImageGroup.transform.FindChild("RewardBoxIcon").GetComponent<UISprite>(), popupData.icon);
            }
            // Account popups get the account title, the close button and no reward icon.
            if (popupData.titleAcountInfo != null)
            {
                AddTitle(popupData.titleAcountInfo, popupData.titleAcountInfoNick);
                transform.FindChild("CloseButton").gameObject.SetActive(true);
                TitleImageGroup.transform.FindChild("RewardBoxIcon").gameObject.SetActive(false);
            }
            if (popupData.title != null)
            {
                AddTitle(popupData.title);
            }
            if (popupData.message != null)
            {
                AddMessage(popupData.message);
            }
            // Set once a currency button is built; plain buttons enumerated after it are resized
            // to the currency prefab's sprites.
            bool isCurrencyButtonActive = false;
            foreach (string msg in popupData.buttonDic.Keys)
            {
                if (msg == null)
                    return;

                if (popupData.currencyButtonDic.ContainsKey(msg))
                {
                    AddCurrencyButton(msg, popupData.buttonDic[msg], popupData.currencyButtonDic[msg].currencyTpye, popupData.currencyButtonDic[msg].price, popupData.buttonColor[msg], popupData.buttonFontColor[msg]);
                    isCurrencyButtonActive = true;
                }
                else
                {
                    if (popupData.buttonDic[msg] == null || popupData.buttonColor == null || popupData.buttonFontColor == null)
                        return;

                    AddButton(msg, popupData.buttonDic[msg], popupData.buttonColor[msg], popupData.buttonFontColor[msg], isCurrencyButtonActive);
                }
            }

            // An unknown LDColor id falls back to a fixed color.
            var ldColorData = TableManager.GetLDColorByID(popupData.LDColorTitle);
            if (ldColorData == null)
                titleColorSprite.color = Variable.GetColor(112, 58, 0);
            else
                titleColorSprite.color = Util.GetLDColor(ldColorData);
        }
        else
        {
            // Without data, the panel calls CloseClick instead of building anything.
            CloseClick();
        }
        Singleton<GameManager>.instance.UIManager.ShowBlurPanel(true, gameObject);
    }
    public override void Hide()
    {
        base.Hide();
        Singleton<GameManager>.instance.UIManager.ShowBlurPanel(false, gameObject);
    }
    public void AddTitle(WELVAVEX.Account.Delegatee titleAccountInfo, string nick = "")
    {
        GameObject obj = NGUITools.AddChild(titleRoot, commonTitleAccountInfoPrf);
        var titleAcountInfoScript = obj.GetComponent<Common_TitleAcountInfo>();
        titleAcountInfoScript.SetTitle(nick, titleAccountInfo.idx, titleAccountInfo.bg);
    }

    public void AddTitle(string title, string icon = "")
    {
        GameObject obj = NGUITools.AddChild(titleRoot, commonTitlePrf);
        var Script = obj.GetComponent<Common_Title>();

        Script.SetTitle(title);
    }

    public void AddMessage(string msg)
    {
        messageLabel.text = msg;
        // Messages over 200 characters use size 25 and others use 30; for example, a 250-character
        // message gets 25.
        if (msg.Length > 200)
        {
            messageLabel.fontSize = 25;
        }
        else
        {
            messageLabel.fontSize = 30;
        }

        GameObject Target, Target2, Target3, Target4;

        // The font size is set first because the printed height depends on it. Height divided by
        // font size approximates the line count: at size 30, a height of 90 or less counts as at
        // most three lines. In that case the four background sprites are detached from their
        // anchor targets.
        if (messageLabel.printedSize.y / messageLabel.fontSize <= 3)
        {
            Target  = transform.Find("Background").gameObject;
            Target2 = transform.Find("DecoBackground").gameObject;
            Target3 = transform.Find("MessageBackInsideGround").gameObject;
            Target4 = transform.Find("MessageBackSerifGround").gameObject;

            if (!Target || !Target2 || !Target3 || !Target4)
                return;
            
            SetAnchorTargetInitializationOfUISprite(Target);
            SetAnchorTargetInitializationOfUISprite(Target2);
            SetAnchorTargetInitializationOfUISprite(Target3);
            SetAnchorTargetInitializationOfUISprite(Target4);
        }
    }
    private void SetAnchorTargetInitializationOfUISprite(GameObject TargetObject)
    {
        TargetObject.GetComponent<UISprite>().leftAnchor.target = null;
        TargetObject.GetComponent<UISprite>().rightAnchor.target = null;
        TargetObject.GetComponent<UISprite>().topAnchor.target = null;
        TargetObject.GetComponent<UISprite>().bottomAnchor.target = null;
    }
    
    public void AddButton(string msg, Action callback, int btColor, int btLabelColor, bool isCurrencyButtonActive = false)
    {
        var obj = NGUITools.AddChild(buttonRoot, commonButtonPrf);
        obj.GetComponent<Common_LabelButton>().SetColor(btColor, btLabelColor);
        obj.GetComponent<Common_LabelButton>().Set(msg);
        // Copies the sizes of the currency prefab's Background, LeftSprite and RightSprite so this
        // plain button matches the currency buttons in the same row.
        if (isCurrencyButtonActive)
        {
            obj.GetComponent<Common_LabelButton>().SetButtonSize(commonCurrencyButtonPrf.transform.Find("PopupPanelGroup").FindChild("Background").GetComponent<UISprite>(),
                                                                         commonCurrencyButtonPrf.transform.Find("PopupPanelGroup").FindChild("LeftSprite").GetComponent<UISprite>(),
                                                                         commonCurrencyButtonPrf.transform.Find("PopupPanelGroup").FindChild("RightSprite").GetComponent<UISprite>());
        }

        // A null callback leaves the button with no click handler.
        if (callback != null)
        {
            UIEventListener.Get(obj).onClick = (go) =>
            {
                callback();
            };
        }

        ButtonList.Add(obj);
    }

    public void AddCurrencyButton(string msg, Action callback,int currencyTpye , int price, int btColor, int btLabelColor)
    {
        var obj = NGUITools.AddChild(buttonRoot, commonCurrencyButtonPrf);
        obj.GetComponent<Common_CurrencyButton>().SetPopupColor(btColor, btLabelColor);
        obj.GetComponent<Common_CurrencyButton>().SetPopup(msg, currencyTpye, price);
        if (callback != null)
        {
            UIEventListener.Get(obj).onClick = (go) =>
            {
                callback();
            };
        }
        else
        {
            // A currency button without a callback closes the popup instead.
            UIEventListener.Get(obj).onClick = ClosePopup;
        }

        ButtonList.Add(obj);
    }

    private void Init()
    {
        // Destroys every button instantiated under buttonRoot.
        NGUITools.RemoveAllChild(buttonRoot);
    }

    public void ClosePopup(GameObject go)
    {
        // Buttons are cleared before the panel is hidden.
        Init();
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
    }

    public override void OnEscape()
    {
        // Sends a click to the last button, for example the second table button when a row defines
        // two; the list must not be empty.
        ButtonList[ButtonList.Count - 1].SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
