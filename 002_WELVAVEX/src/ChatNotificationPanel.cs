/*
 * Stacks incoming notification texts in a grid and closes once all of them have finished.
 * TextCount counts live text groups. Base Init runs only at zero, so later texts are added to the
 * open panel. Each text ends by calling ApearEnd, which decrements the count and closes the panel
 * at zero.
 */
using UnityEngine;

public class ChatNotificationPanel : BasePanel
{
	public float BackMoveTime = 0.5f;
	public float TextDirectionTime = 1.0f;
	public float ApearTime = 2.0f;
	
	public UIGrid RootGrid;
	public GameObject TextGroupObj;
	
	private int TextCount = 0;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		if (TextCount <= 0)
		{
			base.Init(panel, data);
		}
			

		
		BeginDirection((string)data.relayValue);
		
	}
	

	
	private void BeginDirection(string NewText)
	{
		TextCount++;
		GameObject textGroup = NGUITools.AddChild(RootGrid.gameObject, TextGroupObj);
		textGroup.GetComponent<NotificationTextGroup>().SetTextGroup(NewText, BackMoveTime, TextDirectionTime, ApearTime);
		textGroup.GetComponent<NotificationTextGroup>().EndDelegate = ApearEnd;
		
		RootGrid.repositionNow = true;
	}

	private void ApearEnd()
	{
		TextCount--;
		if (TextCount <= 0)
		{
			CloseClick();
		}
	}
	
}
