/*
 * Skill slot agent that layers table-driven rules on UsableSlotAgent. SetProperty must run first:
 * it resets the use counter, derives cooldown, cost and starting cooldown from the skill row and
 * owner stats, builds the targeting agent, queues the skill's buffs and warms effect prefabs in
 * the pool. The validation methods refuse on cooldown, then find or add a standby skill entity and
 * ask it. Activate counts uses, OnUpdateTimeStamp measures how long the skill has stayed ready for
 * CheckAutoSkill, and ReadyToAuto links agents whose buffs feed this skill's BUFF condition.
 */
using System.Collections.Generic;

using UnityEngine;

public class LDUsableSlotAgent : UsableSlotAgent
{
	/// <summary>
	/// Buff ID and level pair, queued from the skill row in SetProperty and scanned by ReadyToAuto.
	/// </summary>
	public class AddBuffInfo
	{
		public long BuffID;
		public int BuffLevel;

		public AddBuffInfo() { }
		public AddBuffInfo(long kBuffID, int kBuffLevel) { BuffID = kBuffID; BuffLevel = kBuffLevel; }
	}
	[System.NonSerialized]	public bool	bShowInspector = false;

	public TargetBase kTargetAgent;
	protected int	iSkillUseCount;

	/// <summary>
	/// Seconds the skill has stayed off cooldown; reset to 0 while CheckCoolDown reports true.
	/// </summary>
	private float	fPossibleTime;

	public List<AddBuffInfo>				AddBuffList = new List<AddBuffInfo>();
	/// <summary>
	/// Agents of any player in the owner's list whose buffs satisfy this skill's BUFF condition;
	/// rebuilt by ReadyToAuto.
	/// </summary>
	public List<LDUsableSlotAgent>			LinkSkillList = new List<LDUsableSlotAgent>();

	public LDSkillPropertyContainerContoller kLDProperty
	{
		get { return kProperty as LDSkillPropertyContainerContoller; }
	}

	public LDSkillController kLDControlOwner
	{
		set { kControlOwner = value; }
		get { return kControlOwner as LDSkillController; }
	}

	public int GetSkillUseCount()
	{
		return iSkillUseCount;
	}

	public override void SetProperty(PropertyConainterController kInitProperty)
	{
		base.SetProperty(kInitProperty);

		iSkillUseCount = 0;

		// 재계산
		fUsableCoolTime = Mathf.Max(kLDProperty.GetSkillProperty().Cooltime * (1f - kLDControlOwner.kLDController.GetLDPawnStat().GetData(TypeConverter.TYPE.COOLTIME_RATE)), kLDProperty.GetSkillProperty().Cooltime_Limit);

		// The cooldown above is the table cooldown cut by COOLTIME_RATE but never below
		// Cooltime_Limit: 10 s with rate 0.3 gives 7 s, raised to 8 s if that is the limit. The
		// cost here is likewise cut by MANACOST_RATE, with no floor: 50 with 0.2 gives 40.
		fManaCost = kLDProperty.GetSkillProperty().Cost_Value * (1f - kLDControlOwner.kLDController.GetLDPawnStat().GetData(TypeConverter.TYPE.MANACOST_RATE));
		
		// The starting remaining cooldown uses the unreduced table Cooltime minus PreCooltime; for
		// example, 10 - 4 leaves 6 seconds before first use.
		fRemainCoolTime = kLDProperty.GetSkillProperty().Cooltime - kLDProperty.GetSkillProperty().PreCooltime;

		kTargetAgent = TargetGenerator.GenerateTarget(kLDProperty.GetSkillProperty().Target_Type, kLDProperty.GetSkillProperty().Target_Count, kLDProperty.GetSkillProperty().Target_Value.ToArray());

		if(kTargetAgent == null)
			Debug.LogWarning("LDUsableSlotAgent::SetProperty - kTargetAgent is Null..");

		// Each table buff is queued at the skill's own level.
		for (int i = 0; i < kLDProperty.GetSkillProperty().BuffID.Count; ++i)
		{
			AddBuffList.Add(new AddBuffInfo(kLDProperty.GetSkillProperty().BuffID[i], kLDProperty.GetSkillProperty().Level));
		}

		// Each effect name that is set and not "0" is loaded only if the pool has no key for it
		// yet. Its textures are cached, and the instance goes back to the pool, or is destroyed if
		// the pool refuses it. The projectile effect below is loaded outside the pool and always
		// destroyed after caching.
		if (!string.IsNullOrEmpty(kLDProperty.GetSkillProperty().Skill_Effect) && kLDProperty.GetSkillProperty().Skill_Effect != "0")
		{
			if(!Singleton<GameManager>.instance.LDResourcePoolManager.HasPoolKey(kLDProperty.GetSkillProperty().Skill_Effect))
			{
				GameObject kObject = LDResourceManager.LoadBundlePrefabUsingPool(kLDProperty.GetSkillProperty().Skill_Effect, Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
				ResourceManager.TextureCache(kObject);

				if (!Singleton<GameManager>.instance.LDResourcePoolManager.ReturnPoolObject(kObject))
				{
					Object.Destroy(kObject);
				}
			}
		}

		if (!string.IsNullOrEmpty(kLDProperty.GetSkillProperty().Skill_Target_Effect) && kLDProperty.GetSkillProperty().Skill_Target_Effect != "0")
		{
			if(!Singleton<GameManager>.instance.LDResourcePoolManager.HasPoolKey(kLDProperty.GetSkillProperty().Skill_Target_Effect))
			{
				GameObject kObject = LDResourceManager.LoadBundlePrefabUsingPool(kLDProperty.GetSkillProperty().Skill_Target_Effect, Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
				ResourceManager.TextureCache(kObject);

				if (!Singleton<GameManager>.instance.LDResourcePoolManager.ReturnPoolObject(kObject))
				{
					Object.Destroy(kObject);
				}
			}
		}

		if (!string.IsNullOrEmpty(kLDProperty.GetSkillProperty().Projectile_Effect) && kLDProperty.GetSkillProperty().Projectile_Effect != "0")
		{
			if(!Singleton<GameManager>.instance.LDResourcePoolManager.HasPoolKey(kLDProperty.GetSkillProperty().Projectile_Effect))
			{
				GameObject kObject = LDResourceManager.LoadBundlePrefab(kLDProperty.GetSkillProperty().Projectile_Effect, Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
				ResourceManager.TextureCache(kObject);
				Object.Destroy(kObject);
			}
		}

		if (!string.IsNullOrEmpty(kLDProperty.GetSkillProperty().Damaged_Effect) && kLDProperty.GetSkillProperty().Damaged_Effect != "0")
		{
			if (!Singleton<GameManager>.instance.LDResourcePoolManager.HasPoolKey(kLDProperty.GetSkillProperty().Damaged_Effect))
			{
				GameObject kObject = LDResourceManager.LoadBundlePrefabUsingPool(kLDProperty.GetSkillProperty().Damaged_Effect, Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
				ResourceManager.TextureCache(kObject);
				if (!Singleton<GameManager>.instance.LDResourcePoolManager.ReturnPoolObject(kObject))
					Object.Destroy(kObject);
			}
		}
	}

	public bool UseableMP()
	{
		// Cost_Type 0 checks MP and 1 checks HP. Cost_Type2 1 treats fManaCost as a flat amount,
		// and 2 treats it as a fraction of the maximum: 0.1 of 500 max MP needs 50 MP. HP must
		// stay strictly above the cost, while MP may equal it. Any other combination is unusable.
		switch (kLDProperty.GetSkillProperty().Cost_Type)
		{
			case 0:
				if (kLDProperty.GetSkillProperty().Cost_Type2 == 1)
				{
					return kLDControlOwner.kLDController.GetLDPawnStat().MP >= fManaCost;
				}
				else if (kLDProperty.GetSkillProperty().Cost_Type2 == 2)
				{
					return kLDControlOwner.kLDController.GetLDPawnStat().MP >= (kLDControlOwner.kLDController.GetLDPawnStat().GetMaxMP() * (fManaCost));
				}

				break;
			case 1:
				if (kLDProperty.GetSkillProperty().Cost_Type2 == 1)
				{
					return kLDControlOwner.kLDController.GetLDPawnStat().HP > fManaCost;
				}
				else if (kLDProperty.GetSkillProperty().Cost_Type2 == 2)
				{
					return kLDControlOwner.kLDController.GetLDPawnStat().HP > (kLDControlOwner.kLDController.GetLDPawnStat().GetMaxHP() * (fManaCost));
				}

				break;
		}

		return false;
	}

	public override bool ValidateCondition()
	{
		// Refuses when there are no entities or while CheckCoolDown reports true.
		if (ltActivatedEntitys.Count <= 0 || CheckCoolDown())
			return false;

		foreach (SkillEntity kSkill in ltActivatedEntitys)
		{
			if (kSkill == null || kSkill.kCurrentSequentialState == null)
				continue;

			LDSkillEntity kLDSkill = kSkill as LDSkillEntity;
			// Drops null projectile references, stepping the index back so the element moved into
			// slot i is not skipped. An entity left with no projectiles is forced back to
			// State_Ready.
			for (int i = 0; i < kLDSkill.ltSpawnedProjectiles.Count; ++i)
			{
				if (kLDSkill.ltSpawnedProjectiles[i] == null)
				{
					kLDSkill.ltSpawnedProjectiles.RemoveAt(i);
					--i;
				}
			}

			if (kLDSkill.ltSpawnedProjectiles.Count <= 0 && kSkill.kCurrentSequentialState.enState != SkillEntity.StateType.State_Ready)
			{
				kSkill.SetSequentialState(SkillEntity.StateType.State_Ready, true);
			}
		}

		// With no standby entity and every replication already operating, none can run. Otherwise
		// a new entity reference is added, and a -1 from that still fails.
		int iEntityIndex = GetStandByEntityIndex();
		if (iEntityIndex <= -1 && ltActivatedEntitys[0].GetReplicationCount() <= GetOperatingEntityCount())
			return false;

		if (iEntityIndex <= -1)
			iEntityIndex = AddEntityReference();

		if (iEntityIndex <= -1)
			return false;

		return ltActivatedEntitys[iEntityIndex].ValidateCondition();
	}

	public virtual string ValidateInstaceEffectCondition(bool bIgnoreCoolCheck = false)
	{
		// Returns empty for every refusal. With bIgnoreCoolCheck, the cooldown check is skipped
		// and the entity's ValidateCondition runs first for its side effects, with its result
		// ignored.
		if (ltActivatedEntitys.Count <= 0 || !bIgnoreCoolCheck && CheckCoolDown())
			return string.Empty;

		int iEntityIndex = GetStandByEntityIndex();
		if (iEntityIndex <= -1 && ltActivatedEntitys[0].GetReplicationCount() <= GetOperatingEntityCount())
			return string.Empty;

		if (iEntityIndex <= -1)
			iEntityIndex = AddEntityReference();

		if (iEntityIndex <= -1)
			return string.Empty;

		if(bIgnoreCoolCheck)
			(ltActivatedEntitys[iEntityIndex] as LDSkillEntity).ValidateCondition();

		return (ltActivatedEntitys[iEntityIndex] as LDSkillEntity).ValidateInstanceEffect();
	}

	public virtual string CheckInstaceEffectCondition()
	{
		// Reads entity 0 directly, without the cooldown and standby checks of
		// ValidateInstaceEffectCondition.
		return (ltActivatedEntitys[0] as LDSkillEntity).ValidateInstanceEffect();
	}


	public override void RestoreEntitys()
	{
		SkillEntity[] kSkillEntitys = GetEntrySkillsToArray();

		foreach (SkillEntity kSkill in kSkillEntitys)
		{
			if (kSkill == null || kSkill.kCurrentSequentialState == null)
				continue;

			kSkill.RestoreState();
		}
	}

	public override bool Activate()
	{
		// Counts only activations that the base class accepted.
		bool bResult = base.Activate();

		if (bResult)
			++iSkillUseCount;

		return bResult;
	}

	public override void OnUpdateTimeStamp()
	{
		base.OnUpdateTimeStamp();

		if (CheckCoolDown())
			fPossibleTime = 0f;
		else
			fPossibleTime += Time.deltaTime;
	}

	public virtual bool CheckAutoSkill()
	{
		if (ltActivatedEntitys.Count <= 0 || CheckCoolDown())
			return false;

		int iEntityIndex = GetStandByEntityIndex();
		if (iEntityIndex <= -1 && ltActivatedEntitys[0].GetReplicationCount() <= GetOperatingEntityCount())
			return false;

		if (iEntityIndex <= -1)
			iEntityIndex = AddEntityReference();

		if (iEntityIndex <= -1)
			return false;

		// A skill left ready longer than its usable cooldown (for example 8.5 s against 8 s) may
		// fire through ValidateTimeOutAutoSkill; otherwise the normal auto-skill check decides.
		if (fPossibleTime > fUsableCoolTime && (ltActivatedEntitys[iEntityIndex] as LDSkillEntity).ValidateTimeOutAutoSkill())
			return true;

		return (ltActivatedEntitys[iEntityIndex] as LDSkillEntity).ValidateAutoSkill();
	}

	public virtual void ReadyToAuto()
	{
		// Rebuilt from scratch on each call; links are made only when the skill has a positive
		// instance-effect ID whose condition type is BUFF.
		LinkSkillList.Clear();
		if (kLDProperty.GetSkillProperty().Skills_InstanceEffect > 0)
		{
			RowDataContainer.Skills_InstanceEffect.DataSegment InstanceEffect = TableManager.GetInstanceEffectByID(kLDProperty.GetSkillProperty().Skills_InstanceEffect);
			if (InstanceEffect != null && InstanceEffect.Condition_Type == "BUFF")
			{
				for (int i = kLDControlOwner.kLDController.TController.PlayerList.Count - 1; i >= 0; --i)
				{
					foreach (var kUsableAgent in kLDControlOwner.kLDController.TController.PlayerList[i].skillController.GetUsableAgentsToArray())
					{
						LDUsableSlotAgent kLDAgent = kUsableAgent as LDUsableSlotAgent;
						if (kLDAgent != null)
						{
							// Type 2 skills are never linked.
							if (kLDAgent.kLDProperty.GetSkillProperty().Type == 2)
								continue;

							bool LinkCheck = false;

							// Buff Parameter names wanted by this skill's condition, taken from
							// the first comma-separated condition value.
							List<string> ConditionValue = new List<string>();
							if (InstanceEffect.Condition_Value.Length > 0)
							{
								ConditionValue.AddRange(InstanceEffect.Condition_Value[0].Split(','));
							}

							// An agent links when any buff it can grant has a Parameter in that
							// list. That covers both its own BUFFID instance effect, skipping
							// empty and "0" IDs, and its AddBuffList.
							if (kLDAgent.kLDProperty.GetSkillProperty().Skills_InstanceEffect > 0)
							{
								RowDataContainer.Skills_InstanceEffect.DataSegment InstanceEffect2 = TableManager.GetInstanceEffectByID(kLDAgent.kLDProperty.GetSkillProperty().Skills_InstanceEffect);
								if(InstanceEffect2 != null)
								{
									switch(InstanceEffect2.EffectType)
									{
										case "BUFFID":
											for (int j = 0; j < InstanceEffect2.EffectValue.Length; ++j)
											{
												if (string.IsNullOrEmpty(InstanceEffect2.EffectValue[j]) || InstanceEffect2.EffectValue[j] == "0")
													continue;

												LDBuffProperty Buff2 = new LDBuffProperty(long.Parse(InstanceEffect2.EffectValue[j]), kLDAgent.kLDProperty.GetSkillProperty().Level);
												if (Buff2 != null)
												{
													if (ConditionValue.Contains(Buff2.Parameter))
													{
														LinkCheck = true;
													}
												}
											}
											break;
										default:
											break;
									}
								}
							}

							if(kLDAgent.AddBuffList.Count > 0)
							{
								for(int j = 0; j < kLDAgent.AddBuffList.Count; ++j)
								{
									LDBuffProperty Buff2 = new LDBuffProperty(kLDAgent.AddBuffList[j].BuffID, kLDAgent.AddBuffList[j].BuffLevel);
									if(Buff2 != null)
									{
										if (ConditionValue.Contains(Buff2.Parameter))
										{
											LinkCheck = true;
										}
									}
								}
							}

							// The Contains check keeps each agent in the list only once.
							if (LinkCheck && !LinkSkillList.Contains(kLDAgent))
								LinkSkillList.Add(kLDAgent);
						}
					}
				}
			}
		}
	}
}
