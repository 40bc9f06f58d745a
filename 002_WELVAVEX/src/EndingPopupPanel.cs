/*
 * Shows an ending popup that pauses the game while open and offers to quit the application or open
 * a homepage. Init saves Time.timeScale and sets it to 0. Hide restores the saved scale and hands
 * escape handling back to the panel given in the relay data. InitParseText takes the label texts
 * and homepage URL from external localized strings before the LD repository has loaded, and from
 * UI codes afterwards.
 */
using UnityEngine;

public class EndingPopupPanel : BasePanel
{
    public GameObject UrlTexture;

    public string url;

    public string strHomepageURL;

    BasePanel returnpanel;

    private float SavedScale;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // Saved so that Hide restores whatever scale was active before, not just 1.
        SavedScale = Time.timeScale;
        Time.timeScale = 0;

        if (data != null)
        {
            // Only a BasePanel relay value is kept; anything else leaves returnpanel null, and
            // Hide then calls no panel.
            if (data.relayValue is BasePanel)
            {
                returnpanel = data.relayValue as BasePanel;
            }
        }
    }

    public override void Hide()
    {
        base.Hide();

        Time.timeScale = SavedScale;

        if (returnpanel != null)
        {
            returnpanel.OnEscapeReturn();
        }
    }

    private void SetUrlTexutre()
    {
        Singleton<GameManager>.instance.UIManager.DownloadTexture(UrlTexture, url);
    }

    public override void OnEscape()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ENDING_POPUP_PANEL);
    }

    public void CloseButtonClicked()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ENDING_POPUP_PANEL);
    }

    public void LeftButtonClicked()
    {
        Debug.Log("LeftButtonClicked!!");
        Application.Quit();
    }

    public void RightButtonClicked()
    {
        Debug.Log("RightButtonClicked");
        Application.OpenURL(strHomepageURL);
    }

    public override void InitParseText()
    {
        // Before loading is done, labels are set by object name from external strings, and
        // base.InitParseText is not called.
        if (Singleton<GameManager>.instance.LDRepository.isLoadDone == false)
        {
            strHomepageURL = TableManager.GetExternalLocalizeString("End_Popup_URL_String_1", Util.GetLanguage());
            SetLabelText("Title Label", TableManager.GetExternalLocalizeString("Ending_UI_String_1", Util.GetLanguage()));
            SetLabelText("Desc Label", TableManager.GetExternalLocalizeString("Ending_UI_String_2", Util.GetLanguage()));
            SetLabelText("Left_Label", TableManager.GetExternalLocalizeString("Ending_UI_String_4", Util.GetLanguage()));
            SetLabelText("Right_Label", TableManager.GetExternalLocalizeString("Ending_UI_String_3", Util.GetLanguage()));
        }
        else
        {
            strHomepageURL = TableManager.ParseUICode("End_Popup_URL_1", false);
            base.InitParseText();
        }
    }

    public void SetLabelText(string strLabelName, string strLabelText)
    {
        // Searches inactive labels too, and sets only the first one whose name matches; with no
        // match, no label changes.
        UILabel[] label_list = GetComponentsInChildren<UILabel>(true);
        foreach (UILabel label in label_list)
        {
            if (label.name == strLabelName)
            {
                label.text = strLabelText;
                break;
            }
        }
    }
}
