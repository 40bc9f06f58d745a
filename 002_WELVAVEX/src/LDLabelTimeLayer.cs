/*
 * Timer layer that writes the remaining time into a UILabel, refreshing about once per elapsed
 * second and then firing an optional interval callback. SetLDLabelTimeLayer sets it up and also
 * writes the text at once.
 */
using UnityEngine;
using System;

public class LDLabelTimeLayer : TimerLayer
{
    protected FormatType eFortmatType = FormatType.Format_HourMinuteSec;
    protected string strPrefix = string.Empty;
    protected string strPostfix = string.Empty;
    protected Action callbackInterval = null;
    protected float fSecondUpdateTime = 0f;

    public UILabel kPrintTextLabel = null;

    public LDLabelTimeLayer() : base()
    {
        enLayerType = LayerType.Layer_Timer;
    }

    public override void Update(float fTickTime)
    {
        base.Update(fTickTime);
        if (bTryToRemove == true) return;

        if (kPrintTextLabel == null)
        {
            // A missing label asks the timer system to remove this layer instead of updating it.
            if (bRequestRemove == false) bRequestRemove = true;
            return;
        }
        // Example: with the last refresh at 3.2 s, the text updates again once fElapseTime reaches
        // 4.2 s.
        if (fElapseTime - fSecondUpdateTime >= 1f)
        {
            fSecondUpdateTime = fElapseTime;
            kPrintTextLabel.text = BuildTimeFormatFromSeconds(eFortmatType, fRemainIntervalTime, strPrefix, strPostfix);
            
            //남은 시간을 출력할 때에 이벤트가 필요하다면 사용권장. 
            if (callbackInterval != null) callbackInterval();

        }
    }

    public override void Clear()
    {
        kNotifyFunc = null;
        callbackInterval = null;

        // Drops both callbacks so nothing fires after removal is requested.
        bTryToRemove = true;
    }

    public void SetLDLabelTimeLayer(UILabel _printTextLabel, FormatType _enFormatType, string _strPrefix = "", string _strPostfix = "", Action _callbackInterval = null)
    {
        kPrintTextLabel = _printTextLabel;
        eFortmatType = _enFormatType;
        strPrefix = _strPrefix;
        strPostfix = _strPostfix;
        callbackInterval = _callbackInterval;

        if (kPrintTextLabel != null)
        {
            kPrintTextLabel.text = BuildTimeFormatFromSeconds(eFortmatType, fRemainIntervalTime, strPrefix, strPostfix);
        }
    }
}
