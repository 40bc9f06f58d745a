/*
 * Runs one use of an LD skill through the base SkillEntity state sequence. Casting pays the cost,
 * asks the owner's target agent for targets, and then either launches projectiles or, for skills
 * without one, goes straight to affecting. Projectiles report back through OnHItProjectile and
 * OnDestroyProjectile. The use returns to Ready when the last spawned projectile is gone, when
 * affecting or the animation ends, or on a failed target search; bContinuous suppresses most of
 * these returns. Skill data comes through the owner's property controller, so overrides applied
 * there with ChangeSkillValue take effect here. Instance effects are built lazily from the table
 * and evaluated against the current targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class LDSkillEntity : SkillEntity
{
	/// <summary>
	/// Targets of the latest FindTarget or projectile hit; nulled after projectiles are launched
	/// and on Ready.
	/// </summary>
	public LDPlayerController[]			arrAffectTargets			= null;	
	/// <summary>
	/// Projectiles launched by this use and not yet destroyed; when it empties, a non-continuous
	/// use returns to Ready.
	/// </summary>
	public List<LDProjectile>			ltSpawnedProjectiles			= new List<LDProjectile>();
	/// <summary>
	/// Targets added through AddOverappedTarget and checked by CheckInAffectedTargets; cleared on
	/// Ready and on the first projectile cast of a run.
	/// </summary>
	public List<LDPlayerController>		ltAffectedTargets			= new List<LDPlayerController>();
	
	/// <summary>
	/// Built on first need and then reused; stays null when the table row is missing or Initialize
	/// fails, so the next caller tries again.
	/// </summary>
	public LDInstanceEffect				kInstanceEffect				= null;
	/// <summary>
	/// While true, affecting and projectile loss do not end the use, and the cost is paid only on
	/// the first cast; OnFinishedAnimation resets it.
	/// </summary>
	public bool							bContinuous					= false;
	/// <summary>
	/// Casts in the current run, counted before the target search, so the first cast sees 1; reset
	/// on Ready.
	/// </summary>
	public int							iContinuousApplyedCount		= 0;
	public int							iAccumContinuousApplyedCount= 0;

	public LDSkillEntity()
	{
	}

	public LDPawn kLDPawn
	{
		get { return kLDPlayerController.GetLDPawn(); }
	}
	
	public LDPlayerController kLDPlayerController
	{
		get { return kController as LDPlayerController; }
	}
	
	public LDUsableSlotAgent kLDAgentOwner
	{
		get { return kAgentOwner as LDUsableSlotAgent; }
	}
	
	public LDSkillPropertyContainerContoller kProperty
	{
		get { return kLDAgentOwner.kProperty as LDSkillPropertyContainerContoller; }
	}
	
	public TargetBase kTargetAgent
	{
		get { return kLDAgentOwner.kTargetAgent; }
	}

	public virtual bool BuildInstanceEffect()
	{
		// A negative id or a missing table row yields false and leaves kInstanceEffect as it was.
		RowDataContainer.Skills_InstanceEffect.DataSegment	kData	= TableManager.GetInstanceEffectByID(kProperty.GetSkillProperty().Skills_InstanceEffect);
		if(kProperty.GetSkillProperty().Skills_InstanceEffect < 0 || kData == null)
			return false;
		LDInstanceEffect.InstEffectProperty	kInstEffectProperty	= new LDInstanceEffect.InstEffectProperty();
		if(kInstEffectProperty != null)
		{
			kInstEffectProperty.InstEffectID			= kProperty.GetSkillProperty().Skills_InstanceEffect;
			// int.Parse throws when the table text for a target is not an integer.
			kInstEffectProperty.iConditionTarget		= int.Parse(kData.Condition_Target) ;
			kInstEffectProperty.strConditionType		= kData.Condition_Type;
			kInstEffectProperty.arrConditionValues		= kData.Condition_Value;
			kInstEffectProperty.iAffectionTarget		= int.Parse(kData.EffectTarget);
			kInstEffectProperty.strAffectionType		= kData.EffectType;
			kInstEffectProperty.arrAffectionValues		= kData.EffectValue;
		}
		kInstanceEffect	= new LDInstanceEffect();
		// On failure the field goes back to null so the half-built effect is never used.
		if(!kInstanceEffect.Initialize(kInstEffectProperty, this))
		{
			kInstanceEffect		= null;
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns the LDProjectile component of the loaded prefab, or null when the asset or the
	/// component is missing.
	/// </summary>
	public virtual LDProjectile SpawnProjectile(string strAssetPath, float fVelocity = -1f)
	{
		GameObject			kPrefab				= LDResourceManager.LoadBundlePrefab(strAssetPath);
		if(kPrefab == null)	return null;

		LDProjectile		kProjectile			= kPrefab.GetComponent<LDProjectile>();
		if(kProjectile == null)	return null;
		
		// A velocity of zero or less keeps the prefab's own value: the default -1 keeps it, while
		// 12 sets 12.
		kProjectile.fVelocity					= (fVelocity <= 0f ? kProjectile.fVelocity : fVelocity);
		kProjectile.kInstigator					= this;
		
		ltSpawnedProjectiles.Add(kProjectile);
		
		return kProjectile;
	}
	
	public virtual void OnHItProjectile(LDProjectile kInstigatedBy, LDPlayerController[] arrAffectedTargets)
	{
		// Hits that arrive with no state, or after the use went back to Ready or into Cooldown,
		// are ignored.
		if(kCurrentSequentialState == null ||
		   kCurrentSequentialState.enState == SkillEntity.StateType.State_Ready ||
		   kCurrentSequentialState.enState == SkillEntity.StateType.State_Cooldown)
			return;
		
		arrAffectTargets					= arrAffectedTargets;
		
		OnEnter_Affecting();
	}
	
	public virtual bool CheckInAffectedTargets(LDPlayerController kTestTarget)
	{
		return (ltAffectedTargets.Find(delegate(LDPlayerController x) 
			{ 
				return x == kTestTarget; 
			}) == null ? false : true);
	}

	public virtual void AddAffectionTargets(LDPlayerController[] arrAffectedTargets)
	{
		arrAffectTargets					= arrAffectedTargets;
	}
	
	/// <summary>
	/// Duplicates are not filtered, so a target can appear more than once.
	/// </summary>
	public virtual void AddOverappedTarget(LDPlayerController kAffectedTargets)
	{
		ltAffectedTargets.Add(kAffectedTargets);
	}

	public virtual void OnDestroyProjectile(LDProjectile kInstigatedBy)
	{
		if(ltSpawnedProjectiles.Contains(kInstigatedBy))
			ltSpawnedProjectiles.Remove(kInstigatedBy);

		//왜그런지는 모르겠으나, 0개가 되지 않는 경우가 있어서. for문 걸어줌.
		//구조가 좋지 못해서 For문 없이 가면 종종         ".Count 0이상의 인덱스를 넣으라" 하는 에러가 뜰 경우가 있음.
		for(int i = 0; i < ltSpawnedProjectiles.Count; i++)
		{
			// Unity objects that were already destroyed compare equal to null here; i-- keeps the
			// loop on the element that shifted into the freed index.
			if(ltSpawnedProjectiles[i] == null)
			{
				ltSpawnedProjectiles.RemoveAt(i--);
			}
		}
		
		// Continuous uses stay in their state; OnFinishedAnimation ends them instead.
		if(ltSpawnedProjectiles.Count <= 0 && !bContinuous)
		{
			SetSequentialState(StateType.State_Ready);	
		}
	}
	
	public virtual void AdjustProjectileLocation(LDProjectile kProjectile)
	{
		// The projectile starts at the pawn's transform. Without an LDEFXAttachment it moves to
		// the pawn's spine locator when one exists. With an attachment, the pawn attaches it to
		// its locator instead.
		kProjectile.transform.position				= kLDPawn.transform.position;
		kProjectile.transform.rotation				= kLDPawn.transform.rotation;
		
		LDEFXAttachment								kAttachment	= kProjectile.GetComponent<LDEFXAttachment>();

		if(kAttachment == null)
		{
			LDEFXLocaleChunk											kPawnLocator	
																	= kLDPawn.GetComponent<LDEFXLocaleChunk>();
			if(kPawnLocator != null)
			{
				LDEFXLocator											kSlotLocator	
																	= kPawnLocator.FindLocator(LDEFXAttachSlot.Attach_Spine);
				if(kSlotLocator != null)
				{
					kProjectile.transform.position					= kSlotLocator.transform.position;
					kProjectile.transform.rotation					= kLDPawn.transform.rotation;
				}
			}
		}
		else
			kLDPawn.EFXAttachToLocator(kProjectile.gameObject);
	}

	public override void OnEnter_Ready()
	{
		base.OnEnter_Ready();
		
		// Clears per-use state so the next use starts fresh.
		bContinuous					= false;
		iContinuousApplyedCount		= 0;
		iAccumContinuousApplyedCount= 0;
		arrAffectTargets			= null;
		
		ltAffectedTargets.Clear();
	}
	
	/// <summary>
	/// fManaCost is a flat amount with POINT and a fraction of the maximum with RATIO. Example:
	/// with max MP 200 and ratio 0.1, 20 MP is taken. A negative MP cost heals by its magnitude
	/// instead, so -0.1 heals 20. HP costs have no negative branch, and other cost types pay
	/// nothing.
	/// </summary>
	public virtual void UseCost()
	{
		switch(kProperty.GetSkillProperty().Cost_Type)
		{
			case (int)SKILLCOST_TYPE.SKILL_COST_TYPE_MP:
				{
					if(kLDAgentOwner.fManaCost < 0)
					{
						if(kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_POINT)
							kLDPlayerController.MPHeal(Mathf.Abs(kLDAgentOwner.fManaCost),
								kLDPlayerController.GetLDPawnStat().Gid,
								kLDPlayerController.GetLDPawnStat().GroupIdx,
								MP_HEAL_TYPE.MP_HEAL_USE_SKILL, 
								1, 
								kProperty.GetSkillProperty().ID);
						else if(kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_RATIO)
							kLDPlayerController.MPHeal(Mathf.Abs(kLDPlayerController.GetLDPawnStat().GetMaxMP() * kLDAgentOwner.fManaCost),
								kLDPlayerController.GetLDPawnStat().Gid,
								kLDPlayerController.GetLDPawnStat().GroupIdx,
								MP_HEAL_TYPE.MP_HEAL_USE_SKILL, 
								1, 
								kProperty.GetSkillProperty().ID);							
					}
					else
					{
						if(kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_POINT)
							kLDPlayerController.GetLDPawnStat().MP -= kLDAgentOwner.fManaCost;
						else if(kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_RATIO)
							kLDPlayerController.GetLDPawnStat().MP -= kLDPlayerController.GetLDPawnStat().GetMaxMP() * kLDAgentOwner.fManaCost;
					}
				}
				break;
				
			case (int)SKILLCOST_TYPE.SKILL_COST_TYPE_HP:
				{
					if(kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_POINT)
						kLDPlayerController.GetLDPawnStat().HP -= kLDAgentOwner.fManaCost;
					else if(kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_RATIO)
						kLDPlayerController.GetLDPawnStat().HP -= kLDPlayerController.GetLDPawnStat().GetMaxHP() * kLDAgentOwner.fManaCost;
				}
				break;
		}
	}
	
	public override void OnEnter_Casting()
	{
		// A non-continuous use pays on every cast; a continuous run pays only when the counter is
		// still 0, before the increment.
		if(!bContinuous || (bContinuous && iContinuousApplyedCount == 0)) 
			UseCost();
		iContinuousApplyedCount++;

		AddAffectionTargets(kLDPlayerController.FindTarget(GetTargetAgent()));
		// With no targets, a non-continuous use is restored; a continuous one just waits for its
		// next cast.
		if(arrAffectTargets.Length <= 0)
		{
			if(!bContinuous) RestoreState();
			return;
		}

		if(HasProjectileClasses())
		{
			LDProjectile		pkProjectile		= SpawnProjectile(kProperty.GetSkillProperty().Projectile_Effect);
			FXSpotOverlayCamera kOverlayEffect = kLDPlayerController.GetOverlayEffect();
			if(kOverlayEffect != null && pkProjectile != null)
				kOverlayEffect.AddSubject(pkProjectile.gameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);
			if(pkProjectile != null)
			{
				LDProjectile_Extends	kExtend				= pkProjectile.GetComponent<LDProjectile_Extends>();
				// In single-action mode one projectile serves all targets. Its pawn list skips
				// dead or pawnless targets, while the bounds are built from every target that
				// still has a transform.
				if(kExtend != null && kExtend.bSingleAction)
				{
					List<LDPawn>		kBounds				= new List<LDPawn>();
					foreach(LDPlayerController rkTarget in arrAffectTargets)
					{
						if(rkTarget.GetLDPawn() == null || rkTarget.GetCurrentState() is LDControlState_Die ) continue;
						kBounds.Add(rkTarget.GetLDPawn());
					}
					
					List<Transform>		kTransforms			= new List<Transform>();
					foreach(LDPlayerController rkTarget in arrAffectTargets)
					{
						if(rkTarget.GetPawnTransform() == null) continue;
						kTransforms.Add(rkTarget.GetPawnTransform());
					}
							
					Bounds				kBound				= kExtend.TransformListToBounds(kTransforms.ToArray());
					kExtend.ltTargetPawns						= new List<LDPawn>(kBounds.ToArray());
					
					//광역(대상과 무관한)기는 광역이펙트가 ground에 발생한다.
					if(kExtend.bFireToGround)
					{
						// Ground shots sit at the bounds' centre in x and z and at its lowest y,
						// with no rotation.
						pkProjectile.transform.position			= new Vector3(kBound.center.x, kBound.min.y, kBound.center.z);
						pkProjectile.transform.rotation			= Quaternion.identity;
					}
					else
					{
						AdjustProjectileLocation(pkProjectile);
					
						// Otherwise the shot starts at the caster and heads for the bounds'
						// centre.
						kExtend.vSingleShotDestination			= kBound.center;
						kExtend.SetPrevDirection(Vector3.Normalize(kBound.center - kExtend.transform.position));
					}
				}
				else
				{
					foreach(LDPlayerController rkTarget in arrAffectTargets)
					{
						// The first target reuses the projectile spawned above; each further
						// target gets a freshly spawned one.
						pkProjectile							= (arrAffectTargets[0] == rkTarget ? pkProjectile : SpawnProjectile(kProperty.GetSkillProperty().Projectile_Effect));
						if(pkProjectile != null)
						{
							pkProjectile.kTargetPawn			= rkTarget.GetPossessePawn() as LDPawn;
							AdjustProjectileLocation(pkProjectile);

							kOverlayEffect = kLDPlayerController.GetOverlayEffect();							
							if(kOverlayEffect != null)
								kOverlayEffect.AddSubject(pkProjectile.gameObject, FXSpotOverlayCamera.LayerSearchOption.Type_ImmediateChilds);
						}
					}
				}

				// Targets are dropped after launch; hits supply them again through
				// OnHItProjectile.
				arrAffectTargets							= null;
				if(iContinuousApplyedCount == 1) ltAffectedTargets.Clear();
			}
		}
		else
		{
			// Without a projectile, a continuous use affects at once. Otherwise the use advances
			// only if it is still in Casting.
			if(bContinuous) OnEnter_Affecting();
			else
			{
				if(kCurrentSequentialState.enState == StateType.State_Casting)
					NextState();
			}
		}
	}
	
	public override bool ValidateCondition()
	{
		// With no current state, a reserved Ready means the use is about to end, so the check
		// fails before the base runs.
		if(kCurrentSequentialState == null && ltReservedState.Count > 0)
		{
			for(int i=0; i < ltReservedState.Count; ++i)
			{
				if(ltReservedState[i] == StateType.State_Ready)
					return false;
			}
		}
	
		bool bRet			= base.ValidateCondition();

		// Fails on zero HP, silence, confusion, or a range check widened by
		// SKILL_USE_ADD_DISTANCE. MP costs need MP of at least the cost. HP costs need HP strictly
		// above the cost, so a point cost of 50 at 50 HP is refused, and a ratio of 0.5 at max HP
		// 100 needs more than 50.
		if(kLDPlayerController.GetLDPawnStat().HP <= 0f ||
		   kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_SILENCE) ||
		   kLDPlayerController.GetLDPawnStat().CheckCondition(CONDITION_TYPE.CONDITION_CONFUSION) ||
		   !kLDPlayerController.IsAttackRange(TableManager.GetFixCByParameter("SKILL_USE_ADD_DISTANCE").Value) ||
		   (kProperty.GetSkillProperty().Cost_Type == (int)SKILLCOST_TYPE.SKILL_COST_TYPE_MP && 
		    	kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_POINT &&
		   		kLDPlayerController.GetLDPawnStat().MP < kLDAgentOwner.fManaCost) ||
		   (kProperty.GetSkillProperty().Cost_Type == (int)SKILLCOST_TYPE.SKILL_COST_TYPE_MP && 
		    	kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_RATIO &&
		   		kLDPlayerController.GetLDPawnStat().MP < kLDPlayerController.GetLDPawnStat().GetMaxMP() * kLDAgentOwner.fManaCost) ||
		   (kProperty.GetSkillProperty().Cost_Type == (int)SKILLCOST_TYPE.SKILL_COST_TYPE_HP && 
		    	kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_POINT &&
		   		kLDPlayerController.GetLDPawnStat().HP <= kLDAgentOwner.fManaCost) ||
		   (kProperty.GetSkillProperty().Cost_Type == (int)SKILLCOST_TYPE.SKILL_COST_TYPE_HP && 
		    	kProperty.GetSkillProperty().Cost_Type2 == (int)SKILLCOST_TYPE2.SKILL_COST_TYPE2_RATIO &&
		   		kLDPlayerController.GetLDPawnStat().HP <= kLDPlayerController.GetLDPawnStat().GetMaxHP() * kLDAgentOwner.fManaCost))
			bRet	= false;
			
		return bRet;
	}

	public override void	OnEnter_Affecting()
	{
		// Projectile skills end later, from OnDestroyProjectile; others end here unless
		// continuous.
		if(!HasProjectileClasses())
		{
			if(!bContinuous) SetSequentialState(StateType.State_Ready);
		}
	}

	public virtual bool	HasProjectileClasses()
	{
		// A null or empty path, or "0", means no projectile.
		return (string.IsNullOrEmpty(kProperty.GetSkillProperty().Projectile_Effect) ||
			kProperty.GetSkillProperty().Projectile_Effect == "0" ? false : true);
	}
	
	public virtual void	ProcessBuff(LDPlayerController Target)
	{
		if(Target == null) return;
		
		// Generates one buff per AddBuffList entry on Target, passing the caster's attribute and
		// its heal and attack bonuses.
		if(kLDAgentOwner.AddBuffList.Count > 0)
		{
			for (int i = 0; i < kLDAgentOwner.AddBuffList.Count; ++i) 
			{
				BuffGenerator.Generatebuff(kLDAgentOwner.AddBuffList[i].BuffID,
					kLDAgentOwner.AddBuffList[i].BuffLevel,
					Target,
					kLDPlayerController,
					kLDPlayerController.GetLDPawnStat().AttributeIndex,
					kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
					kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
					kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
			}
		}
	}
	
	public virtual string	ProcessInstanceEffect()
	{
		// Ids of 0 or less return empty before any build. A non-empty result with a condition type
		// other than "0" reports a link skill use whenever the owner's TeamNumber is 1.
		if(kProperty.GetSkillProperty().Skills_InstanceEffect <= 0) return string.Empty;
		if(kInstanceEffect == null) BuildInstanceEffect();
		string		strRet			= string.Empty;
		if(kInstanceEffect != null)
		{
			strRet			= kInstanceEffect.OperationInstanceEffect(arrAffectTargets);
			if(kInstanceEffect.kInstEffectProperty.strConditionType != "0" && strRet != string.Empty && kLDAgentOwner.kLDControlOwner.kLDController.GetLDPawnStat().TeamNumber == 1)
			{
				Singleton<GameManager>.instance.GamedataManager.UseLinkSkill(kLDAgentOwner.kLDProperty.GetSkillProperty().ID.ToString());
			}
		}
		return strRet;
	}
	
	public virtual string	ValidateInstanceEffect()
	{
		if(kProperty.GetSkillProperty().Skills_InstanceEffect <= 0) return string.Empty;
		if(kInstanceEffect == null) BuildInstanceEffect();
		if(kInstanceEffect != null)
			return kInstanceEffect.ValidateCondition(arrAffectTargets);
		return string.Empty;
	}
	
	/// <summary>
	/// Ends the use at animation end for skills without projectiles, or for continuous ones whose
	/// projectiles are all gone. bContinuous is cleared either way, so a later OnDestroyProjectile
	/// can end the use.
	/// </summary>
	public virtual void	OnFinishedAnimation()
	{
		if((!bContinuous && (!HasProjectileClasses())) ||
		   (bContinuous && (!HasProjectileClasses() ||
						   (HasProjectileClasses() && ltSpawnedProjectiles.Count <= 0))))
		{
			SetSequentialState(StateType.State_Ready);	
		}
		
		bContinuous	= false;
	}

	public virtual void		SpawnSkillEffect()
	{
		if(!string.IsNullOrEmpty(kProperty.GetSkillProperty().Skill_Effect) && kProperty.GetSkillProperty().Skill_Effect != "0")
		{
			// The pooled effect is attached to the caster's locator. If it carries an
			// LDEFXLineAttachment, its line is linked to the first target's locale chunk.
			GameObject		pkSkillEffect	= LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Skill_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
			if(pkSkillEffect != null)
			{
				kLDPawn.EFXAttachToLocator(pkSkillEffect);					
			}
			if(pkSkillEffect != null && pkSkillEffect.GetComponent<LDEFXLineAttachment>() != null && arrAffectTargets.Length > 0)
			{
				pkSkillEffect.GetComponent<LDEFXLineAttachment>().SetLineInfo(arrAffectTargets[0].GetLDPawn().kLocaleChunk);
			}
		}
	}

	public virtual void		SpawnSkillTargetEffect()
	{
		// Spawns one pooled effect per target and attaches each one to that target's pawn.
		if(!string.IsNullOrEmpty(kProperty.GetSkillProperty().Skill_Target_Effect) && kProperty.GetSkillProperty().Skill_Target_Effect != "0" &&
			arrAffectTargets != null)
		{
			for(int i=0; i<arrAffectTargets.Length; i++)
			{
				GameObject		pkSkillEffect	= LDResourceManager.LoadBundlePrefabUsingPool(kProperty.GetSkillProperty().Skill_Target_Effect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
				if(pkSkillEffect != null)
				{
					arrAffectTargets[i].GetLDPawn().EFXAttachToLocator(pkSkillEffect);
				}
			}
		}
	}

	/// <summary>
	/// Returns false only when the instance effect has condition "BUFF", that condition fails for
	/// the current targets, and some linked skill's owner is alive and either already operating or
	/// has MP and fRemainCoolTime below this owner's fUsableCoolTime. Null links are removed during
	/// the scan.
	/// </summary>
	public virtual bool	ValidateAutoSkill()
	{
		if(kProperty.GetSkillProperty().Skills_InstanceEffect <= 0) return true;
		if(kInstanceEffect == null) BuildInstanceEffect();
		if(kInstanceEffect != null)
		{
			if(kInstanceEffect.kInstEffectProperty.strConditionType == "BUFF" )
			{
				if(kInstanceEffect.ValidateCondition(arrAffectTargets) != string.Empty)
				{
					return true;
				}
				else
				{
					for(int i=0; i<kLDAgentOwner.LinkSkillList.Count; i++)
					{
						if(kLDAgentOwner.LinkSkillList[i] == null)
						{
							kLDAgentOwner.LinkSkillList.RemoveAt(i);
							i--;									
							continue;
						}
						
						if(kLDAgentOwner.LinkSkillList[i].kLDControlOwner.kLDController.GetLDPawnStat().HP > 0f &&
							(kLDAgentOwner.LinkSkillList[i].GetOperatingEntityCount() > 0 ||
							(kLDAgentOwner.LinkSkillList[i].UseableMP() && kLDAgentOwner.LinkSkillList[i].fRemainCoolTime < kLDAgentOwner.fUsableCoolTime)))
						return false;
					}
				}
			}
		}
		return true;
	}

	public virtual bool	ValidateTimeOutAutoSkill()
	{
		// Hook for subclasses; here it never blocks.
		return true;
	}
	
	/// <summary>
	/// Clears kInstigator on each remaining projectile so none still points back at this entity,
	/// then empties the list.
	/// </summary>
	public override void	RestoreState()
	{
		base.RestoreState();
		if(ltSpawnedProjectiles.Count > 0)
		{
			foreach(LDProjectile kProjectile in ltSpawnedProjectiles.ToArray())
			{
				if(kProjectile == null) continue;
				kProjectile.kInstigator			= null;
			}
			ltSpawnedProjectiles.Clear();
		}
	}
	
	/// <summary>
	/// Built on first request from Target_Type, Target_Count and Target_Value and stored on the
	/// owner, where later calls find it.
	/// </summary>
	public TargetBase GetTargetAgent()
	{
		if(kTargetAgent != null)
			return kTargetAgent;
		else
			kLDAgentOwner.kTargetAgent = TargetGenerator.GenerateTarget(kLDAgentOwner.kLDProperty.GetSkillProperty().Target_Type , kLDAgentOwner.kLDProperty.GetSkillProperty().Target_Count, kLDAgentOwner.kLDProperty.GetSkillProperty().Target_Value.ToArray());
		return kTargetAgent;
	}
	
};
