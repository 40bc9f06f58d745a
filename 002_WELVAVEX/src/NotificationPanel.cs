/*
 * Provides timed text groups for on-screen messages and the panel that spawns them. The daily
 * quest group shows text with a count out of a total, then destroys itself after its appear time
 * and passes the text to EndDelegate. NotificationTextGroup slides its background in from x=2000,
 * fades the text in, and calls EndDelegate once its appear time has passed. NotificationPanel adds
 * one group per Init call, counts the live groups, and closes when the count falls to zero.
 */
using UnityEngine;

public class DailyQuestNotificationTextGroup : MonoBehaviour
{
	public Transform BackGroundTrans;
	public UILabel FrontTextLabel;
	public UILabel MidTextLabel;
	public UILabel EndTextLabel;
	public UILabel CompleteLabel;

	private float StartTime;
	public bool bComplete = false;
	public System.Action<string> EndDelegate;

	bool bEnd = false;

	string strText;

	//애니메이션 시간
	float ApearTime = 3.0f;

	void Start()
	{}

	public void SetTextGroup(string Text, int Count, int Total, float fApearTime)
	{
		bEnd = false;
		strText = Text;

		if( CompleteLabel != null )
			CompleteLabel.text = TableManager.ParseUICode("Daily_Event_Script_4", true);

		FrontTextLabel.text = Variable.GetString(Text, "( ");		
		// The count is capped at the total, so 7 out of 5 shows "5".
		MidTextLabel.text	= (Count <= Total) ? Count.ToString() : Total.ToString();

		if( Count > 9 )
			EndTextLabel.text = Variable.GetString(" / ", Total.ToString(), " )");
		else
			EndTextLabel.text = Variable.GetString(" / ", Total.ToString(), " )");

		StartTime = Time.time;
		ApearTime = fApearTime;

		FrontTextLabel.alpha = 0.0f;
		MidTextLabel.alpha= 0.0f;
		EndTextLabel.alpha= 0.0f;
	}

	void Update()
	{
		if (bEnd == true)
			return;

		// bEnd makes the destroy and EndDelegate happen only once.
		if (Time.time - StartTime > ApearTime)
		{
			bEnd = true;
			Destroy(gameObject);

			if (EndDelegate != null)
				EndDelegate(strText);
		}
	}
}

public class NotificationTextGroup : MonoBehaviour
{
	public Transform BackGroundTrans;
	public UILabel TextLabel;

	private float StartTime;
	public System.Action EndDelegate;

	bool bEnd = false;

	//배경 이동 시간
	float BackMoveTime = 0.5f;
	//텍스트 나타남 시간
	float TextDirectionTime = 1.0f;
	//애니메이션 시간
	float ApearTime = 3.0f;

	void Start()
	{}

	public void SetTextGroup(string Text, float fBackMoveTime, float fTextDirectionTime, float fApearTime)
	{
		bEnd = false;
		TextLabel.text = Text;
		StartTime = Time.time;
		BackMoveTime = fBackMoveTime;
		TextDirectionTime = fTextDirectionTime;
		ApearTime = fApearTime;


		TextLabel.alpha = 0.0f;
		// Starts the background off to the right at x=2000 so Update can slide it in.
		BackGroundTrans.localPosition = Variable.GetVector3(2000.0f, 0.0f, 0.0f);
	}

	void Update()
	{
		if (bEnd == true)
			return;

		if (Time.time - StartTime < BackMoveTime)
		{
			// Slides linearly to the origin; with BackMoveTime 0.5, at 0.25s the background is at
			// x=1000.
			BackGroundTrans.localPosition = Vector3.Lerp(Variable.GetVector3(2000.0f, 0.0f, 0.0f), Vector3.zero, 
				(Time.time - StartTime) / BackMoveTime);
		}
		else
		{
			BackGroundTrans.localPosition = Vector3.zero;

			if (Time.time - StartTime < TextDirectionTime)
			{
				// Fades in between BackMoveTime and TextDirectionTime; with 0.5 and 1.0, at 0.75s
				// alpha is 0.5.
				TextLabel.alpha = (Time.time - StartTime - BackMoveTime) / (TextDirectionTime - BackMoveTime);
			}
			else if (Time.time - StartTime > ApearTime)
			{
				TextLabel.alpha = 1.0f;

				bEnd = true;

				if (EndDelegate != null)
					EndDelegate();
			}
			else
			{
				TextLabel.alpha = 1.0f;
			}
		}
	}
}

public class NotificationPanel : BasePanel
{
	public UIGrid RootGrid;
	public GameObject TextGroupObj;

	int TextCount = 0;

    public float BackMoveTime = 0.5f;
    public float TextDirectionTime = 1.0f;
    public float ApearTime = 2.0f;

    #region Unity

    public override void Init (UI_PANEL panel, BaseUIRelayData data)
	{
		// base.Init runs only when no group is live, so a new message arriving while others show
		// just adds another group.
		if( TextCount <= 0 )
			base.Init (panel, data);

		// The relay value must be a string.
		BeginDirection((string)data.relayValue);
	}

	#endregion

	#region

	private void BeginDirection(string NewText)
	{
		++TextCount;

		GameObject TextGroup = NGUITools.AddChild(RootGrid.gameObject, TextGroupObj);
		TextGroup.GetComponent<NotificationTextGroup>().SetTextGroup(NewText, BackMoveTime, TextDirectionTime, ApearTime);
		// Every group reports back to ApearEnd, which keeps TextCount in step.
		TextGroup.GetComponent<NotificationTextGroup>().EndDelegate = ApearEnd;

		RootGrid.repositionNow = true;
	}

	private void ApearEnd()
	{
		--TextCount;

		// The panel closes when the last live group finishes.
		if (TextCount <= 0)
		{
			CloseClick();
		}
	}

	#endregion
}
