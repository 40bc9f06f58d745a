using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill slot as the controller's states see it.
/// </summary>
public interface IUsableSlotAgent
{
}

/// <summary>
/// One skill slot of a SkillController: the skill entities (instances of one entity class, one
/// per use that may run at the same time), the slot's property, its cooldown and its mana cost.
/// Activate starts a standing-by entity and starts the cooldown; the owner is told when the
/// cooldown starts and ends.
/// </summary>
public class UsableSlotAgent : IUsableSlotAgent
{
	public SkillController kControlOwner;
	public PropertyConainterController kProperty;
	public List<SkillEntity> ltActivatedEntitys = new List<SkillEntity>();

	public float fUsableCoolTime;
	public float fRemainCoolTime;
	public float fManaCost;

	protected Type kEntityClass;

	public UsableSlotAgent()
	{
	}

	/// <summary>
	/// Fails when the entity class is not a SkillEntity.
	/// </summary>
	public virtual bool OnInitialize(Type kEntityClasses, SkillController kOwner)
	{
		if (kEntityClasses == null || !typeof(SkillEntity).IsAssignableFrom(kEntityClasses))
			return false;

		kEntityClass = kEntityClasses;
		kControlOwner = kOwner;
		return true;
	}

	public virtual void SetProperty(PropertyConainterController kInitProperty)
	{
		kProperty = kInitProperty;
	}

	/// <summary>
	/// Adds one more entity of the slot's class and returns its index, or -1.
	/// </summary>
	public virtual int AddEntityReference()
	{
		SkillEntity kEntity = kEntityClass == null ? null : Activator.CreateInstance(kEntityClass) as SkillEntity;
		if (kEntity == null)
			return -1;

		kEntity.SetUsableAgent(this);
		kEntity.Initialize();
		ltActivatedEntitys.Add(kEntity);
		return ltActivatedEntitys.Count - 1;
	}

	public virtual SkillEntity GetEntrySkill(int iIndex)
	{
		if (iIndex < 0 || iIndex >= ltActivatedEntitys.Count)
			return null;
		return ltActivatedEntitys[iIndex];
	}

	public virtual SkillEntity[] GetEntrySkillsToArray()
	{
		return ltActivatedEntitys.ToArray();
	}

	/// <summary>
	/// Index of the first entity that is not running, or -1.
	/// </summary>
	public virtual int GetStandByEntityIndex()
	{
		return ltActivatedEntitys.FindIndex(x => x != null && !x.CheckWasOperated());
	}

	public virtual int GetOperatingEntityCount()
	{
		return ltActivatedEntitys.FindAll(x => x != null && x.CheckWasOperated()).Count;
	}

	public virtual bool CheckCoolDown()
	{
		return fRemainCoolTime > 0f;
	}

	public virtual bool ValidateCondition()
	{
		if (CheckCoolDown())
			return false;

		int iEntityIndex = GetStandByEntityIndex();
		return iEntityIndex >= 0 && ltActivatedEntitys[iEntityIndex].ValidateCondition();
	}

	/// <summary>
	/// Starts a standing-by entity and the slot's cooldown.
	/// </summary>
	public virtual bool Activate()
	{
		int iEntityIndex = GetStandByEntityIndex();
		if (iEntityIndex < 0)
			return false;

		ltActivatedEntitys[iEntityIndex].BeginState();

		fRemainCoolTime = fUsableCoolTime;
		if (kControlOwner != null)
			kControlOwner.OnEnterCoolDown(this);
		return true;
	}

	public virtual void DecreaseCoolDown(float fDecreaseTime)
	{
		if (!CheckCoolDown())
			return;

		fRemainCoolTime = Mathf.Max(0f, fRemainCoolTime - fDecreaseTime);
		if (fRemainCoolTime <= 0f && kControlOwner != null)
			kControlOwner.OnLeaveCoolDown(this);
	}

	public virtual void RestoreEntitys()
	{
		foreach (SkillEntity kEntity in GetEntrySkillsToArray())
		{
			if (kEntity != null)
				kEntity.RestoreState();
		}
	}

	/// <summary>
	/// Told by an entity that it was put back to Ready; the owner resets its global cooldown.
	/// </summary>
	public virtual void OnWasRestored()
	{
		if (kControlOwner != null)
			kControlOwner.OnWasRestored();
	}

	public virtual void OnUpdate()
	{
		foreach (SkillEntity kEntity in GetEntrySkillsToArray())
		{
			if (kEntity != null)
				kEntity.UpdateState();
		}
		OnUpdateTimeStamp();
	}

	public virtual void OnUpdateTimeStamp()
	{
		DecreaseCoolDown(Time.deltaTime);
	}
}
