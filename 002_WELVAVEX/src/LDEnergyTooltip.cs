/// <summary>
/// Energy recharge: time to the next point and to a full bar.
/// </summary>
public class LDEnergyTooltip : LDBaseTooltip
{
	public UILabel nextTimeLabel;
	public UILabel fullTimeLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;
		nextTimeLabel.text = TimerLayer.BuildTimeFormatFromSeconds(TimerLayer.FormatType.Format_HourMinuteSec, kNetData.GetCurrencyChargeByChargeTime((long)CURRENCY_SORT.ENERGY), string.Empty, string.Empty);
		fullTimeLabel.text = TimerLayer.BuildTimeFormatFromSeconds(TimerLayer.FormatType.Format_HourMinuteSec, kNetData.GetCurrencyChargeByChargeMax((long)CURRENCY_SORT.ENERGY), string.Empty, string.Empty);
	}
}
