/*
 * Opens an embedded web view for a title and URL taken from the relay data. A plain string serves
 * as both title and URL; an object array uses element 0 as the title and element 1 as the URL, or
 * element 0 for both when it has one entry. The `WebViewObject` is created on first use and given
 * a top margin derived from `WebImage`'s position and the screen aspect ratio before the page
 * loads. `Hide` makes the view invisible and destroys it.
 */
using UnityEngine;

public class WebViewPanel : BasePanel
{
    private WebViewObject webViewObject;

    public UILabel TitleLabel;

    public GameObject WebImage;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        if (data.relayValue is string)
        {
            ShowWebPage((string)data.relayValue, (string)data.relayValue);
        }
        else if (data.relayValue is object[])
        {
            object[] arrayData = data.relayValue as object[];
            // An empty array, or a relay value of any other type, leaves the view unopened.
            if (arrayData.Length > 1)
            {
                ShowWebPage((string)arrayData[0], (string)arrayData[1]);
            }
            else if (arrayData.Length > 0)
            {
                ShowWebPage((string)arrayData[0], (string)arrayData[0]);
            }
        }
    }

    private void ShowWebPage(string strTitle, string strUrl)
    {
        TitleLabel.text = strTitle;

        if (webViewObject == null)
        {
            webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

			webViewObject.Init(cb: (string msg) =>
                               {
                                   Debug.Log(string.Format("CallFromJS[{0}]", msg));
                               },
                               err: (string msg) =>
                               {
                                   Debug.Log(string.Format("CallOnError[{0}]", msg));
                               });
        }
        
        Debug.Log(string.Format("{0}----------------- {1} : , ",Screen.width,Screen.height));

        UIRoot UiRoot = Singleton<GameManager>.instance.UIManager.UIRoot.GetComponent<UIRoot>();

        // Compares the screen aspect with the `UIRoot`'s manual aspect. Example: 1024x768 (1.33)
        // against 1280x720 (1.78) takes the first branch; with `WebImage` at y = -100, the top
        // margin is 100 × 2 × 1.33 = 266.
        if ((float)Screen.width / (float)Screen.height <
                (float)UiRoot.manualWidth / (float)UiRoot.manualHeight)
        {
            webViewObject.SetMargins(0, (int)(-WebImage.transform.localPosition.y * 2.0f * ((float)Screen.width / (float)Screen.height)), 0, 0);
        }
        else
        {
            // When the screen is as wide as the design aspect or wider, the same margin is
            // computed without the factor of 2.
            webViewObject.SetMargins(0, (int)(-WebImage.transform.localPosition.y * ((float)Screen.width / (float)Screen.height)), 0, 0);
        }
        
        webViewObject.LoadURL(strUrl);
        webViewObject.SetVisibility(true);
    }

    void Update()
    {
        // Logs the pointer position each time the primary mouse button is released.
        if (Input.GetMouseButtonUp(0))
        {
            Debug.LogWarning(Input.mousePosition);
        }
    }

    public override void Hide()
    {
        base.Hide();

        if (webViewObject != null)
        {
            webViewObject.SetVisibility(false);
            Destroy(webViewObject);
        }
    }
}
