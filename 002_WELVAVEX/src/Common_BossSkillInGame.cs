/*
 * Sets up a boss skill slot in game. Init applies a smaller scale pair, the icon, the cost label
 * and a reset UI state. CheckDelayPress shows a skill tooltip once a press has been held long
 * enough.
 */
using System;
using UnityEngine;

public class Common_BossSkillInGame : Common_SkillInGame
{
	protected override void Init()
	{
		this.OriginScale = 0.5f;
		this.FocusScale = 0.55f;
		GameManager.instance.UIManager.SetIcon(this.iconSprite, this.ldSlotAgent.kLDProperty.GetSkillProperty().Icon);
		this.iconBackSprite.gameObject.SetActive(this.ldSlotAgent.kLDProperty.GetSkillProperty().Type == 4);
		if (this.specialReadyImage != null)
		{
			this.specialReadyImage.alpha = 0f;
		}
		if (this.ldSlotAgent.kLDProperty.GetSkillProperty().Cost_Type2 == 1)
		{
			// When Cost_Type2 is 1 the cost is a flat amount, floored, so 12.7 shows as "12". When
			// it is 2 the cost is a fraction shown as a percent, so 0.25 shows as "25%". Any other
			// value leaves the label as it was.
			this.costLabel.text = Mathf.FloorToInt(this.ldSlotAgent.fManaCost).ToString();
		}
		else if (this.ldSlotAgent.kLDProperty.GetSkillProperty().Cost_Type2 == 2)
		{
			this.costLabel.text = (this.ldSlotAgent.fManaCost * 100f).ToString() + "%";
		}
		this.costTimeSlider.value = 0f;
		this.globalTimeSlider.value = 0f;
		this.reserveGroup.SetActive(false);
		this.instanceEffectGroup.SetActive(false);
		this.SkillGuideGroup.SetActive(false);
		this.coolTimeLabel.text = string.Empty;
		this.reserveLabel.text = TableManager.ParseUICode("In_Game_UI_5", true);
	}

	protected override void CheckDelayPress()
	{
		// The tooltip fires only after 0.6 seconds of holding. Clearing isDelayPress afterwards
		// stops it from firing again during the same press.
		if (this.isDelayPress && this.pressStartTime + 0.6f < Time.time)
		{
			// The offset is the icon size scaled by the slot, plus 10 of padding. For example, a
			// width of 100 at scale 0.5 gives 60.
			float num = this.iconSprite.localSize.x * base.transform.localScale.x + 10f;
			float num2 = this.iconSprite.localSize.y * base.transform.localScale.y + 10f;
			string tooltip = LDStringWrapper.ParseSkillActionDescription(this.ldSlotAgent.kLDProperty.GetSkillProperty(), this.ldPlayerController.GetLDPawnStat(), true);
			// The title is wrapped in a bracketed colour code and closed with "[-]".
			string title = "[623F23]" + this.ldSlotAgent.kLDProperty.GetSkillProperty().Name + " Lv." + this.ldSlotAgent.kLDProperty.GetSkillProperty().Level.ToString() + "[-]";
			GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, base.transform, Variable.GetVector3(num, num2, 1f), new object[]
			{
				title,
				tooltip
			});
			this.isDelayPress = false;
		}
	}
}
