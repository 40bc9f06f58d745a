using UnityEngine;

public class LDDamageCalculator
{
	/// <summary>
	/// Resets every field to a neutral default before a new roll; bHit starts true so only CalcHit
	/// can turn it off.
	/// </summary>
	public static void InitDamageResult(ref LDDamageResult damageResult)
	{
		damageResult.Damage = 0;
		damageResult.bCritical = false;
		damageResult.bMiss = false;
		damageResult.bHit = true;
		damageResult.LinkParameter = string.Empty;
		damageResult.nHitAttributeType = 0;
        damageResult.bReflect = false;
    }

    /// <summary>
    /// 명중 확률 계산.
    /// </summary>
    /// <param name="damageResult"></param>
    /// <param name="attackType">공격 타입</param>
    /// <param name="kAttacker">공격자 pawn</param>
    /// <param name="TargetInfo">목표 pawn</param>
    /// <returns>명중 여부</returns>
    public static bool CalcHit(ref LDDamageResult damageResult, ATTACK_TYPE attackType, LDPlayerController kAttacker, LDPlayerController TargetInfo)
	{
		// 명중률 =  (10000(min 1) + 정확(속도) - 회피)/10000(max가 1이 되도록) + 정확 % - 회피 %
		float fTotalHitValue = (TableManager.GetFixCByParameter("DEFAULT_HIT_RAT").Value + kAttacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ACC) - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.AVD)) / TableManager.GetFixCByParameter("DEFAULT_HIT_RAT_CONST").Value
										+ kAttacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ACC_RAT) - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.AVD_RAT);
		// Clamped to the FINAL_ACC_RAT range from the table, so the roll below compares against
		// that limited chance, not the raw sum.
		fTotalHitValue = TableManager.ParameterLimitCheck( TypeConverter.TYPE.FINAL_ACC_RAT, fTotalHitValue);
		float rand = Util.GetRandomValue(0,1f);

		// A roll above the chance is a miss. Normal attacks stop here with bHit false; skill
		// attacks still return true and only set bMiss, so their damage is later scaled by
		// SKILL_AVOID_REDUCE_RATE instead of being dropped.
		if( rand > fTotalHitValue)
		{
			if( attackType == ATTACK_TYPE.NORMAL_ATTACK)
			{
				damageResult.bHit = false;
				return false;
			}
			else if( attackType == ATTACK_TYPE.SKILL_ATTACK)
			{
				damageResult.bMiss = true;
			}
		}

		// Any attack type other than normal or skill is always treated as a hit, even when the
		// roll fails.
		return true;
	}

 

    /// <summary>
    /// 치명타 확률 계산.
    /// </summary>
    /// <param name="damageResult"></param>
    /// <param name="Attacker"></param>
    /// <param name="TargetInfo"></param>
    /// <returns>치명타 추가 대미지 % 반환. 1.xf = 0.x% 추가 대미지</returns>
    public static float CalcCritical(ref LDDamageResult damageResult, LDPlayerController Attacker, LDPlayerController TargetInfo)
	{
		// Starts at 1 so the return value is a plain multiplier: 1 means no critical, and a
		// critical adds on top, e.g. 0.5 base plus 0.2 bonus with 0.25 resistance gives 1 + 0.7 *
		// 0.75 = 1.525.
		float fCriticalDamage = 1f;
		float fTotalCriticalValue = 0f;

		// 치명타 대미지 계산
		fCriticalDamage = 1f;

		// 치명타 확률 계산
		// ( 치명타 확률+치명타 확률%) X (1-상대치명 회피 %)
		fTotalCriticalValue = (TableManager.GetFixCByParameter("DEFAULT_CRI_RAT").Value + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_RAT)) * (1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_AVOID));
		// Clamped to the FINAL_CRI_RAT range before the roll; the roll uses <=, so a chance of 1
		// always crits.
		fTotalCriticalValue = TableManager.ParameterLimitCheck( TypeConverter.TYPE.FINAL_CRI_RAT, fTotalCriticalValue);

		// 최종 치명타 확률 결정
		if( Util.GetRandomValue(0,1f) <= fTotalCriticalValue)
		{
			// 치명타가 터진다! (치명타 대미지+치명타 대미지%) X (1-상대치명타 대미지 내성%)
			fCriticalDamage += (TableManager.GetFixCByParameter("DEFAULT_CRI_DM").Value + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.CRIDM_RAT)) * (1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.CRI_DEF));
			damageResult.bCritical = true;
		}
		else
		{
			// Set in both branches so a stale true from an earlier roll on the same result never
			// carries over.
			damageResult.bCritical = false;
		}

		return fCriticalDamage;
	}
	/// <summary>
	/// 공격타입 대미지 계산
	/// </summary>
	/// <param name="damageResult"></param>
	/// <param name="Attacker"></param>
	/// <param name="TargetInfo"></param>
	/// <param name="CriticalDamage"></param>
	/// <param name="LinkActionValue"></param>
	public static void CalcNormalAttackDamage(ref LDDamageResult damageResult, LDPlayerController Attacker, LDPlayerController TargetInfo, float CriticalDamage, string LinkActionValue)
	{		
		// 대미지 =
		//	[공격력(최소1)+추가공격력]X[공속 배율]  X(1-%상대 방어력 보정치)X(1-상대 대미지 % 감소)X (±속성 상성 보정)+
		//	+[공격력(최소1)+추가공격력]%   X[공속 배율]  X(1-%상대 방어력 보정치)X(1-상대 대미지 % 감소) X(1+ 속성 상성 보정%)

		float fAttack = 0;
		//공격력+추가공격력
		fAttack = Attacker.GetLDPawnStat().GetAttackDamage() + Attacker.GetLDPawnStat().AttributeAttackArray[Attacker.GetLDPawnStat().AttributeIndex] + Attacker.GetLDPawnStat().VersusAttributeAttackArray[TargetInfo.GetLDPawnStat().AttributeIndex];
		// Defence becomes a reduction ratio d / (d + base + level * perLevel), always below 1
		// while the constants are positive. For example, 100 defence after penetration against a
		// constant sum of 300 gives 0.25, so a quarter of the attack is removed.
		float fDefence = 0f;
		//상대 방어력 + 추가 방어력 = 상대 방어력
		fDefence += TargetInfo.GetLDPawnStat().GetDefence() + TargetInfo.GetLDPawnStat().AttributeDefenceArray[TargetInfo.GetLDPawnStat().AttributeIndex] + TargetInfo.GetLDPawnStat().VersusAttributeDefenceArray[Attacker.GetLDPawnStat().AttributeIndex];

		// * (1-방관%)= 방어력 * (1-%상대 방어력 보정치( 나의 방관 - 공식)

		fDefence = (fDefence * (1 - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN))) /
		(( fDefence * (1 -  Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN)) )
			+ TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_BASE").Value + (Attacker.GetLDPawnStat().Level * TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_LEVEL").Value));

		// 1-% 상대 방어력 보정치 = 최종 공격력
		// damage = (1-% 상대 방어력 보정치) * (공격력(추가 공격력 포함)) + 추가뎀(수식어 없는 순수 대미지)
		fAttack = ( fAttack * (1-fDefence) + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ADD_DMG)) * (1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DR));

		// Only the sign of the matchup value is used here: positive applies the attacker's
		// ATT_BONUS, negative the target's ATT_PENAL, and zero leaves damage unchanged.
		int Bonus = TableManager.GetAttributeValue(Attacker.GetLDPawnStat().AttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex);
		if( Bonus > 0)
		{
			//		Att_Bonus는 처음 설정값이 0이 아니라 +10%는 0.10으로 시작.
			fAttack *= 1 + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS);
		}
		else if( Bonus < 0)
		{
			fAttack *= 1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
		}

		// 치명타 계산(외부 계산 후 수집. 치명타 설정값 상함.)
		fAttack *= CriticalDamage;

		// 추가 순수 대미지
		fAttack += Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.TRUE_DMG);

		// TRUE_DMG is added after the critical multiplier, so it is never scaled by it;
		// OnPostAttackDamage then gets the final figure.
		fAttack = Attacker.OnPostAttackDamage(ATTACK_TYPE.NORMAL_ATTACK, fAttack, TargetInfo, LinkActionValue);

		damageResult.nHitAttributeType = Attacker.ProcessAttributeConstant(Bonus, TargetInfo.GetLDPawn());
		damageResult.Damage = fAttack;	// 대미지 저장
	}

	/// <summary>
	/// 공격타입 대미지 계산
	/// </summary>
	/// <param name="damageResult"></param>
	/// <param name="Attacker"></param>
	/// <param name="TargetInfo"></param>
	/// <param name="CriticalDamage"></param>
	/// <param name="LinkActionValue"></param>
	/// <param name="SkillValue"></param>
	/// <param name="PluralValue"></param>
	public static void CalcSkillAttackDamage(ref LDDamageResult damageResult, LDPlayerController Attacker, LDPlayerController TargetInfo, float CriticalDamage, string LinkActionValue, float SkillValue, float PluralValue)
	{		
		// 대미지 =
		//	[(공격력(최소1)+추가공격력]X(1-%올스탯 상대방어력 보정치)+추가 스킬 대미지) X(1-% 회피 보정 치X0.5)+연타% )]X(1-%상대 방어력 보정치)X(1-상대 대미지 %감소)]X (±속성상성 보정) +
		//	+[(공격력(최소1)+추가공격력]X(1-%올스탯 상대방어력 보정치)X(1-%회피 보정치X0.5)+연타% ) + 추가 스킬 대미지]%   X(1-%상대 방어력 보정치)X(1-상대 대미지% 감소) X(1+ 속성상성 보정%)

		float fAttack = 0f;
		// Same base as normal attacks, but PluralValue scales only the stat attack, and SkillValue
		// is added before the defence ratio, so skill damage is also reduced by defence.
		fAttack = Attacker.GetLDPawnStat().GetAttackDamage() + Attacker.GetLDPawnStat().AttributeAttackArray[Attacker.GetLDPawnStat().AttributeIndex] + Attacker.GetLDPawnStat().VersusAttributeAttackArray[TargetInfo.GetLDPawnStat().AttributeIndex];
		float fDefence = 0f;

		// 상대 방어력 + 추가 방어력 = 상대 방어력
		fDefence += TargetInfo.GetLDPawnStat().GetDefence() + TargetInfo.GetLDPawnStat().AttributeDefenceArray[TargetInfo.GetLDPawnStat().AttributeIndex] + TargetInfo.GetLDPawnStat().VersusAttributeDefenceArray[Attacker.GetLDPawnStat().AttributeIndex];

		// 방어력 * (1-방관%) = 방어력	// %상대 방어력 보정치 수식( 나의 방관 - 공식)
		fDefence = (fDefence * (1 - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN))) /
		((fDefence * (1 - Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF_PEN)) )
			+ TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_BASE").Value + (Attacker.GetLDPawnStat().Level * TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_LEVEL").Value));

		// damage = (%회피보정치X0.5 포함)*[(공격력(최소1+추가공격력)*(1-%방어력 보정치)+ 추가 스킬 대미지)]
		fAttack = (fAttack * PluralValue + SkillValue) * (1 - fDefence);
		// miss damage = (damage*연타%miss감소
		if( damageResult.bMiss)
		{
			// Applies only when CalcHit set bMiss on a skill attack, so CalcHit must run before
			// this method for a miss to lower the damage.
			fAttack *= TableManager.GetFixCByParameter("SKILL_AVOID_REDUCE_RATE").Value;
		}

		// 추가공격력2=공격력 계산식에 추가.
		// 상대 대미지 % 감소
		fAttack =( fAttack + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ADD_DMG)) * (1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.DR));

		// 속성에 따른 보정치 적용
		int Bonus = TableManager.GetAttributeValue(Attacker.GetLDPawnStat().AttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex);
		if( Bonus > 0)
		{
			//		Att_Bonus는 처음 설정값이 0이 아니라 +10%는 0.10으로 시작.
			fAttack *= 1 + Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_BONUS);
		}
		else if( Bonus < 0)
		{
			fAttack *= 1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
		}

		// 치명타 계산(외부 계산 후 수집. 치명타 설정값 상함.)
		fAttack *= CriticalDamage;

		// 추가 스킬 순수 대미지
		fAttack += Attacker.GetLDPawnStat().GetData(TypeConverter.TYPE.TRUE_DMG);

		fAttack = Attacker.OnPostAttackDamage(ATTACK_TYPE.SKILL_ATTACK, fAttack, TargetInfo, LinkActionValue);
		
		damageResult.nHitAttributeType = Attacker.ProcessAttributeConstant(Bonus, TargetInfo.GetLDPawn());
		damageResult.Damage = fAttack;	// 대미지 저장
	}

	/// <summary>
	/// DoT 스킬 대미지 계산.
	/// </summary>
	/// <param name="damageResult"></param>
	/// <param name="TargetInfo"></param>
	/// <param name="SkillValue"></param>
	/// <param name="SubValue ">
	///		SubValue[0] = Att_Bonus
	///		SubValue[1] = DMG_Impact
	///		SubValue[2] = DEF_PEN
	///		SubValue[3] = endlevel
	///	</param>
	public static void CalcDotAttackDamage(ref LDDamageResult damageResult, LDPlayerController TargetInfo, float SkillValue, int SkillAttributeIndex, params float[] SubValue)
	{
		// 대미지 = [스킬 계수(DoT스킬데미지/턴가능공격횟수)X(1-올스탯 상대방어력에 의한 보정치)+추가 스킬 대미지(verifyValue)+연타% ] X(1+상대 충격 대미지 증가%X0.5).] X(1-거동상성)
		float fAttack = 0f;

		// 스킬 연산: SkillValue * (1-상대 대미지 감소 + 충격 대미지 증가)
		fAttack = SkillValue * (1 + SubValue[1] - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.TAKE_DOT_RAT));

		// The matchup uses the skill's own attribute, not the caster's, and the bonus comes from
		// SubValue[0] because no attacker is passed in.
		int Bonus = TableManager.GetAttributeValue(SkillAttributeIndex, TargetInfo.GetLDPawnStat().AttributeIndex);
		if( Bonus > 0)	// 거동 상성
		{
			fAttack *= 1 + SubValue[0];
		}
		else if( Bonus < 0)
		{
			fAttack *= 1 - TargetInfo.GetLDPawnStat().GetData(TypeConverter.TYPE.ATT_PENAL);
		}

		// SubValue must hold at least four entries: penetration is SubValue[2] and SubValue[3]
		// stands in for the attacker level in the defence constant.
		float fDefence = 0;
		// 상대 방어력 + 추가 방어력 = 상대 방어력
		fDefence += TargetInfo.GetLDPawnStat().GetDefence() + TargetInfo.GetLDPawnStat().AttributeDefenceArray[TargetInfo.GetLDPawnStat().AttributeIndex] + TargetInfo.GetLDPawnStat().VersusAttributeDefenceArray[SkillAttributeIndex];

		// 방어력 * (1-방관%) = 방어력	// %상대 방어력 보정치 수식( 나의 방관 - 공식)
		fDefence = (fDefence * (1 - SubValue[2]))
			/ ((fDefence * (1 - SubValue[2]) )
				+ TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_BASE").Value + (SubValue[3] * TableManager.GetFixCByParameter("DEFENCE_RATE_CONST_LEVEL").Value)
			);

		fAttack *= (1 - fDefence);

		// Damage over time always deals at least 1, even when defence or resistances push it to
		// zero or below.
		fAttack = UnityEngine.Mathf.Max( fAttack, 1);	// 패시브 스탯 대미지는 벨런싱상 최소 1은 노출시킨다. (20150714)

		damageResult.bCritical = false;
		// Attribute processing runs on the target itself, since damage over time has no attacker
		// reference.
		damageResult.nHitAttributeType = TargetInfo.ProcessAttributeConstant(Bonus, TargetInfo.GetLDPawn());
		damageResult.Damage = fAttack;
	}
}
