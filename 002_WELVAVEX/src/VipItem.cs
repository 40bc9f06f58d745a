/*
 * Shows a VIP grade's icon and display number, scaling the icon by Scale.
 */
using UnityEngine;

public class VipItem : MonoBehaviour {
	public const int NECESSARY_VIP_LEVEL = 2;

	public UISprite Icon;
	public UILabel Label;


	public void Set(int vipGrade, bool isAni = false, float Scale = 1f)
	{
		RowDataContainer.VIP.DataSegment vipData = TableManager.GetVIPByGrade(vipGrade);
		Singleton<GameManager>.instance.UIManager.SetIcon(Icon, vipData.Grade_Icon);
		Label.text = vipData.View_Grade.ToString();

		Icon.transform.localScale = Vector2.one * Scale;
		if(isAni)
		{
			// When animated, every tweener on this object restarts from its beginning.
			UITweener[] tweens = this.gameObject.GetComponents<UITweener>() as UITweener[];
			foreach(var tween in tweens)
			{
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
}
