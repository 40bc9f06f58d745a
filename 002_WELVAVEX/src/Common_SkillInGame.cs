/*
 * Drives one in-game skill button for a slot of a player controller. SetSkillSlotAgent binds the
 * slot, looks up its usable slot agent, subscribes to the controller's skill-use event and calls
 * Init; SetSkillEmpty shows a blank slot instead. Update refreshes the cooldown sliders, the MP
 * tint, the reserve mark and the highlight, and stops for good once the pawn's HP reaches zero. A
 * click uses the skill, or toggles a reservation when the slot cannot be used right now. A press
 * held past 0.6 s shows a description tooltip; CheckDelayPress and SkillOnPress share isDelayPress
 * and pressStartTime to manage this.
 */
using System;
using UnityEngine;

public class Common_SkillInGame : MonoBehaviour
{
	public UISprite iconSprite;

	public UISprite iconBackSprite;

	public UISprite specialReadyImage;

	public UILabel costLabel;

	public UISlider costTimeSlider;

	public UILabel coolTimeLabel;

	public UISlider globalTimeSlider;

	public UISprite sparkSprite;

	public GameObject reserveGroup;

	public UILabel reserveLabel;

	public GameObject instanceEffectGroup;

	public UISprite instanceEffectBuffIcon;

	public GameObject SkillGuideGroup;

	public LDPlayerController ldPlayerController;

	public LDUsableSlotAgent ldSlotAgent;

	/// <summary>
	/// -1 means no slot is bound; SetSkillSlotAgent stores the real index.
	/// </summary>
	public int skillSlot = -1;

	/// <summary>
	/// Latches once HP reaches zero, so SetPlayerDied runs a single time for each binding.
	/// </summary>
	private bool isPawnDied;

	public float OriginScale = 1f;

	public float FocusScale = 1.1f;

	private float LastUpdateTime;

	/// <summary>
	/// bComboEnable holds this refresh's CheckUseSkill result, and bComboEnabled holds the state
	/// last applied to the effects. Frames, effects and the guide change only when the two differ.
	/// </summary>
	private bool bComboEnable;

	private bool bComboEnabled;

	protected bool isDelayPress;

	protected float pressStartTime;

	private void Awake()
	{
		this.skillSlot = -1;
		this.ldPlayerController = null;
		this.ldSlotAgent = null;
	}

	protected virtual void Init()
	{
		// An empty slot (SetSkillEmpty) has no slot agent; it sets its own icon.
		if (this.ldSlotAgent != null)
		{
			GameManager.instance.UIManager.SetIcon(this.iconSprite, this.ldSlotAgent.kLDProperty.GetSkillProperty().Icon);
			this.iconBackSprite.gameObject.SetActive(this.ldSlotAgent.kLDProperty.GetSkillProperty().Type == 4);
		}
		if (this.specialReadyImage != null)
		{
			this.specialReadyImage.alpha = 0f;
		}
		// The cost label starts empty and shows the cost of a mana or percentage cost skill.
		this.costLabel.text = string.Empty;
		// For example, a mana cost of 12.7 shows "12", and a percentage cost of 0.15 shows "15%".
		if (this.ldSlotAgent != null && this.ldSlotAgent.kLDProperty.GetSkillProperty().Cost_Type2 == 1)
		{
			this.costLabel.text = Mathf.FloorToInt(this.ldSlotAgent.fManaCost).ToString();
		}
		else if (this.ldSlotAgent != null && this.ldSlotAgent.kLDProperty.GetSkillProperty().Cost_Type2 == 2)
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
		// Assigning onClick replaces any earlier handler, so calling Init again does not stack
		// click handlers.
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.SkillButtonClick);
	}

	public void SetSkillSlotAgent(int skillSlot, LDPlayerController ldPlayerController)
	{
		this.skillSlot = skillSlot;
		this.ldPlayerController = ldPlayerController;
		// An agent of any other type than LDUsableSlotAgent leaves ldSlotAgent null. The slot and
		// the controller are stored before Init, because Init reads the agent.
		this.ldSlotAgent = (this.ldPlayerController.skillController.dicSlotAgents[skillSlot] as LDUsableSlotAgent);
		this.ldPlayerController.OnUseSkill += this.OnUseSkill;
		this.isPawnDied = false;
		this.Init();
	}

	public void SetSkillEmpty()
	{
		this.Init();
		GameManager.instance.UIManager.SetIcon(this.iconSprite, "button_no_skill_square_box");
		this.iconBackSprite.gameObject.SetActive(false);
		if (this.specialReadyImage != null)
		{
			this.specialReadyImage.alpha = 0f;
		}
		this.costLabel.text = string.Empty;
		// The cooldown slider is set full, as SetPlayerDied does, instead of the zero that Init
		// left.
		this.costTimeSlider.value = 1f;
	}

	public void SetPlayerDied()
	{
		this.costTimeSlider.value = 1f;
		this.coolTimeLabel.text = string.Empty;
		this.reserveGroup.SetActive(false);
		this.instanceEffectGroup.SetActive(false);
		this.SkillGuideGroup.SetActive(false);
		// Lowers the depth of every child widget, inactive ones included, by 20, e.g. 35 becomes
		// 15. Repeated calls would keep lowering it, which isPawnDied prevents.
		foreach (UIWidget uiwidget in base.transform.GetComponentsInChildren<UIWidget>(true))
		{
			int depth = uiwidget.depth;
			uiwidget.depth = depth - 20;
		}
	}

	private void Update()
	{
		this.CheckDelayPress();
		// The test compares two bools. For a bound slot the left side is false, so the refresh
		// runs only once more than 0.01 s have passed since LastUpdateTime.
		if (this.skillSlot == -1 != Time.time - this.LastUpdateTime > 0.01f)
		{
			this.LastUpdateTime = Time.time;
			if (this.isPawnDied)
			{
				return;
			}
			// HP at or below zero marks the pawn dead. No further refresh runs until
			// SetSkillSlotAgent clears isPawnDied.
			if (this.ldPlayerController.GetLDPawnStat().HP <= 0f)
			{
				this.isPawnDied = true;
				this.SetPlayerDied();
				return;
			}
			// Whole seconds are rounded up, e.g. 2.3 s left shows "3" and 0.4 s shows "1"; only
			// zero or less clears the label.
			if (Mathf.CeilToInt(this.ldSlotAgent.fRemainCoolTime) > 0)
			{
				this.coolTimeLabel.text = Mathf.CeilToInt(this.ldSlotAgent.fRemainCoolTime).ToString();
			}
			else
			{
				this.coolTimeLabel.text = string.Empty;
			}
			// Fraction of cooldown left, e.g. 3 s of 10 s gives 0.3; a skill with no cooldown
			// shows none left.
			float value = 0f;
			if (this.ldSlotAgent.fUsableCoolTime > 0f)
			{
				value = this.ldSlotAgent.fRemainCoolTime / this.ldSlotAgent.fUsableCoolTime;
			}
			this.costTimeSlider.value = value;
			// The same fraction, taken from the skill controller's own cooldown rather than this
			// slot's.
			float value2 = 0f;
			if (this.ldPlayerController.skillController.fUsableCoolTime > 0f)
			{
				value2 = this.ldPlayerController.skillController.fRemainCoolTime / this.ldPlayerController.skillController.fUsableCoolTime;
			}
			this.globalTimeSlider.value = value2;
			this.bComboEnable = false;
			// The icon and its frame turn gray when the agent reports that MP is not enough.
			if (this.ldSlotAgent != null && !this.ldSlotAgent.UseableMP())
			{
				this.iconSprite.color = Color.gray;
				this.iconBackSprite.color = Color.gray;
			}
			else
			{
				this.iconSprite.color = Color.white;
				this.iconBackSprite.color = Color.white;
			}
			this.UpdateReserve();
			this.ldSlotAgent.ValidateCondition();
			this.bComboEnable = this.CheckUseSkill();
			if (this.bComboEnabled != this.bComboEnable)
			{
				this.bComboEnabled = this.bComboEnable;
				if (this.bComboEnabled)
				{
					// The guide shows only when an account is loaded, the account level is at most
					// the GUIDE_SKILL_INDICATE value, and the dungeon mode is not 1201.
					if (GameManager.instance.NetdataManager.GetAccount() != null && GameManager.instance.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_SKILL_INDICATE").Value && GameManager.instance.GamedataManager.GetDungeonMode() != 1201)
					{
						this.SkillGuideGroup.SetActive(true);
					}
					this.instanceEffectGroup.SetActive(true);
					this.instanceEffectBuffIcon.gameObject.SetActive(false);
					GameManager.instance.UIManager.SetIcon(this.iconBackSprite, "skill_frame02");
				}
				else
				{
					this.SkillGuideGroup.SetActive(false);
					this.instanceEffectGroup.SetActive(false);
					this.instanceEffectBuffIcon.gameObject.SetActive(false);
					GameManager.instance.UIManager.SetIcon(this.iconBackSprite, "skill_frame01");
				}
			}
		}
	}

	public bool CheckUseSkill()
	{
		if (this.ldSlotAgent != null)
		{
			return this.ldSlotAgent.ValidateCondition();
		}
		return false;
	}

	public bool CheckComboSkill()
	{
		if (this.ldSlotAgent != null)
		{
			this.ldSlotAgent.ValidateCondition();
			string text = this.ldSlotAgent.ValidateInstaceEffectCondition(true);
			// Any non-empty result other than "0" counts as a combo.
			if (!string.IsNullOrEmpty(text) && text != string.Empty && text != "0")
			{
				return true;
			}
		}
		return false;
	}

	public void SkillButtonClick(GameObject go)
	{
		// In PVP games a click only shows a tip, placed under the button's great-grandparent, and
		// nothing else happens.
		if (Util.IsPVPGame(GameManager.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type))
		{
			GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.SimpleTip, base.transform.parent.parent.parent, Vector3.zero, new object[]
			{
				TableManager.ParseUICode("PVP_UI_32", true)
			});
			return;
		}
		// While a recorded battle is replayed, clicks are ignored.
		if (GameBase.GetInstance().GetReplayFuncStyle() == GameBase.ReplayFuncStyle.Style_Replays)
		{
			return;
		}
		// When the skill can't be used now, the click cycles reservations instead. A reserved slot
		// is unreserved, an auto-locked slot is unlocked, and otherwise this slot becomes the
		// single reserved one, replacing any other.
		if (this.ldSlotAgent == null || !this.ldPlayerController.skillController.ValidateUsableSlot(this.skillSlot) || this.ldPlayerController.GetCurrentState() is LDControlState_UnControlable)
		{
			if (this.ldPlayerController.ReserveSkillSlotIndex == this.skillSlot)
			{
				this.ldPlayerController.ReserveSkillSlotIndex = -1;
			}
			else if (this.ldPlayerController.AutoLockSkillSlotIndex.Contains(this.skillSlot))
			{
				this.ldPlayerController.AutoLockSkillSlotIndex.Remove(this.skillSlot);
			}
			else
			{
				this.ldPlayerController.ReserveSkillSlotIndex = this.skillSlot;
			}
			return;
		}
		// The handler is registered on this button's own object, so the skill is used through the
		// component of the clicked object.
		Common_SkillInGame component = go.GetComponent<Common_SkillInGame>();
		component.ldPlayerController.UseSkill(component.skillSlot);
		if (this.specialReadyImage != null)
		{
			GameObject gameObject = this.specialReadyImage.gameObject;
			float duration = 0.5f;
			// Fades the ready image from 0.7 down to 0 over half a second.
			TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, duration, 0f);
			tweenAlpha.from = 0.7f;
		}
	}

	private void StartSpark()
	{
		// Restarting from the beginning means a repeated use replays the whole spark.
		TweenAlpha component = this.sparkSprite.gameObject.GetComponent<TweenAlpha>();
		component.ResetToBeginning();
		component.PlayForward();
	}

	public void EndSpark()
	{
		this.sparkSprite.alpha = 0f;
	}

	private void OnUseSkill(int useSkillSlot, LDPlayerController ldPlayerController)
	{
		// Only the event for a matching slot index starts the spark.
		if (this.skillSlot == useSkillSlot)
		{
			this.StartSpark();
		}
	}

	private void UpdateReserve()
	{
		if (this.ldPlayerController.ReserveSkillSlotIndex == this.skillSlot)
		{
			this.reserveGroup.SetActive(true);
			this.reserveLabel.text = TableManager.ParseUICode("In_Game_UI_5", true);
		}
		else
		{
			this.reserveGroup.SetActive(false);
		}
	}

	protected virtual void CheckDelayPress()
	{
		// Fires once per press: after more than 0.6 s the tooltip is shown and isDelayPress is
		// cleared.
		if (this.isDelayPress && this.pressStartTime + 0.6f < Time.time)
		{
			long id = this.ldSlotAgent.kLDProperty.GetSkillProperty().ID;
			WELVAVEX.Character character = GameManager.instance.NetdataManager.GetCharacter(this.ldPlayerController.GetLDPawnStat().GroupIdx);
			int num = 1;
			// The tooltip offset is the icon size at the button's scale plus 10, e.g. a 100-wide
			// icon at scale 1.1 gives 120.
			float x = (this.iconSprite.localSize.x * base.transform.localScale.x + 10f);
			float y = (this.iconSprite.localSize.y * base.transform.localScale.y + 10f);
			if (num == 1)
			{
				RowDataContainer.Skills.DataSegment skillBySkillID = TableManager.GetSkillBySkillID(id);
				int myCharacterSkillLevel = GameManager.instance.NetdataManager.GetMyCharacterSkillLevel(character.charGrp, id);
				// The description is built at the character's current skill level, using stats
				// from its grade, costume, passives and item advances.
				LDSkillProperty ldskillProperty = PropertyGenerator.GenerateSkillProperty(skillBySkillID, myCharacterSkillLevel);
				LDCharacterProperty ldcharacterProperty = new LDCharacterProperty(character.charGrp, character.grade, character.costume.id);
				string skillTitle = "[623F23]" + skillBySkillID.Name + " Lv." + myCharacterSkillLevel + "[-]";
				LDPawnStatInfo ldstatInfo = CharacterGenerator.GenerateStatInfo(ldcharacterProperty, character, 0);
				Util.AddStatInfoByPassive(ldstatInfo, character.passive, ldcharacterProperty.Evolution_Group_Index, character.itemAdvance, 1);
				string skillDesc = LDStringWrapper.ParseSkillActionDescription(ldskillProperty, ldstatInfo, true);
				GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, base.transform, Variable.GetVector3(x, y, 1f), new object[]
				{
					skillTitle,
					skillDesc
				});
			}
			else if (num == 2)
			{
				int myCharacterAuraLevel = GameManager.instance.NetdataManager.GetMyCharacterAuraLevel(character.charGrp, id);
				LDAuraSkillProperty ldauraSkillProperty = new LDAuraSkillProperty(id, myCharacterAuraLevel);
				string auraTitle = "[623F23]" + ldauraSkillProperty.Name + " Lv." + myCharacterAuraLevel + "[-]";
				string auraDesc = ldauraSkillProperty.ActionDescription;
				GameManager.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.TitleOneDescOne, base.transform, Variable.GetVector3(x, y, 1f), new object[]
				{
					auraTitle,
					auraDesc
				});
			}
			this.isDelayPress = false;
		}
	}

	public void SkillOnPress(GameObject go, bool State)
	{
		if (!State)
		{
			GameManager.instance.UIManager.HideToolTip(go.transform);
			this.isDelayPress = false;
			// On release after a long press, the pending click is cancelled so the skill is not
			// also used.
			if (this.pressStartTime + 0.6f < Time.time && UICamera.currentTouch != null)
			{
				UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
			}
		}
		else if (!this.isDelayPress && State)
		{
			// A press-down records its start time; a second press-down while one is still pending
			// is ignored.
			this.pressStartTime = Time.time;
			this.isDelayPress = true;
		}
	}
}
