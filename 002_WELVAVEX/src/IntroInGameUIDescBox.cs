/*
 * Animates the intro guide's text box. Each SetDescBox call sets the text, slides a top line in
 * from the right and a bottom line in from the left to their layout positions, then back out on
 * the opposite side, while the background and label fade in. Awake records the layout positions
 * that every later call returns the lines to, so it must run before the first SetDescBox.
 */
using UnityEngine;

public class IntroInGameUIDescBox : MonoBehaviour
{
	#region Member variables..
	public UILabel DescLabel;
	public GameObject TopLine;
	public GameObject BottomLine;
	public UISprite DescBoxBG;
	
	private Vector3 TopLineStartPos;
	private Vector3 BottomStartPos;

	/// <summary>
	/// Off-screen x in local units. The top line enters at +PosX and leaves at -PosX; the bottom
	/// line does the reverse.
	/// </summary>
	private float PosX = 1300.0f;
	#endregion

	#region Punction member functions..
	private void Awake()
	{
		TopLineStartPos = TopLine.transform.localPosition;
		BottomStartPos  = BottomLine.transform.localPosition;
	}

	private void Start()
	{
	}
	#endregion

	#region 내부 호출 함수..
	public void SetDescBox(string descString)
	{
		DescLabel.text = descString;

		// Old tweens are destroyed so repeated calls do not carry earlier onFinished callbacks
		// into the new slide.
		TweenPosition twPosTopLine = TopLine.GetComponent<TweenPosition>();
		if(null != twPosTopLine)
			UnityEngine.Object.DestroyImmediate(twPosTopLine);

		TweenPosition twPosBottomLine = BottomLine.GetComponent<TweenPosition>();
		if (null != twPosBottomLine)
			UnityEngine.Object.DestroyImmediate(twPosBottomLine);

		twPosTopLine = TweenPosition.Begin(TopLine, 0.5f, TopLineStartPos);
		twPosTopLine.from = new Vector3(PosX, TopLineStartPos.y , 0.0f);
		twPosTopLine.onFinished.Add(new EventDelegate(delegate()
			{
				// Timeline: 0.5 s sliding in, a 0.5 s wait, then 0.5 s sliding out to -1300.
				twPosTopLine = TweenPosition.Begin(TopLine, 0.5f, new Vector3(-PosX, TopLineStartPos.y, 0.0f));
				twPosTopLine.delay = 0.5f;
		}));
		// The line jumps to its start point now, so it does not show at its rest position before
		// the tween's first update.
		TopLine.transform.localPosition = new Vector3(PosX, TopLineStartPos.y, 0.0f);

		twPosBottomLine = TweenPosition.Begin(BottomLine, 0.5f, BottomStartPos);
		twPosBottomLine.from = new Vector3(-PosX, BottomStartPos.y, 0.0f);
		twPosBottomLine.onFinished.Add(new EventDelegate(delegate()
		{
			twPosBottomLine = TweenPosition.Begin(BottomLine, 0.5f, new Vector3(PosX, BottomStartPos.y, 0.0f));
			twPosBottomLine.delay = 0.5f;
		}));
		BottomLine.transform.localPosition = new Vector3(-PosX, BottomStartPos.y, 0.0f);

		// Background and label fade from 0 to 1 over 0.5 s after a 0.5 s delay, so they appear as
		// the lines arrive. Their alpha is zeroed now so they stay hidden during the delay.
		TweenAlpha twaDescBoxBG = TweenAlpha.Begin(DescBoxBG.gameObject, 0.5f, 1f);
		twaDescBoxBG.from = 0f;
		twaDescBoxBG.delay = 0.5f;
		DescBoxBG.alpha = 0f;

		TweenAlpha twaDescLabel = TweenAlpha.Begin(DescLabel.gameObject, 0.5f, 1f);
		twaDescLabel.from = 0f;
		twaDescLabel.delay = 0.5f;
		DescLabel.alpha = 0f;
	}
	#endregion
}
