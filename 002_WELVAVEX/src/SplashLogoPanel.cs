/*
 * Shows the splash logo for LimitTime seconds after Init and then opens the logo panel; bLoadReq
 * makes the per-frame check in Update open it only once.
 */
using UnityEngine;

#pragma warning disable
public class SplashLogoPanel : BasePanel {

    float StartTime = 0;
    bool bLoadReq = false;

    public float LimitTime = 2;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        StartTime = Time.time;
    }

    public void Update()
    {
        if(Time.time - StartTime > LimitTime)
        {
            DradevoLogoEnd();
        }
    }

    public void DradevoLogoEnd()
    {
        if (bLoadReq)
            return;

        bLoadReq = true;

        myGM.UIManager.ShowPanel(UI_PANEL.LOGO_PANEL);

    }

}
