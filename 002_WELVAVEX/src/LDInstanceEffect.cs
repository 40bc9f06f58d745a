/*
 * Evaluates and applies one instance effect belonging to a skill entity. Initialize must run
 * first: it stores the instigating entity and the effect property, and builds two targeting
 * agents, one for checking the condition and one for receiving the effect. OperationInstanceEffect
 * filters targets by the condition, runs a pre-action that can attach an effect and consume a
 * matching buff, then applies each affection value. ValidateCondition only reports whether and how
 * the condition holds. A target index of 0 means the caller's skill target array is reused instead
 * of running an agent.
 */
using System.Collections.Generic;

using UnityEngine;

public class LDInstanceEffect
{
	/// <summary>
	/// Table-driven description of an instance effect. For BUFF matching, the code reads
	/// arrConditionValues as: [0] comma-separated buff Parameter names, [1] an effect prefab name,
	/// [2] "1" to remove the matched buff, and [3] the required BuffIFF, or -1 for any.
	/// </summary>
	public class InstEffectProperty
	{
		public long InstEffectID;

		public int iConditionTarget;
		public string strConditionType;
		public string[] arrConditionValues;

		public int iAffectionTarget;
		public string strAffectionType;
		public string[] arrAffectionValues;
	}

	public TargetBase kTargetAgent_Condition;
	public TargetBase kTargetAgent_Affection;

	public InstEffectProperty kInstEffectProperty;

	public LDSkillEntity kInstigator;

	public bool Initialize(InstEffectProperty kAffectionProperty, LDSkillEntity kInstigatedBy)
	{
		kInstigator = kInstigatedBy;
		kInstEffectProperty = kAffectionProperty;

		kTargetAgent_Condition = CreateTargetAgent(kAffectionProperty.iConditionTarget, kInstigatedBy.kProperty);
		kTargetAgent_Affection = CreateTargetAgent(kAffectionProperty.iAffectionTarget, kInstigatedBy.kProperty);

		// Returns false when either targeting agent could not be built, which includes a negative
		// target index or a missing skill-target row.
		return kTargetAgent_Condition != null && kTargetAgent_Affection != null && kInstigator != null;
	}

	/// <summary>
	/// Index 0 builds an agent from the owning skill's own Target_Type, Target_Count and
	/// Target_Value. A positive index replaces all three with the values of that skill-target table
	/// row, and returns null if the row is missing.
	/// </summary>
	public TargetBase CreateTargetAgent(int iConditionIndex, LDSkillPropertyContainerContoller kSkillProperty)
	{
		if (iConditionIndex < 0 || kSkillProperty == null)
			return null;

		int iTargetCount = kSkillProperty.GetSkillProperty().Target_Count;
		string strTargetType = kSkillProperty.GetSkillProperty().Target_Type;
		string[] arrTargetValues = kSkillProperty.GetSkillProperty().Target_Value.ToArray();

		if (iConditionIndex > 0)
		{
			var kSkillTarget = TableManager.GetSkillTargetByTargetIndex(iConditionIndex);
			if (kSkillTarget == null)
				return null;

			iTargetCount = kSkillTarget.Target_Count;
			strTargetType = kSkillTarget.Target_Type;
			arrTargetValues = kSkillTarget.Target_Value;
		}

		return TargetGenerator.GenerateTarget(strTargetType, iTargetCount, arrTargetValues);
	}

	public LDPlayerController[] FindTargets(TargetBase kTargetAgent)
	{
		// Returns null when there is no agent or the instigator has no player controller;
		// otherwise the instigator's controller does the search.
		if (kTargetAgent == null || kInstigator.kLDPlayerController == null)
			return null;

		return kInstigator.kLDPlayerController.FindTarget(kTargetAgent);
	}

	/// <summary>
	/// Reports the condition without changing anything. Returns null when no targets are available,
	/// and empty when the condition type is "0" or no target matches. Otherwise the first matching
	/// target decides: BUFF returns the matched buff's icon, and AURA_HP_RATE returns "0".
	/// </summary>
	public string FindConditionValue(LDPlayerController[] kSkillTargetArray)
	{
		LDPlayerController[] kTargets = null;

		if(kInstEffectProperty.iConditionTarget != 0)
		{
			kTargets = FindTargets(kTargetAgent_Condition);
		}
		else
		{
			kTargets = kSkillTargetArray;
		}

		if (kTargets == null)
			return null;

		if (kInstEffectProperty.strConditionType == "0")
			return string.Empty;

		foreach (LDPlayerController ldPC in kTargets)
		{
			switch (kInstEffectProperty.strConditionType)
			{
				case "BUFF":
					{
						LDAffectorsController kAffectorController = ldPC.affectorController;
						if (kAffectorController == null)
							continue;

						AffectorSet[] kAffectorSets = kAffectorController.GetAffectorSetsToArray();
						List<string> arrBuffnameFilter = new List<string>();
						arrBuffnameFilter.AddRange(kInstEffectProperty.arrConditionValues[0].Split(','));

						if (kAffectorSets != null)
						{
							foreach (AffectorSet kAffectorSet in kAffectorSets)
							{
								Affector[] kAffectors = kAffectorSet.GetAffectorsToArray();
								if (kAffectors == null)
									continue;

								foreach (Affector Affector in kAffectors)
								{
									if (!(Affector is LDAffector_StatBuff))
										continue;

									LDBuffProperty Buff = ((LDAffector_StatBuff)Affector).kProperty;
									if (Buff == null || Buff.IE_Identity != 1)
										continue;

									// Only stat-buff affectors whose property has IE_Identity 1
									// are considered. They match first by Parameter name, then by
									// BuffIFF unless value [3] is -1.
									if (arrBuffnameFilter.Contains(Buff.Parameter))
									{
										if (int.Parse(kInstEffectProperty.arrConditionValues[3]) == -1 || int.Parse(kInstEffectProperty.arrConditionValues[3]) == Buff.BuffIFF)
											return Buff.BuffIcon;
									}
								}
							}
						}
					}
					break;
				case "AURA_HP_RATE":
					// Matches when the HP ratio is at or under the threshold: 30 of 100 HP gives
					// 0.3, which passes a threshold of "0.5".
					if (kInstEffectProperty.arrConditionValues.Length > 0 && ldPC.GetLDPawnStat().HP / ldPC.GetLDPawnStat().GetMaxHP() <= float.Parse(kInstEffectProperty.arrConditionValues[0]))
						return "0";
					break;
				default:
					break;
			}

		}
		return string.Empty;
	}

	/// <summary>
	/// Uses the same matching as FindConditionValue, but collects every matching target instead of
	/// stopping at the first. Condition type "0" returns the unfiltered targets, and an
	/// unrecognised type yields an empty array.
	/// </summary>
	public LDPlayerController[] FindConditionTargets(LDPlayerController[] kSkillTargetArray)
	{
		LDPlayerController[] kTargets = null;

		if (kInstEffectProperty.iConditionTarget != 0)
		{
			kTargets = FindTargets(kTargetAgent_Condition);
		}
		else
		{
			kTargets = kSkillTargetArray;
		}

		if (kTargets == null)
			return null;

		if (kInstEffectProperty.strConditionType == "0")
			return kTargets;

		List<LDPlayerController> kTargetList = new List<LDPlayerController>();
		foreach (LDPlayerController ldPC in kTargets)
		{
			switch (kInstEffectProperty.strConditionType)
			{
				case "BUFF":
					{
						LDAffectorsController kAffectorController = ldPC.affectorController;
						if (kAffectorController == null)
							continue;

						AffectorSet[] kAffectorSets = kAffectorController.GetAffectorSetsToArray();
						List<string> arrBuffnameFilter = new List<string>();
						arrBuffnameFilter.AddRange(kInstEffectProperty.arrConditionValues[0].Split(','));

						if (kAffectorSets != null)
						{
							foreach (AffectorSet kAffectorSet in kAffectorSets)
							{
								Affector[] kAffectors = kAffectorSet.GetAffectorsToArray();
								if (kAffectors == null)
									continue;

								foreach (Affector Affector in kAffectors)
								{
									if (!(Affector is LDAffector_StatBuff))
										continue;

									LDBuffProperty Buff = ((LDAffector_StatBuff)Affector).kProperty;
									if (Buff == null || Buff.IE_Identity != 1)
										continue;

									if (arrBuffnameFilter.Contains(Buff.Parameter))
									{
										if (int.Parse(kInstEffectProperty.arrConditionValues[3]) == -1 || int.Parse(kInstEffectProperty.arrConditionValues[3]) == Buff.BuffIFF)
										{
											kTargetList.Add(ldPC);
											// Stops scanning this affector set once the target has
											// been added.
											break;
										}
									}
								}
							}
						}
					}
					break;
				case "AURA_HP_RATE":
					if (kInstEffectProperty.arrConditionValues.Length > 0 && ldPC.GetLDPawnStat().HP / ldPC.GetLDPawnStat().GetMaxHP() <= float.Parse(kInstEffectProperty.arrConditionValues[0]))
						kTargetList.Add(ldPC);
					break;
				default:
					break;
			}
		}
		return kTargetList.ToArray();
	}

	public void ApplyToAffectionTargets(string strAffectionType, string strAffectionParam, LDPlayerController[] kSkillTargetArray)
	{
		LDPlayerController[] kTargets = null;

		if (kInstEffectProperty.iAffectionTarget != 0)
		{
			kTargets = FindTargets(kTargetAgent_Affection);
		}
		else
		{
			kTargets = kSkillTargetArray;
		}

		if (kTargets == null || strAffectionType == "0")
			return;

		// The skill's own attribute is used unless it is -1, in which case the instigator's pawn
		// attribute applies.
		int iAttributeIndex = kInstigator.kProperty.GetSkillProperty().Attribute != -1 ? kInstigator.kProperty.GetSkillProperty().Attribute : kInstigator.kLDPlayerController.GetLDPawnStat().AttributeIndex;

		foreach (LDPlayerController ldPC in kTargets)
		{
			// For BUFFID, the parameter is a buff ID, generated at the skill's level on each
			// target with the instigator's heal and attack bonuses. For COOLTIME_REDUCE, the
			// parameter is an amount passed to each target's skill controller together with this
			// skill's ID; targets without a skill controller are skipped.
			switch (strAffectionType)
			{
				case "BUFFID":
					BuffGenerator.Generatebuff(long.Parse(strAffectionParam), kInstigator.kProperty.GetSkillProperty().Level, ldPC, kInstigator.kLDPlayerController, iAttributeIndex,
						kInstigator.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD),
						kInstigator.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.HEAL_ADD_RAT),
						kInstigator.kLDPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS));
					break;
				case "COOLTIME_REDUCE":
					{
						LDSkillController kSkillController = ldPC.skillController;
						if (kSkillController == null)
							continue;

						kSkillController.DecreaseCoolDown(float.Parse(strAffectionParam), kInstigator.kProperty.GetSkillProperty().ID);
					}
					break;
				default:
					break;
			}
		}
	}
	/// <summary>
	/// Only BUFFID does anything here. The first target carrying a buff that passes the condition
	/// filter gets the prefab named by condition value [1] attached, loses that buff when value [2]
	/// is 1, and the buff's Parameter is returned. Returns "NONE" when nothing matches or for other
	/// types, and empty when there are no targets or the type is "0".
	/// </summary>
	string ApplyToAffectionPreAction(string strAffectionType, LDPlayerController[] kSkillTargetArray)
	{
		if (kSkillTargetArray == null || kSkillTargetArray.Length <= 0 || strAffectionType == "0")
			return string.Empty;

		foreach (LDPlayerController ldPC in kSkillTargetArray)
		{
			switch (strAffectionType)
			{
				case "BUFFID":
					{
						LDAffectorsController kAffectorController = ldPC.affectorController;
						if (kAffectorController == null)
							continue;

						AffectorSet[] kAffectorSets = kAffectorController.GetAffectorSetsToArray();
						List<string> arrBuffnameFilter = new List<string>();
						arrBuffnameFilter.AddRange(kInstEffectProperty.arrConditionValues[0].Split(','));

						if (kAffectorSets != null)
						{
							foreach (AffectorSet kAffectorSet in kAffectorSets)
							{
								Affector[] kAffectors = kAffectorSet.GetAffectorsToArray();
								if (kAffectors == null)
									continue;

								foreach (Affector Affector in kAffectors)
								{
									if (!(Affector is LDAffector_StatBuff))
										continue;

									LDBuffProperty Buff = ((LDAffector_StatBuff)Affector).kProperty;
									if (Buff == null || Buff.IE_Identity != 1)
										continue;

									if (arrBuffnameFilter.Contains(Buff.Parameter))
									{
										if (int.Parse(kInstEffectProperty.arrConditionValues[3]) == -1 || int.Parse(kInstEffectProperty.arrConditionValues[3]) == Buff.BuffIFF)
										{
											if(kInstEffectProperty.arrConditionValues.Length > 1 && !string.IsNullOrEmpty(kInstEffectProperty.arrConditionValues[1]) && kInstEffectProperty.arrConditionValues[1] != "0")
											{
												GameObject kEFX = LDResourceManager.LoadBundlePrefabUsingPool(kInstEffectProperty.arrConditionValues[1], Variable.GetVector3(1000, 0, 1000), Quaternion.Euler(Vector3.one));
												if(kEFX != null)
													ldPC.GetLDPawn().EFXAttachToLocator(kEFX);
											}

											// Because the method returns right after this, at most
											// one buff is consumed per call.
											if (kInstEffectProperty.arrConditionValues.Length > 2 && !string.IsNullOrEmpty(kInstEffectProperty.arrConditionValues[2]) && kInstEffectProperty.arrConditionValues[2] != "0" && int.Parse(kInstEffectProperty.arrConditionValues[2]) == 1)
											{
												kAffectorController.RemoveAffector(Affector);
											}

											return Buff.Parameter;
										}
									}
								}
							}
						}
					}
					break;
				default:
					break;
			}
		}

		return "NONE";
	}

	public string OperationInstanceEffect(LDPlayerController[] kSkillTargetArray)
	{
		LDPlayerController[] kTargets = FindConditionTargets(kSkillTargetArray);

		string ConditionTarget = ApplyToAffectionPreAction(kInstEffectProperty.strAffectionType, kTargets);

		// Only an empty pre-action result blocks the effect, which happens when there are no
		// condition targets or the affection type is "0". "NONE" still lets the effect run, so a
		// BUFFID pre-action that found no buff does not stop the application.
		if (kTargets != null && kTargets.Length > 0 && ConditionTarget != string.Empty)
		{
			// Each affection value is applied separately against the original skill targets, not
			// the filtered ones, unless the affection target index supplies its own agent.
			for (int i = 0; i < kInstEffectProperty.arrAffectionValues.Length; ++i)
				ApplyToAffectionTargets(kInstEffectProperty.strAffectionType, kInstEffectProperty.arrAffectionValues[i], kSkillTargetArray);
		}

		// With no condition, the caller always receives an empty string, whatever the pre-action
		// returned.
		if (kInstEffectProperty.strConditionType == "0")
			ConditionTarget = string.Empty;

		return ConditionTarget;
	}

	/// <summary>
	/// Thin wrapper over FindConditionValue, with the same null, empty and value results.
	/// </summary>
	public string ValidateCondition(LDPlayerController[] kSkillTargetArray)
	{
		return FindConditionValue(kSkillTargetArray);
	}
}
