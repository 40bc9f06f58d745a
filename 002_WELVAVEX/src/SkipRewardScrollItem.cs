using UnityEngine;
using LitJson;


/// <summary>
/// Reward row shown after a skipped battle; SetReward builds the icons hidden and StartDirection
/// animates them in one by one.
/// </summary>
public class SkipRewardScrollItem : MonoBehaviour
{
	public GameObject titleGroup;
	public UISprite backGround;
	public UIScrollView rewardScrollView;
	public UIGrid rewardGrid;
	public GameObject commonItemObj;
	public UILabel countLabel;
	public UILabel rewardEmptyLabel;

	public void SetReward(WELVAVEX.GameReward gameReward, int panelDepth)
	{
		titleGroup.gameObject.SetActive(false);
		backGround.gameObject.SetActive(false);

		// The scroll view's panel takes the caller's depth so stacked rows draw in the caller's
		// order.
		rewardScrollView.GetComponent<UIPanel>().depth = panelDepth;

		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Skip_Count]);

		Util.AddChilGameReward (
			gameReward,
			rewardGrid.gameObject,
			commonItemObj,
			0.85f,
			null,
			ObjPress,
			ObjDrag,
			ObjScroll,
			null);

		rewardScrollView.ResetPosition();
		rewardGrid.Reposition();

		// Icons start at zero scale so nothing shows until StartDirection tweens them in.
		for (int i=0; i  < rewardGrid.transform.childCount; i++)
		{
			rewardGrid.transform.GetChild(i).transform.localScale = Vector3.zero;
		}
	}

	public void SetReward(int Count, WELVAVEX.GameReward gameReward, int panelDepth)
	{
		rewardScrollView.GetComponent<UIPanel>().depth = panelDepth;

		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Skip_Count]);

		// The count label is only set by this overload; the other one leaves it as it is.
		countLabel.text = Count.ToString() + TableManager.ParseUICode("Common_UI_1");

		Util.AddChilGameReward (
			gameReward,
			rewardGrid.gameObject,
			commonItemObj,
			0.85f,
			null,
			ObjPress,
			ObjDrag,
			ObjScroll,
			null);

		rewardScrollView.ResetPosition ();
		rewardGrid.Reposition ();

		for (int i = 0; i < rewardGrid.transform.childCount; i++) {
			rewardGrid.transform.GetChild (i).transform.localScale = Vector3.zero;
		}
	}

	public void StartDirection()
	{
		rewardEmptyLabel.text = string.Empty;

		// With no rewards there is no tween to finish, so the result panel is told at once and the
		// empty message is shown.
		if(rewardGrid.transform.childCount == 0)
		{
			GameObject panel = GameManager.instance.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_PANEL);
			if(panel != null)
			{
				// The GameObject name must parse as an int; it is the row index passed to
				// EndDirection.
				panel.GetComponent<SkipResultPanel>().EndDirection(int.Parse(this.gameObject.name));
			}

			rewardEmptyLabel.text = TableManager.ParseUICode("Result_No_Reward");
			return;
		}
		for (int i=0; i  < rewardGrid.transform.childCount; i++)
		{
			rewardGrid.GetChild(i).GetComponent<BoxCollider>().enabled = false;
			// Colliders stay off during the animation, and each icon grows from scale 2 down to
			// 0.85.
			TweenScale tween = TweenScale.Begin(rewardGrid.GetChild(i).gameObject,0.3f,Variable.GetVector3(0.85f,0.85f,0.85f));
			// Staggered start, for example the fourth icon (i = 3) begins 0.3 seconds late.
			tween.delay = 0.1f * i;
			tween.from = Vector3.one * 2;
			// Only the last icon's tween reports the end to the result panels, since it starts
			// last.
			if (i == rewardGrid.transform.childCount-1)
			{
				tween.onFinished.Add(new EventDelegate(delegate{
					GameObject panel = GameManager.instance.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_PANEL);
					if(panel != null)
					{
						panel.GetComponent<SkipResultPanel>().EndDirection(int.Parse(this.gameObject.name));
					}
					panel = GameManager.instance.UIManager.GetPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL);
					if(panel != null)
					{
						panel.GetComponent<SkipResultOnePanel>().EndDirection(int.Parse(this.gameObject.name));
					}
					NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Skip_Reward_Item]);
				}));
			} else
			{
				tween.onFinished.Add(new EventDelegate(delegate{
					NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Skip_Reward_Item]);
				}));
			}
		}
	}

	/// <summary>
	/// Forwards press, drag and scroll events to this row so the surrounding scroll view still
	/// reacts when the user touches an icon.
	/// </summary>
	private void ObjPress(GameObject GO, bool pressed)
	{
		Common_Item.AssetInfoOnPress(GO, pressed);
		this.gameObject.SendMessage("OnPress",pressed,SendMessageOptions.DontRequireReceiver);
	}
	
	private void ObjDrag(GameObject GO, Vector2 delta)
	{
		this.gameObject.SendMessage("OnDrag",delta,SendMessageOptions.DontRequireReceiver);
	}
	
	private void ObjScroll(GameObject GO, float delta)
	{
		this.gameObject.SendMessage("OnScroll",delta,SendMessageOptions.DontRequireReceiver);
	}
	
	public void Hide()
	{

	}
}
