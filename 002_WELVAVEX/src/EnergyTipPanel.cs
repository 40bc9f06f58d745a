/*
 * Builds a tooltip that describes how a recharging currency refills: the charge interval, the cap,
 * the stack limit, the time to the next charge and the time until full. The relay value picks
 * either the energy text or the sanctum ticket text. SetDesc rebuilds the label on Init, on the
 * registered event, and about once a second from Update. For energy it prefers the remaining time
 * of the live "SetEnergyChargeTime" timer over the value from net data.
 */
using UnityEngine;

public class EnergyTipPanel : BasePanel
{
    public UILabel descLabel;
    public GameObject BackCollider;

    /// <summary>
    /// Values accepted from the relay data. Any other value matches neither branch of SetDesc, so
    /// the description is left untouched.
    /// </summary>
    public struct TYPE
    {
        public const int ENERGY = 1;
        public const int SPIRIT_SANCTUM_TICKET = 5;
    }

    /// <summary>
    /// Stays ENERGY when no data or no relay value is passed to Init.
    /// </summary>
    int type = TYPE.ENERGY;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        if (data != null)
        {
            if (data.relayValue != null)
                type = (int)data.relayValue;
        }

        UIEventListener.Get(BackCollider).onClick = delegate(GameObject go){ CloseClick(); };

        SetDesc();

        // Paired with RemoveEvent in OnDestroy. The event gives a refresh on top of the
        // once-a-second polling in Update.
        EventListener.RegistEvent(UpdateEnergyTime);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventListener.RemoveEvent(UpdateEnergyTime);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    void SetDesc()
    {
        if (type == TYPE.ENERGY)
        {
            int chargeTime = TableManager.GetCurrencyChargeByCurrencyID((int)CurrencyType.ENERGY).Charge_Time;
            int energyMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((int)CurrencyType.ENERGY);
            int chargeValue = TableManager.GetCurrencyChargeByCurrencyID((int)CurrencyType.ENERGY).Stack_Max;

            // -1 marks that no live timer was found. Only a value of 0 or more replaces the net
            // data time below.
            float leftTimeBarSet = -1;

            if (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime") is LDLabelTimeLayer)
            {
                leftTimeBarSet = (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime") as LDLabelTimeLayer).fRemainIntervalTime;
            }

            var timeBar = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((int)CurrencyType.ENERGY));
            if (leftTimeBarSet >= 0)
            {
                timeBar = System.TimeSpan.FromSeconds(leftTimeBarSet);
            }

            // Hours come from TotalHours truncated to an int, so they can run past 23. For
            // example, 93784 seconds gives "26:03:04".
            string leftTimeBarStr = ((int)timeBar.TotalHours).ToString("00") + ":" + timeBar.Minutes.ToString("00") + ":" + timeBar.Seconds.ToString("00");
            var timeMax = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeMax((int)CurrencyType.ENERGY));
            string leftTimeMaxStr = ((int)timeMax.TotalHours).ToString("00") + ":" + timeMax.Minutes.ToString("00") + ":" + timeMax.Seconds.ToString("00");

            // The leading newline and five values fill the Common_UI_11 template. chargeTime is
            // passed as stored here, while the ticket branch converts it to hours.
            descLabel.text = "\n" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Common_UI_11", false),
                                                                      chargeTime.ToString(),
                                                                      energyMax.ToString(),
                                                                      chargeValue.ToString(),
                                                                      leftTimeBarStr,
                                                                      leftTimeMaxStr);
        }
        else if (type == TYPE.SPIRIT_SANCTUM_TICKET)
        {
            int chargeTime = TableManager.GetCurrencyChargeByCurrencyID((int)CurrencyType.MINUTEDISC).Charge_Time;
            int ticketMax = Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeMax((int)CurrencyType.MINUTEDISC);
            int chargeValue = TableManager.GetCurrencyChargeByCurrencyID((int)CurrencyType.MINUTEDISC).Stack_Max;

            // The ticket branch reads net data only and does not consult any live timer.
            var timeBar = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeTime((int)CurrencyType.MINUTEDISC));
            string leftTimeBarStr = ((int)timeBar.TotalHours).ToString("00") + ":" + timeBar.Minutes.ToString("00") + ":" + timeBar.Seconds.ToString("00");
            var timeMax = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetCurrencyChargeByChargeMax((int)CurrencyType.MINUTEDISC));
            string leftTimeMaxStr = ((int)timeMax.TotalHours).ToString("00") + ":" + timeMax.Minutes.ToString("00") + ":" + timeMax.Seconds.ToString("00");

            descLabel.text = "\n" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Spirit_Sanctum_UI_12", false),
                UnityEngine.Mathf.RoundToInt(chargeTime / 60f / 60f).ToString(),
                ticketMax.ToString(),
                chargeValue.ToString(),
                leftTimeBarStr,
                leftTimeMaxStr);
        }
    }

    void UpdateEnergyTime()
    {
        SetDesc();
    }

    /// <summary>
    /// Game time of the last refresh in Update. It starts at 0, so the first frame after one second
    /// of play refreshes at once.
    /// </summary>
    float LastUpdateTime;
    void Update()
    {
        // Polling keeps the countdown strings moving between events, with at most one rebuild per
        // second.
        if ((Time.time - LastUpdateTime) > 1f)
        {
            LastUpdateTime = Time.time;
            SetDesc();
        }
    }
}
