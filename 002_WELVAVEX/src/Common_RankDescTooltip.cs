/*
 * Positions a tooltip with a title and a description next to a target transform, and switches its
 * pointer sprites. Init stores the text, the side the tooltip was created on and the offsets, so
 * it must run before SetFollowObject. SetFollowObject anchors the widget cached in Awake to the
 * target using those offsets. DetachFollowObject drops the anchors again and pins the tooltip to
 * one panel edge, chosen by which half of the panel the target sits in. Both placement methods
 * first hide all four pointer sprites and reset detachMoveRoot, then show at most one sprite.
 */
using UnityEngine;

public class Common_RankDescTooltip : MonoBehaviour
{
	public UILabel titleLabel;

	public UILabel descLabel;

	public GameObject detachMoveRoot;

	public UISprite center_Left;

	public UISprite center_Right;

	public UISprite bottom_Left;

	public UISprite bottom_Right;

	[HideInInspector]
	public int FollowPosX;

	[HideInInspector]
	public int FollowPosY;

	[HideInInspector]
	public int BotDetachDistance;

	/// <summary>
	/// The side the tooltip was created on. LEFT shows the right-hand pointer sprites and RIGHT
	/// shows the left-hand ones, while TOP and BOT show no pointer in either placement method.
	/// </summary>
	private Common_RankDescTooltip.FollowPosType createPos;

	private UIWidget cachedWidget;

	private void Awake()
	{
		this.cachedWidget = base.gameObject.GetComponent<UIWidget>();
	}

	public void Init(Common_RankDescTooltip.FollowPosType _createPos, string titleStr, string descStr, int followPosX, int followPosY, int botDetachDistance)
	{
		this.createPos = _createPos;
		this.titleLabel.text = titleStr;
		this.descLabel.text = descStr;
		this.FollowPosX = followPosX;
		this.FollowPosY = followPosY;
		this.BotDetachDistance = botDetachDistance;
	}

	public void SetFollowObject(Transform objTrs)
	{
		this.cachedWidget.SetAnchor(objTrs);
		this.cachedWidget.leftAnchor.absolute = this.FollowPosX;
		this.cachedWidget.rightAnchor.absolute = this.FollowPosX;
		this.cachedWidget.bottomAnchor.absolute = this.FollowPosY;
		this.cachedWidget.topAnchor.absolute = this.FollowPosY;
		// Runs the widget's update at once, so the new anchors take effect in this call rather
		// than on a later frame.
		this.cachedWidget.Update();
		this.center_Left.gameObject.SetActive(false);
		this.center_Right.gameObject.SetActive(false);
		this.bottom_Left.gameObject.SetActive(false);
		this.bottom_Right.gameObject.SetActive(false);
		// Clears any upward shift left by an earlier DetachFollowObject.
		this.detachMoveRoot.transform.localPosition = Variable.GetVector3(0f, 0f, 0f);
		Common_RankDescTooltip.FollowPosType followPosType = this.createPos;
		if (followPosType != Common_RankDescTooltip.FollowPosType.LEFT)
		{
			if (followPosType == Common_RankDescTooltip.FollowPosType.RIGHT)
			{
				this.center_Left.gameObject.SetActive(true);
			}
		}
		else
		{
			this.center_Right.gameObject.SetActive(true);
		}
	}

	public bool IsFollowObject(Transform objTrs)
	{
		// Only the top anchor's target is compared, and a missing widget counts as not following.
		return !(this.cachedWidget == null) && this.cachedWidget.topAnchor.target == objTrs;
	}

	public void DetachFollowObject(Transform objTrs, Vector3[] panelWorldCorners)
	{
		if (this.IsFollowObject(objTrs))
		{
			// Clearing all four targets stops the widget from tracking objTrs; this only happens
			// when it was tracking that same transform.
			this.cachedWidget.leftAnchor.target = null;
			this.cachedWidget.rightAnchor.target = null;
			this.cachedWidget.topAnchor.target = null;
			this.cachedWidget.bottomAnchor.target = null;
			this.cachedWidget.ResetAnchors();
			this.cachedWidget.UpdateAnchors();
		}
		this.center_Left.gameObject.SetActive(false);
		this.center_Right.gameObject.SetActive(false);
		this.bottom_Left.gameObject.SetActive(false);
		this.bottom_Right.gameObject.SetActive(false);
		this.detachMoveRoot.transform.localPosition = Variable.GetVector3(0f, 0f, 0f);
		// The midpoint of corners 0 and 2 is the panel centre, and only its y is used. A target at
		// exactly the centre height matches neither branch, so no pointer shows and the tooltip
		// stays where it is.
		Vector3 b = Vector3.Lerp(panelWorldCorners[0], panelWorldCorners[2], 0.5f);
		Common_RankDescTooltip.FollowPosType followPosType = this.createPos;
		if (followPosType != Common_RankDescTooltip.FollowPosType.LEFT)
		{
			if (followPosType == Common_RankDescTooltip.FollowPosType.RIGHT)
			{
				// Above the centre, the tooltip moves to the height of corner 2 and keeps its x
				// and z.
				if (objTrs.position.y > b.y)
				{
					this.center_Left.gameObject.SetActive(true);
					base.transform.position = Variable.GetVector3(base.transform.position.x, panelWorldCorners[2].y, base.transform.position.z);
				}
				else if (objTrs.position.y < b.y)
				{
					this.bottom_Left.gameObject.SetActive(true);
					base.transform.position = Variable.GetVector3(base.transform.position.x, panelWorldCorners[0].y, base.transform.position.z);
					// Below the centre, the tooltip drops to the height of corner 0 and its
					// content is raised, e.g. a BotDetachDistance of 40 lifts detachMoveRoot by 40
					// units.
					this.detachMoveRoot.transform.localPosition = Variable.GetVector3(0f, (float)this.BotDetachDistance, 0f);
				}
			}
		}
		else if (objTrs.position.y > b.y)
		{
			this.center_Right.gameObject.SetActive(true);
			base.transform.position = Variable.GetVector3(base.transform.position.x, panelWorldCorners[2].y, base.transform.position.z);
		}
		else if (objTrs.position.y < b.y)
		{
			this.bottom_Right.gameObject.SetActive(true);
			base.transform.position = Variable.GetVector3(base.transform.position.x, panelWorldCorners[0].y, base.transform.position.z);
			this.detachMoveRoot.transform.localPosition = Variable.GetVector3(0f, (float)this.BotDetachDistance, 0f);
		}
	}

	public enum FollowPosType
	{
		LEFT,
		TOP,
		RIGHT,
		BOT
	}
}
