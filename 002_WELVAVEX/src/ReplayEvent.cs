/*
 * Replay records. A ReplayEvent carries its type, emit time, team and player index, plus one
 * payload slot per kind. The constructor lets the payload place itself in its own slot through
 * SetValidateSlot, so only that slot is filled. The payloads cover skill use, attack, damage with
 * a full DamageResult, and death.
 */
using UnityEngine;


public class ReplayEvent : SequentialEvent
{

	public enum EventType
	{
		/// <summary>
		/// Type_EventNone is -1, so the real types number from 0: UseSkill 0, Attack 1,
		/// PlayerDamage 2, PlayerDead 3.
		/// </summary>
		Type_EventNone=-1	,
		Type_UseSkill,
		Type_Attack,
		Type_PlayerDamage,
		Type_PlayerDead,
	
	}

	public EventType enType;
	public float fEmitTime;
	public int iTeamNumber;
	public int iPlayerIndex;

	public ReplayEvent_UseSkill kUseSkill;
	public ReplayEvent_Attack kPlayerAttack;
	public ReplayEvent_PlayerDamage kPlayerDamage;
	public ReplayEvent_PlayerDead kPlayerDead;

	public ReplayEvent()
	{

	}

	public ReplayEvent(EventType _enType, int _iTeamNumber, ReplayEvent_Base kEventBase)
	{
		enType = _enType;
		// fEmitTime and iPlayerIndex are not set here and keep their defaults until assigned.
		iTeamNumber = _iTeamNumber;

		// Which slot gets filled depends on the payload's class, not on _enType.
		kEventBase.SetValidateSlot(_enType, this);
	}

}

public abstract class ReplayEvent_Base
{
	public abstract void SetValidateSlot(ReplayEvent.EventType enType, ReplayEvent kEvent);
}


public class ReplayEvent_UseSkill : ReplayEvent_Base
{
	public int iActiveSlot;

	public ReplayEvent_UseSkill()
	{

	}

	public ReplayEvent_UseSkill(int _iActiveSlot)
	{
		iActiveSlot = _iActiveSlot;
	}

	public override void SetValidateSlot(ReplayEvent.EventType enType, ReplayEvent kEvent)
	{
		kEvent.kUseSkill = this;
	}
};


public class ReplayEvent_Attack : ReplayEvent_UseSkill
{
	public bool bActiveness;

	public ReplayEvent_Attack()
	{

	}


	public ReplayEvent_Attack(int _iActiveSlot, bool _bActiveness):base(_iActiveSlot)
	{
		bActiveness = _bActiveness;
	}

	/// <summary>
	/// Attack inherits iActiveSlot from UseSkill but fills kPlayerAttack only, leaving kUseSkill
	/// null.
	/// </summary>
	public override void SetValidateSlot(ReplayEvent.EventType enType, ReplayEvent kEvent)
	{
		kEvent.kPlayerAttack = this;
	}

};


public class ReplayEvent_PlayerDamage : ReplayEvent_Base
{
	public class DamageResult
	{
		public float fDamage;
		public bool bCritical;
		public bool bHit;
		public bool bMiss;
		public int iHitAttributeType;
		public string strLinkParameter;
		public bool bReflect;


		public DamageResult()
		{

		}

		public DamageResult(float _fDamage,
		bool _bCritical,
		bool _bHit,
		bool _bMiss,
		int _iHitAttributeType,
		string _strLinkParameter, bool _bReflect)
		{
			fDamage = _fDamage;
			bCritical = _bCritical;
			bHit = _bHit;
			bMiss = _bMiss;
			iHitAttributeType = _iHitAttributeType;
			strLinkParameter = _strLinkParameter;
			bReflect = _bReflect;
		}


	};

	public enum DamageType
	{
		Type_Normal,
		Type_Skill,
		Type_Dot
	};


	public DamageResult kDamageResult;

	public int iInstigatorSlot;
	public int iInstigatorTeamNumber;
	public long lAffectionID;

	public DamageType enDamageType;

	public ReplayEvent_PlayerDamage()
	{

	}

	public ReplayEvent_PlayerDamage(DamageType _enDamageType, DamageResult _kDamageResult)
	{
		kDamageResult = _kDamageResult;
		enDamageType = _enDamageType;

		// The value -1 marks the affection id and instigator as unknown; the parameterless
		// constructor leaves them at 0 instead.
		lAffectionID = -1;
		iInstigatorSlot = -1;
		iInstigatorTeamNumber = -1;

	}

	public override void SetValidateSlot(ReplayEvent.EventType enType, ReplayEvent kEvent)
	{
		kEvent.kPlayerDamage = this;
	}
};

public class ReplayEvent_PlayerDead : ReplayEvent_Base
{
	public int iInstigatorGroupID;
	public long lInstigatorSkillID;

	public ReplayEvent_PlayerDead()
	{
	}

	public ReplayEvent_PlayerDead(int _iInstigatorGroupID, long _lInstigatorSkillID)
	{
		iInstigatorGroupID = _iInstigatorGroupID;
		lInstigatorSkillID = _lInstigatorSkillID;
	}

	public override void SetValidateSlot(ReplayEvent.EventType enType, ReplayEvent kEvent)
	{
		kEvent.kPlayerDead = this;
	}
};
