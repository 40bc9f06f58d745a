/*
 * Fades BackImg from alpha 0 to 1 over FadeOutTime seconds of real time, then loads the scene
 * named in the relay data. For example, 0.25 s into a 0.5 s fade, alpha is 0.5.
 */
using UnityEngine;

public class FadeOutPanel : BasePanel
{
    private float StartTime;
    private string strLoadLevel = string.Empty;

    public UISprite BackImg;
    public float FadeOutTime = 0.5f;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        StartTime = Time.realtimeSinceStartup;

        if (data != null && data.relayValue != null)
        {
            strLoadLevel = (string)data.relayValue;
        }
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup - StartTime <= FadeOutTime)
        {
            BackImg.alpha = (Time.realtimeSinceStartup - StartTime) / FadeOutTime;
        }
        else
        {
            Application.LoadLevel(strLoadLevel);
        }

    }
}
