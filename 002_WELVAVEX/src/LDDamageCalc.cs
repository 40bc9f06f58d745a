/*
 * Works out combat outcomes between two player controllers. InitDamageResult resets an
 * LDDamageResult, CalcHit and CalcCritical roll hit and critical chances from table constants and
 * pawn stats, and one of the damage methods writes the final Damage. The critical multiplier from
 * CalcCritical is passed into the normal or skill damage method, and the bMiss flag set by CalcHit
 * changes skill damage. Dot damage skips both rolls and never crits.
 */
using UnityEngine;

public class LDDamageCalc
{
	/// <summary>
	/// bHit starts true, so only a failed CalcHit roll on a normal attack clears it.
	/// </summary>
	public static void InitDamageResult(ref LDDamageResult damageResult)
	{
		damageResult.Damage = 0f;
		damageResult.bCritical = false;
		damageResult.bMiss = false;
		damageResult.bHit = true;
		damageResult.LinkParameter = string.Empty;
		damageResult.nHitAttributeType = 0;
		damageResult.bReflect = false;
	}

	public static bool CalcHit(ref LDDamageResult damageResult, ATTACK_TYPE attackType, LDPlayerController kAttacker, LDPlayerController TargetInfo)
	{
		// Hit chance is (DEFAULT_HIT_RAT + attacker ACC - target AVD) / DEFAULT_HIT_RAT_CONST plus
		// attacker ACC_RAT minus target AVD_RAT, then passed through ParameterLimitCheck under
		// FINAL_ACC_RAT before the roll.
		float num = (TableManager.GetFixCByParameter("DEFAULT_HIT_RAT").Value + kAttacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ACC) - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.AVD)) / TableManager.GetFixCByParameter("DEFAULT_HIT_RAT_CONST").Value + kAttacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ACC_RAT) - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.AVD_RAT);
		num = TableManager.ParameterLimitCheck(TypeConverter.TYPE.FINAL_ACC_RAT, num);
		float randomValue = Util.GetRandomValue(0f, 1f);
		// A roll above the chance fails. A normal attack then deals nothing and returns false. A
		// skill still lands and returns true, but bMiss makes CalcSkillAttackDamage scale it by
		// SKILL_AVOID_REDUCE_RATE. For any other attack type a failed roll has no effect.
		if (randomValue > num)
		{
			if (attackType == ATTACK_TYPE.NORMAL_ATTACK)
			{
				damageResult.bHit = false;
				return false;
			}
			if (attackType == ATTACK_TYPE.SKILL_ATTACK)
			{
				damageResult.bMiss = true;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns a damage multiplier that is 1 without a crit. On a crit it adds (DEFAULT_CRI_DM +
	/// CRIDM_RAT) * (1 - CRI_DEF); with 0.5, 0.2 and 0.1 that gives 1 + 0.7 * 0.9 = 1.63.
	/// </summary>
	public static float CalcCritical(ref LDDamageResult damageResult, LDPlayerController Attacker, LDPlayerController TargetInfo)
	{
		float num = 1f;
		float num2 = 0f;
		num = 1f;
		num2 = (TableManager.GetFixCByParameter("DEFAULT_CRI_RAT").Value + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_RAT)) * (1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_AVOID));
		num2 = TableManager.ParameterLimitCheck(TypeConverter.TYPE.FINAL_CRI_RAT, num2);
		if (Util.GetRandomValue(0f, 1f) <= num2)
		{
			num += (TableManager.GetFixCByParameter("DEFAULT_CRI_DM").Value + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.CRIDM_RAT)) * (1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_DEF));
			damageResult.bCritical = true;
		}
		else
		{
			damageResult.bCritical = false;
		}
		return num;
	}

	public static void CalcNormalAttackDamage(ref LDDamageResult damageResult, LDPlayerController Attacker, LDPlayerController TargetInfo, float CriticalDamage, string LinkActionValue)
	{
		float num = 0f;
		// Raw attack is ATK plus two stats whose keys are built from the attacker's and the
		// target's AttributeIndex.
		num = Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) + Attacker.GetLDPawnStat().GetData(TypeConverter.ConvertType("ME_" + Attacker.GetLDPawnStat().AttributeIndex.ToString() + "_ATK")) + Attacker.GetLDPawnStat().GetData(TypeConverter.ConvertType("YOU_" + TargetInfo.GetLDPawnStat().AttributeIndex.ToString() + "_ATK"));
		float num2 = 0f;
		num2 += TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) + TargetInfo.GetLDPawnStat().GetData(TypeConverter.ConvertType("ME_" + TargetInfo.GetLDPawnStat().AttributeIndex.ToString() + "_DEF")) + TargetInfo.GetLDPawnStat().GetData(TypeConverter.ConvertType("YOU_" + Attacker.GetLDPawnStat().AttributeIndex.ToString() + "_DEF"));
		// Turns defence into a reduction fraction, using the attacker's level. With defence 100
		// and DEF_PEN 0.2, effective defence is 80. With BASE 100 and level 10 times LEVEL 2, the
		// fraction is 80 / (80 + 120) = 0.4, so the attack keeps 60%.
		num2 = num2 * (1f - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN)) / (num2 * (1f - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN)) + TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_BASE").Value + (float)Attacker.GetLDPawnStat().Level * TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_LEVEL").Value);
		num = (num * (1f - num2) + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ADD_DMG)) * (1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DR));
		// A positive attribute matchup applies the attacker's ATT_BONUS and a negative one applies
		// the target's ATT_PENAL. Zero leaves the damage unchanged.
		int attributeValue = TableManager.GetAttributeValue(Attacker.GetLDPawnStat().AttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex);
		if (attributeValue > 0)
		{
			num *= 1f + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS);
		}
		else if (attributeValue < 0)
		{
			num *= 1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
		}
		// The critical multiplier comes after defence, DR and attribute scaling. TRUE_DMG is added
		// afterwards, so it is never multiplied or reduced. OnPostAttackDamage's return value then
		// becomes the final damage.
		num *= CriticalDamage;
		num += Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.TRUE_DMG);
		num = Attacker.OnPostAttackDamage(ATTACK_TYPE.NORMAL_ATTACK, num, TargetInfo, LinkActionValue);
		damageResult.nHitAttributeType = Attacker.ProcessAttributeConstant(attributeValue, TargetInfo.GetLDPawn());
		damageResult.Damage = num;
	}

	public static void CalcSkillAttackDamage(ref LDDamageResult damageResult, LDPlayerController Attacker, LDPlayerController TargetInfo, float CriticalDamage, string LinkActionValue, float SkillValue, float PluralValue)
	{
		float num = 0f;
		num = Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) + Attacker.GetLDPawnStat().GetData(TypeConverter.ConvertType("ME_" + Attacker.GetLDPawnStat().AttributeIndex.ToString() + "_ATK")) + Attacker.GetLDPawnStat().GetData(TypeConverter.ConvertType("YOU_" + TargetInfo.GetLDPawnStat().AttributeIndex.ToString() + "_ATK"));
		float num2 = 0f;
		num2 += TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) + TargetInfo.GetLDPawnStat().GetData(TypeConverter.ConvertType("ME_" + TargetInfo.GetLDPawnStat().AttributeIndex.ToString() + "_DEF")) + TargetInfo.GetLDPawnStat().GetData(TypeConverter.ConvertType("YOU_" + Attacker.GetLDPawnStat().AttributeIndex.ToString() + "_DEF"));
		num2 = num2 * (1f - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN)) / (num2 * (1f - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN)) + TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_BASE").Value + (float)Attacker.GetLDPawnStat().Level * TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_LEVEL").Value);
		// Skill damage scales raw attack by PluralValue and adds the flat SkillValue before
		// defence. A miss is applied here, before ADD_DMG and DR.
		num = (num * PluralValue + SkillValue) * (1f - num2);
		if (damageResult.bMiss)
		{
			num *= TableManager.GetFixCByParameter("SKILL_AVOID_REDUCE_RATE").Value;
		}
		num = (num + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ADD_DMG)) * (1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DR));
		int attributeValue = TableManager.GetAttributeValue(Attacker.GetLDPawnStat().AttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex);
		if (attributeValue > 0)
		{
			num *= 1f + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS);
		}
		else if (attributeValue < 0)
		{
			num *= 1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
		}
		num *= CriticalDamage;
		num += Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.TRUE_DMG);
		num = Attacker.OnPostAttackDamage(ATTACK_TYPE.SKILL_ATTACK, num, TargetInfo, LinkActionValue);
		damageResult.nHitAttributeType = Attacker.ProcessAttributeConstant(attributeValue, TargetInfo.GetLDPawn());
		damageResult.Damage = num;
	}

	/// <summary>
	/// SubValue needs at least four entries or indexing throws. Index 0 is the attribute bonus, 1
	/// adds to the dot rate, 2 is the defence penetration and 3 is the level in the defence
	/// constant.
	/// </summary>
	public static void CalcDotAttackDamage(ref LDDamageResult damageResult, LDPlayerController TargetInfo, float SkillValue, int SkillAttributeIndex, params float[] SubValue)
	{
		float num = 0f;
		num = SkillValue * (1f + SubValue[1] - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_DOT_RAT));
		int attributeValue = TableManager.GetAttributeValue(SkillAttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex);
		if (attributeValue > 0)
		{
			num *= 1f + SubValue[0];
		}
		else if (attributeValue < 0)
		{
			num *= 1f - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
		}
		float num2 = 0f;
		num2 += TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) + TargetInfo.GetLDPawnStat().GetData(TypeConverter.ConvertType("ME_" + TargetInfo.GetLDPawnStat().AttributeIndex.ToString() + "_DEF")) + TargetInfo.GetLDPawnStat().GetData(TypeConverter.ConvertType("YOU_" + SkillAttributeIndex.ToString() + "_DEF"));
		num2 = num2 * (1f - SubValue[2]) / (num2 * (1f - SubValue[2]) + TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_BASE").Value + SubValue[3] * TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_LEVEL").Value);
		num *= 1f - num2;
		// Each dot tick deals at least 1 damage, however high the reductions are.
		num = Mathf.Max(num, 1f);
		damageResult.bCritical = false;
		// No attacker is passed in, so the target's own ProcessAttributeConstant sets the hit
		// attribute type.
		damageResult.nHitAttributeType = TargetInfo.ProcessAttributeConstant(attributeValue, TargetInfo.GetLDPawn());
		damageResult.Damage = num;
	}
}
