/*
 * Builds one character's HUD block: portrait, attribute icon, up to two active skill buttons, MP
 * bar, MP count, a max-MP marker and an MP heal flash. SetSkillGroupUI binds to a player
 * controller and subscribes to OnMPHeal. LateUpdate polls that controller every frame, redrawing
 * MP only when it changes. The first time HP reaches 0, it switches to the dead look, unsubscribes
 * and stops updating. SetSkillGroupUIEmpty sets no controller, so LateUpdate does nothing for an
 * empty block.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillGroupUI : MonoBehaviour
{
	public UISprite characterIconSprite;
	public GameObject skill1Root;
	public GameObject skill2Root;
	public GameObject commonSkillInGameObj;
	public UISlider mpSlider;
	public UILabel mpCountLabel;
	public GameObject mpMaxGroup;
	public UISprite attributeIconSprite;
	public UISprite charDieSprite;
	
	/// <summary>
	/// Starts at -1 so the first check differs from any MP of 0 or more and forces a redraw.
	/// </summary>
	private float MPValue = -1f;
	
	private LDPlayerController ldPlayerController;
	private bool isPlayerDie = false;
	public GameObject MPHealGroup;
	public UISlider MPHealSlider;
	public GameObject MPHealBlur;
	
	//--------------------------------UI ▼--------------------------------
	
	public void SetSkillGroupUI(LDPlayerController ldPlayerController)
	{
		this.ldPlayerController = ldPlayerController;
		this.ldPlayerController.OnMPHeal += OnMPHeal;

		var ldCharacterProperty = new LDCharacterProperty(ldPlayerController.GetLDPawnStat().GroupIdx, ldPlayerController.GetLDPawnStat().Grade, 0);
		
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, ldCharacterProperty.CharacterIcon_C);
		Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)ldCharacterProperty.Attribute), 0.875f);
		
		// ① Skill Slot목록을 구한다.
		var activeSkill = new List<int>();
		// Collects slot keys whose skill Type is 1 or 4, in dictionary enumeration order.
		foreach (var usableSlotAgent in ldPlayerController.skillController.dicSlotAgents.Keys)
			if (((LDUsableSlotAgent)ldPlayerController.skillController.dicSlotAgents[usableSlotAgent]).kLDProperty.GetSkillProperty().Type == 1 ||
				((LDUsableSlotAgent)ldPlayerController.skillController.dicSlotAgents[usableSlotAgent]).kLDProperty.GetSkillProperty().Type == 4)
				activeSkill.Add(usableSlotAgent);
		
		// 있으면 설정
		
		if (activeSkill.Count > 0)
		{
			GameObject tempObject = NGUITools.AddChild(skill2Root, commonSkillInGameObj);
			Common_SkillInGame com_SKillInGame = tempObject.GetComponent<Common_SkillInGame>();
			
			com_SKillInGame.SetSkillSlotAgent(activeSkill[0], ldPlayerController);
			
			UIEventListener.Get(com_SKillInGame.gameObject).onPress = com_SKillInGame.SkillOnPress;
		}
		
		if (activeSkill.Count > 1)
		{
			GameObject tempObject = NGUITools.AddChild(skill1Root, commonSkillInGameObj);
			Common_SkillInGame com_SKillInGame = tempObject.GetComponent<Common_SkillInGame>();
			
			com_SKillInGame.SetSkillSlotAgent(activeSkill[1], ldPlayerController);
			
			UIEventListener.Get(com_SKillInGame.gameObject).onPress = com_SKillInGame.SkillOnPress;
		}
		
		charDieSprite.gameObject.SetActive(false);
		attributeIconSprite.alpha = 1f;
		
		this.isPlayerDie = false;
	}
	
	public void SetSkillGroupUIEmpty()
	{
		// Shows a placeholder portrait and two empty skill slots; no controller is bound.
		Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, "cha_05");
		
		GameObject tempObject = NGUITools.AddChild(skill2Root, commonSkillInGameObj);
		Common_SkillInGame com_SKillInGame = tempObject.GetComponent<Common_SkillInGame>();
		com_SKillInGame.SetSkillEmpty();
		
		GameObject tempObject2 = NGUITools.AddChild(skill1Root, commonSkillInGameObj);
		Common_SkillInGame com_SKillInGame2 = tempObject2.GetComponent<Common_SkillInGame>();
		com_SKillInGame2.SetSkillEmpty();
	}
	
	//--------------------------------UI ▲--------------------------------
	
	private void LateUpdate()
	{
		// HP is checked before MP, so on the frame of death the MP display is not redrawn.
		if (this.isPlayerDie == false && this.ldPlayerController != null)
		{
			if (ldPlayerController.GetLDPawnStat().HP <= 0f)
			{
				this.isPlayerDie = true;
				this.PlayerDie();
			}
		}
		
		if (this.isPlayerDie == true || this.ldPlayerController == null)
			return;
		
		if (MPValue != ldPlayerController.GetLDPawnStat().MP)
		{
			MPValue = (float)ldPlayerController.GetLDPawnStat().MP;
			
			// The bar shows MP as a fraction of max, for example 30 of 120 gives 0.25.
			if (mpSlider != null)
				mpSlider.value = (float)ldPlayerController.GetLDPawnStat().MP / (float)ldPlayerController.GetLDPawnStat().GetMaxMP();
			if (mpCountLabel != null)
			{
				mpCountLabel.text = ((int)ldPlayerController.GetLDPawnStat().MP).ToString();
				
				// The max marker shows when MP is not below max. This sits inside the label check,
				// so without a count label the marker is not updated.
				if (ldPlayerController.GetLDPawnStat().MP.CompareTo(ldPlayerController.GetLDPawnStat().GetMaxMP()) != -1)
					this.mpMaxGroup.SetActive(true);
				else
					this.mpMaxGroup.SetActive(false);
			}
		}
	}
	
	public void OnMPHeal(float CurMP, float MaxMP)
	{
		this.MPHealSlider.value = CurMP / MaxMP;
		// The blur moves to the slider's x plus half the filled width. For example, a 200-wide
		// foreground at 0.5 puts it at x + 50.
		this.MPHealBlur.transform.localPosition = Variable.GetVector3(this.MPHealSlider.transform.localPosition.x + ((this.MPHealSlider.foregroundWidget.localSize.x * this.MPHealSlider.value) / 2f), this.MPHealBlur.transform.localPosition.y, this.MPHealBlur.transform.localPosition.z);
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.MPHealGroup, 0.7f, 0f);
		tweenAlpha.from = 1f;
		// The curve holds at 0 until 70% of the 0.7 s, so alpha stays at 1 for about 0.49 s, then
		// fades to 0.
		tweenAlpha.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 0f), new Keyframe(1f, 1f));
	}
	
	private void PlayerDie()
	{
		// Unsubscribed here so a dead character no longer flashes on heal.
		this.ldPlayerController.OnMPHeal -= OnMPHeal;
		this.charDieSprite.gameObject.SetActive(true);
		this.mpSlider.value = 0.001f;
		this.mpCountLabel.text = string.Empty;
		this.mpMaxGroup.SetActive(false);
		this.attributeIconSprite.alpha = 0.5f;
	}
}
