/*
 * Runs a countdown popup with retry and cancel buttons that cancels on its own when the wait runs
 * out. Init reads the wait time and callbacks, SetLeftTime starts the clock, and Update redraws
 * the remaining time about once a second. The timeout fires only while isCancle is still false.
 */
using UnityEngine;
using System;
using TextInterpretor;

/// <summary>
/// 공통으로 사용되는 계속하기 팝업.
/// </summary>
public class BaseContinuePanel : BasePanel
{
	//타이틀
	public UILabel	titleLabel;
	//제한 시간
	public UILabel	leftTimeLabel;

	public GameObject retryButton;
	public GameObject cancleButton;

	public Action continueCallBack;
	public Action cancleCallBack;

	private float StartTime;
	private bool isCancle = false;
	private float LastUpdateTime;
	private float WaitTimeSecond = 10;	//초단위

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		// Reset so a reused panel can time out again.
		isCancle = false;

		if(data != null && data.relayValue != null)
		{
			var values = data.relayValue as object[];

			// relayValue must be an object[] whose first item is a boxed float (a boxed int fails
			// this unboxing cast), followed by the continue and cancel actions.
			SetLeftTime((float)values[0]);
			continueCallBack = values[1] as Action;
			cancleCallBack = values[2] as Action;
		}
		else
			SetLeftTime(10);

		UIEventListener.Get(retryButton).onClick = RetryClick;
		UIEventListener.Get(cancleButton).onClick = CancleClick;
	}

	protected virtual void SetLeftTime(float waitTimeSecond)
	{
		StartTime = Time.time;
		WaitTimeSecond = waitTimeSecond;
	}

	protected virtual void RetryClick(GameObject go)
	{
		isCancle = true;

		ContinueReq();
	}

	protected virtual void CancleClick(GameObject go)
	{
		isCancle = true;

		if(cancleCallBack != null)
			cancleCallBack();

		this.CloseClick();
	}

	private void Update()
	{
		// ex)자동 리프레쉬
		if(Time.time - LastUpdateTime > 1f)
		{
			LastUpdateTime = Time.time;

			// Elapsed time is checked only on these roughly once-a-second ticks, so the
			// auto-cancel can land up to about a second after the deadline.
			if(isCancle == false && Time.time - StartTime > WaitTimeSecond)
			{
				CancleClick(null);
				return;
			}

			float leftTime = WaitTimeSecond - (Time.time - StartTime);

			// Example: a wait of 10 with 3.4 s elapsed leaves 6.6, shown as 00:00:06 because
			// TimeSpan.Seconds drops the fraction.
			TimeSpan time = TimeSpan.FromSeconds(leftTime);

			leftTimeLabel.text = (time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00"));
		}
	}

	private void ContinueReq()
	{
	}
}
