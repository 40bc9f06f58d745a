/*
 * Controller for a dragon. It registers its control states and freezes state changes while a guild
 * raid direction is running. It tells the raid when the direction animation finishes. Damage taken
 * from team 1 is recorded in GamedataManager after the base class computes it. It also decides
 * when to auto-cast skills and whether it can attack.
 */
using UnityEngine;

public class LDDragonController : LDPlayerController
{
	public override void OnInitStates()
	{
		base.RegisterControlState<LDControlState_Idle>();
		base.RegisterControlState<LDControlState_Run>();
		base.RegisterControlState<LDControlState_Attack>();
		base.RegisterControlState<LDControlState_Ready>();
		base.RegisterControlState<LDControlState_Die>();
		base.RegisterControlState<LDControlState_Skill>();
		base.RegisterControlState<LDControlState_SkillCast>();
		base.RegisterControlState<LDControlState_UnControlable>();
		base.RegisterControlState<LDControlState_Direction>();
		base.RegisterControlState<LDControlState_ActivenessAttack>();
	}

	/// <summary>
	/// While the current state is Direction and the guild raid reports an active direction, every
	/// request is dropped, even forced ones. Otherwise only names with a registered state are
	/// passed on, and unknown names are silently ignored.
	/// </summary>
	public override void SetControlState(string strStateName, bool bForceState)
	{
		if (this.kCurrentState is LDControlState_Direction)
		{
			APP_STATE_GAME app_STATE_GAME = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
			if (app_STATE_GAME != null)
			{
				GuildraidGame guildraidGame = app_STATE_GAME.GB as GuildraidGame;
				if (guildraidGame != null && guildraidGame.GetDirectionStatus())
				{
					return;
				}
			}
		}
		if (base.GetControlState(strStateName) != null)
		{
			base.SetControlState(strStateName, bForceState);
		}
	}

	public override bool UseSkill(int NewUseSkillSlotIndex)
	{
		return base.UseSkill(NewUseSkillSlotIndex);
	}

	/// <summary>
	/// Only hits from team 1 are recorded. The float damage is cast to long, so 12.9 is logged as
	/// 12. The same rule applies in TakeSkillDamage and TakeDotDamage, where the buff id takes the
	/// place of the skill id.
	/// </summary>
	public override float TakeDamage(LDDamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
	{
		float num = base.TakeDamage(DR, AttackerGroupIdex, AttackTeamNumber, SkillId, attacker);
		if (AttackTeamNumber == 1)
		{
			Singleton<GameManager>.instance.GamedataManager.SetDragonDamage((long)num);
			Singleton<GameManager>.instance.GamedataManager.SetCharacterDamage(AttackerGroupIdex, SkillId, (long)num);
		}
		return num;
	}

	public override float TakeSkillDamage(LDDamageResult DR, int AttackerGroupIdex, int AttackTeamNumber, long SkillId, LDPlayerController attacker)
	{
		float num = base.TakeSkillDamage(DR, AttackerGroupIdex, AttackTeamNumber, SkillId, attacker);
		if (AttackTeamNumber == 1)
		{
			Singleton<GameManager>.instance.GamedataManager.SetDragonDamage((long)num);
			Singleton<GameManager>.instance.GamedataManager.SetCharacterDamage(AttackerGroupIdex, SkillId, (long)num);
		}
		return num;
	}

	public override float TakeDotDamage(LDDamageResult DR, int AttackerGid, int AttackerGroupIdex, int AttackTeamNumber, long BuffID)
	{
		float num = base.TakeDotDamage(DR, AttackerGid, AttackerGroupIdex, AttackTeamNumber, BuffID);
		if (AttackTeamNumber == 1)
		{
			Singleton<GameManager>.instance.GamedataManager.SetDragonDamage((long)num);
			Singleton<GameManager>.instance.GamedataManager.SetCharacterDamage(AttackerGroupIdex, BuffID, (long)num);
		}
		return num;
	}

	public override void OnAnimationEvent(string strEventName)
	{
		base.OnAnimationEvent(strEventName);
		// The direction ends only on the animation-finished event raised while in the Direction
		// state. This releases the block in SetControlState once the raid updates its direction
		// status.
		if (this.kCurrentState is LDControlState_Direction && strEventName == EnumUtility.GetEnumNameByType<Controller.AnimationEvent>(Controller.AnimationEvent.Event_AnimWasFinished))
		{
			APP_STATE_GAME app_STATE_GAME = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME;
			if (app_STATE_GAME != null)
			{
				GuildraidGame guildraidGame = app_STATE_GAME.GB as GuildraidGame;
				if (guildraidGame != null)
				{
					guildraidGame.OnDirectionWasFinished();
				}
			}
		}
	}

	/// <summary>
	/// Auto skills are tried only in the Idle, Damage or Run states.
	/// </summary>
	public override bool CheckAutoSkill()
	{
		if (!(this.kCurrentState is LDControlState_Idle) && !(this.kCurrentState is LDControlState_Damage) && !(this.kCurrentState is LDControlState_Run))
		{
			return false;
		}
		if (this.bUseAutoSkill && this.fRemainSkillActivityTime <= Time.time)
		{
			// The next check time is pushed forward by AUTO_SKILL_CHECK whether or not a skill is
			// found, which throttles the lookups.
			this.fRemainSkillActivityTime = Time.time + TableManager.GetFixCByParameter("AUTO_SKILL_CHECK").Value;
			// In PVP, the kind-4 lookup is tried first, and the kind-1 lookup is used as a
			// fallback.
			if (Util.IsPVPGame(-1))
			{
				int autoUseSkill = this.skillController.GetAutoUseSkill(4, null, true);
				if (autoUseSkill != -1)
				{
					this.UseSkill(autoUseSkill);
					return true;
				}
			}
			int autoUseSkill2 = this.skillController.GetAutoUseSkill(1, null, false);
			if (autoUseSkill2 != -1)
			{
				this.UseSkill(autoUseSkill2);
				return true;
			}
		}
		return false;
	}

	public override bool IsAttack()
	{
		// A missing pawn, zero HP, no current state or the Die state all rule out attacking.
		if (this.kPossesedPawn == null || base.GetLDPawnStat().HP <= 0f || this.kCurrentState == null || this.kCurrentState.GetType() == typeof(LDControlState_Die))
		{
			return false;
		}
		if (base.IsAttackRange(0f) && this.kCurrentState.GetType() != typeof(LDControlState_Die) && this.kCurrentState.GetType() != typeof(LDControlState_UnControlable))
		{
			// An auto skill found here is stored in UsePassiveSkillSlotIndex and takes priority
			// over the normal attack slot, whose agent must pass ValidateCondition.
			int autoUseSkill = this.skillController.GetAutoUseSkill(3, null, false);
			if (autoUseSkill != -1)
			{
				this.UsePassiveSkillSlotIndex = autoUseSkill;
				return true;
			}
			LDUsableSlotAgent ldusableSlotAgent = this.skillController.GetUsableAgent(this.NormalAttackSlotIndex) as LDUsableSlotAgent;
			if (ldusableSlotAgent != null && ldusableSlotAgent.ValidateCondition())
			{
				return true;
			}
		}
		return false;
	}
}
