using UnityEngine;

/// <summary>
/// Passes battle events from the game logic to the in-game panel (BaseGamePanel), which hands
/// them to its per-mode UI. Calls made while that panel is not open do nothing.
/// </summary>
public static class UITransitionor
{
	private static void Send(System.Action<BaseGamePanel> kCall)
	{
		if (!Singleton<GameManager>.HasReferences() || Singleton<GameManager>.instance.UIManager == null)
			return;

		GameObject kPanelObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL);
		BaseGamePanel kPanel = kPanelObject == null ? null : kPanelObject.GetComponent<BaseGamePanel>();
		if (kPanel != null)
			kCall(kPanel);
	}

	public static void GameStart()
	{
		Send(kPanel => kPanel.GameStart());
	}

	public static void AddPawnInfoUI(UI_OBJECT enUIObject, LDPawn kPawn)
	{
		Send(kPanel => kPanel.AddPlayerInfoUI(enUIObject, kPawn));
	}

	public static void AddActiveSkillGroupUI(UI_OBJECT enUIObject, LDPlayerController kPlayerController)
	{
		Send(kPanel => kPanel.AttachSkillGroupUI(enUIObject, kPlayerController));
	}

	public static void InitSkillGroupUI()
	{
		Send(kPanel => kPanel.InitSkillGroupUI());
	}

	public static void AddDamageInfoUI(DamageInfoUI.Damage enType, LDPawn kPawn, int iValue, int iHitAttributeType)
	{
		Send(kPanel => kPanel.ShowDamageInfoUI(enType, kPawn, iValue, iHitAttributeType));
	}

	public static void AddNoneDamageInfoUI(DamageInfoUI.NoneDamage enType, LDPawn kPawn, int iValue = 0, string strOption = "", float fOptionValue = 0f)
	{
		Send(kPanel => kPanel.ShowNoneDamageInfoUI(enType, kPawn, iValue, strOption, fOptionValue));
	}

	public static void AddDamageInfoStringUI(LDPawn kPawn, string strValue)
	{
		Send(kPanel => kPanel.ShowDamageInfoString(kPawn, strValue));
	}

	public static void AddSkillUseDirectionUI(string strSkillName, bool bAttackSkill, bool bComboSkill)
	{
		Send(kPanel => kPanel.AddSkillUseDirectionUI(strSkillName, bAttackSkill, bComboSkill));
	}

	public static void SetDirectionUI(bool bSetActive)
	{
		Send(kPanel => kPanel.SetDirectionUI(bSetActive));
	}

	public static void SetDirectionDamageUI(bool bSetActive)
	{
		Send(kPanel => kPanel.SetDirectionDamageUI(bSetActive));
	}

	public static void SetMiniMap(int iLinkCount)
	{
		Send(kPanel => kPanel.SetMiniMap(iLinkCount));
	}

	public static void MoveMiniMap(int iMoveLink)
	{
		Send(kPanel => kPanel.MoveMiniMap(iMoveLink));
	}

	public static void SetTotalPointUpdate(long lTotalDamage)
	{
		Send(kPanel => kPanel.SetTotalPointUpdate(lTotalDamage));
	}

	public static void ShowBossAppear()
	{
		Send(kPanel => kPanel.ShowBossAppear());
	}

	public static void ShowBossInfoGroup(LDPlayerController kBossController)
	{
		Send(kPanel => kPanel.ShowBossInfoGroup(kBossController));
	}

	public static void ShowCharAuraDirection()
	{
		Send(kPanel => kPanel.ShowCharacterAuraDirection());
	}

	public static void ShowCharBuffDirection(LDPawn kPawn, params string[] arrMessages)
	{
		Send(kPanel => kPanel.ShowCharBuffDirection(kPawn, arrMessages));
	}

	public static void ShowInGameMainMessage(BaseGamePanel.MESSAGE enMessage, float fDelayTime = 0f)
	{
		Send(kPanel => kPanel.ShowMainMessage(enMessage, fDelayTime));
	}

	public static void ShowInGameBuffMessage(LDBuffProperty kBuff, float fDelayTime = 0f)
	{
		Send(kPanel => kPanel.ShowBuffMessage(kBuff, fDelayTime));
	}

	/// <summary>
	/// Animation notifies of a pawn (LDPawn.AnimUINotify names) for the panel's direction effects.
	/// </summary>
	public static void NotifyUIEvent(string strEventName)
	{
		Send(kPanel => kPanel.UIDirectionNotify(strEventName));
	}
}
