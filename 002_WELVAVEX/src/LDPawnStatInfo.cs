/*
 * Holds one combat unit's stats as public fields and turns typed stat changes into field updates.
 * Callers add or remove modifiers through ApplyData, which adds the signed Value to the field
 * chosen by a TypeConverter.TYPE. They read final values through GetData, which sums the basic and
 * added parts where both exist and passes every result through TableManager.ParameterLimitCheck.
 * Status conditions are kept as bit flags in CurrentCondition: ApplyCondition and RemoveCondition
 * set and clear them, and CheckCondition tests them. ClearData, which the constructor also runs,
 * resets the stat fields it lists so the object can be filled again, and changes to skill cooldown
 * or mana cost rates are pushed to the optional ApplyUpdate callback.
 */
using UnityEngine;

public class LDPawnStatInfo : PawnStatInfo
{
    //=================================== 
    //- Base Stat
    //=================================== 
    public int Gid;        // 유니크한 갯수를 의미함.
    public string Name;     // 몬스터의 이름.
    public int GroupIdx;    // 이 Gid 값은 사용자에 의해서 입력되는 값이다.
    public int Grade;       // 성급
    /// <summary>
    /// When non-zero, this value takes the place of GroupIdx in GetGroupIndex.
    /// </summary>
    public int SummonerGroupIdx;

    public int Level;
    public int PositionType;
    public int Target_Priority;
    /// <summary>
    /// Current HP, as opposed to the maximum. The HP case of ApplyData moves it together with the
    /// maximum, and ClearData sets it to 0.
    /// </summary>
    public float HP;
    /// <summary>
    /// Basic part of maximum HP, raised by ApplyData(HP, v, true). GetMaxHP and GetData(HP) add
    /// AddMaxHP on top of it.
    /// </summary>
    public float MaxHP;
    /// <summary>
    /// Added part of maximum HP, raised by ApplyData(HP, v) when bBasic is false. It is kept apart
    /// from MaxHP so that GetBasicMaxHP can still report the unmodified value.
    /// </summary>
    public float AddMaxHP;
    public float MP;
    /// <summary>
    /// Basic part of maximum MP, raised by ApplyData(MP, v, true). GetMaxMP adds AddMaxMP to it.
    /// </summary>
    public float MaxMP;
    /// <summary>
    /// Added part of maximum MP from ApplyData(MP, v) with bBasic false. ClearData sets it to 0.
    /// </summary>
    public float AddMaxMP;
    public float StartMP;
    public int KillerRegenMPType;       // 0: 공격자, 1: 전체
    public float KillerRegenMPValue;    // MP가 증가
    public float MinAttackRange;

    public float ActiveHealValue;       // hit by 힐량
    public float ActiveHealRate;        // hit by 힐량
    public float ReceiveHealRate;       // being healed by 힐량

    /// <summary>
    /// This field is the whole SPR value. GetStatSPR returns only this field, and GetBasicStatSPR
    /// always returns 0.
    /// </summary>
    public float AddStatSPR;//Don't use basic

    /// <summary>
    /// Both regen fields are raised by the per-tick regen types in ApplyData. GetData has no case
    /// for either of them, so it returns 0 before the limit check; read these fields directly
    /// instead.
    /// </summary>
    public float DeltaRegenHP;   // 틱당 HP 재생량
    public float DeltaRegenMP;   // 틱당 MP 재생량

    public float SkillCoolTimeReduceRate;
    public float SkillManaCostReduceRate;
    public float AnimationSpeed = 1f;
    public float MoveSpeed = 3.5f;      // 이동 속도 3.5m
    public float AttackRange = 3f;      // 공격 거리는 3m
    /// <summary>
    /// Bonus read through GetData(ATKSPD) by GetAttackCoolDown. At 0 the attack interval stays at
    /// AttackCoolDown.
    /// </summary>
    public float AttackSpeed;

    /// <summary>
    /// Raised by ApplyData(ATK, v, true). GetAttackDamage and GetData(ATK) add AddAttackDamage to
    /// it.
    /// </summary>
    public float BasicAttackDamage;		//Only used for reset
    public float AddAttackDamage;

    public float CriticalDamage;
    public float CriticalRate;
    public float HitRate;
    public float HitValue;

    public float DefenceReduceRate;
    public float IgnoreDefenceDamage;    // 방어력을 무시하고
    public float TrueDamage;

    /// <summary>
    /// Base interval, which GetAttackCoolDown divides by (1 + attack speed). ClearData does not
    /// touch this field, so it keeps its current value across a reset.
    /// </summary>
    public float AttackCoolDown = 1.5f; // 공격 간격 100% 일 경우

    /// <summary>
    /// Raised by ApplyData(DEF, v, true). GetDefence and GetData(DEF) add AddDefence to it.
    /// </summary>
    public float BasicDefence;		//Only used for reset
    public float AddDefence;

    public float ReduceCriticalDamage;
    public float ReduceCriticalRate;
    public float DamageReduceRate;

    public float DodgeRate;			// 회피
    public float DodgeValue;

    public float DotAddDamageRate;
    public float DotGiveDamageRate;

    // CC 면역
    public float SilenceResist;
    /// <summary>
    /// Each resist field is raised by the matching _IMMUNE type in ApplyData. GetResistData reaches
    /// it from the plain condition type, for example STUN leads to STUN_IMMUNE and then to this
    /// field.
    /// </summary>
    public float StunResist;
    public float StoneResist;
    public float ShockResist;
    public float FreezeResist;
    public float ConfusionResist;
    public float IgniteResist;
    public float DiseaseResist;
    public float BleedResist;
    public float PoisonResist;
    public float BlindResist;
    /// <summary>
    /// DebuffResist, DotResist and AllStenResist can only be read through GetData with their
    /// _IMMUNE types, because GetResistData has no plain condition case that leads to them.
    /// </summary>
    public float DebuffResist;
    public float DotResist;
    public float AllStenResist;

    // 상태 효과
    public int CurrentCondition;

    // TEAM_NUMBER
    public int TeamNumber = 1;

    public float VampRate;
    public float HPPerHit;
    public float MPPerHit;

    // 속성
    public int AttributeIndex;			// 사용자의 속성
    public float AttributeAttackBonus;
    public float AttributeDefencePenalty;
    /// <summary>
    /// Seven slots per array, indexed by attribute number. ApplyData and GetData use only slots 1
    /// to 6 through the ME_n types, so slot 0 is written only by the reset loop in ClearData.
    /// </summary>
    public float[] AttributeAttackArray = new float[7];
    public float[] AttributeDefenceArray = new float[7];

    // 어설트 후 상대팀 Affix 값
    public float[] VersusAttributeAttackArray = new float[7];
    /// <summary>
    /// The versus arrays follow the same layout, filled through the YOU_n types on slots 1 to 6.
    /// Slot 0 is never written outside ClearData.
    /// </summary>
    public float[] VersusAttributeDefenceArray = new float[7];
    /// <summary>
    /// Critical rate bonus per attribute slot, filled by the YOU_n_CRI_RAT types.
    /// </summary>
    public float[] VersusAttributeCriticalRate = new float[7];
    /// <summary>
    /// Critical damage bonus per attribute slot, filled by the YOU_n_CRIDM_RAT types.
    /// </summary>
    public float[] VersusAttributeCriticalDamage = new float[7];

    public float HealAddValue;
    public float HealAddRateValue;

    /// <summary>
    /// Untyped reference that ClearData sets to null. No other member of this class reads or writes
    /// it.
    /// </summary>
    public object CharInfo;
    /// <summary>
    /// Listener that ApplyData calls with TYPE_SKILL after the skill cooldown or mana cost rate
    /// changes. When it is null, those changes happen without any notification.
    /// </summary>
    public System.Action<APPLY_TYPE> ApplyUpdate;

    /// <summary>
    /// C# runs field initializers before this body, so the seven-slot arrays already exist when
    /// ClearData loops over them. Fields with initializers, such as MoveSpeed and AttackRange, keep
    /// those values because ClearData does not reset them.
    /// </summary>
    public LDPawnStatInfo()
    {
        ClearData();
    }

    /// <summary>
    /// A non-zero SummonerGroupIdx wins over GroupIdx. For example, GroupIdx 10 with
    /// SummonerGroupIdx 0 returns 10, and the same unit with SummonerGroupIdx 25 returns 25.
    /// </summary>
    public int GetGroupIndex
    {
        get
        {
            return (SummonerGroupIdx == 0) ? (GroupIdx) : SummonerGroupIdx;
        }
    }

    // 최대 체력
    public float GetMaxHP()
    {
        // Sums the basic and added parts. MaxHP 1000 with AddMaxHP 200 returns 1200, and
        // GetData(HP) yields the same sum before its limit check.
        return MaxHP + AddMaxHP;
    }

    /// <summary>
    /// Returns only the basic part, without any bonus added through ApplyData with bBasic false.
    /// </summary>
    public float GetBasicMaxHP()
    {
        return MaxHP;
    }

    // 최대 마나
    public float GetMaxMP()
    {
        // Sums the basic and added parts. MaxMP 100 with AddMaxMP 20 returns 120.
        return MaxMP + AddMaxMP;
    }

    public float GetBasicMaxMP()
    {
        return MaxMP;
    }

    // SPR
    public float GetStatSPR()
    {
        // Unlike HP, MP, attack and defence, SPR has no basic part, so the added value is the
        // whole stat.
        return AddStatSPR;
    }

    /// <summary>
    /// Fixed at 0, in line with the SPR stat having no basic part.
    /// </summary>
    public float GetBasicStatSPR()
    {
        return 0f;
    }

    // 공격 쿨타임
    public float GetAttackCoolDown()
    {
        // The attack speed bonus shortens the interval by division. With AttackCoolDown 1.5 and an
        // ATKSPD value of 0.5 (if the limit check leaves 0.5 as it is), the result is 1.5 × 1 /
        // 1.5 = 1.0 second; at 0 the result stays 1.5.
        return AttackCoolDown * (1f / (1f + this.GetData(TypeConverter.TYPE.ATKSPD)));
    }

    #region Attack
    public float GetBasicAttackDamage()
    {
        // Basic attack only, leaving out any modifiers applied with bBasic false.
        return BasicAttackDamage;
    }
    //실사용 공격력
    public float GetAttackDamage()
    {
        // With BasicAttackDamage 100 and AddAttackDamage 25, the result is 125. GetData(ATK)
        // returns this sum before applying its limit check.
        return BasicAttackDamage + AddAttackDamage;
    }
    #endregion
    #region Defence
    public float GetBasicDefence()
    {
        // Basic defence only, leaving out any modifiers applied with bBasic false.
        return BasicDefence;
    }
    //실사용 방어력
    public float GetDefence()
    {
        // With BasicDefence 50 and AddDefence -10 from a debuff, the result is 40.
        return BasicDefence + AddDefence;
    }
    #endregion
    #region Sum function
    /// <summary>
    /// Resets the listed stats so the object can be rebuilt from fresh ApplyData calls. Because
    /// ApplyData only adds with +=, calling it again without a reset would stack the same modifiers
    /// a second time.
    /// </summary>
    public void ClearData()
    {
        // Current HP and MP go to 0 together with the modifiers, so they stay empty until
        // something sets them again.
        HP = 0;
        MP = 0;
        MaxHP = 0;
        AddMaxHP = 0;
        AddMaxMP = 0;
        // Level resets to 1, not 0.
        Level = 1;
        BasicAttackDamage = 0;
        AddAttackDamage = 0;
        BasicDefence = 0;
        AddDefence = 0;
        AttackSpeed = 0;
        AddStatSPR = 0;
        CriticalDamage = 0;
        CriticalRate = 0;
        ReduceCriticalDamage = 0;
        ReduceCriticalRate = 0;
        DamageReduceRate = 0;
        ActiveHealValue = 0;
        ActiveHealRate = 0;
        ReceiveHealRate = 0;
        VampRate = 0;
        HPPerHit = 0;
        MPPerHit = 0;
        StartMP = 0;
        KillerRegenMPType = 0;
        KillerRegenMPValue = 0;
        AttributeIndex = 0;

        DotAddDamageRate = 0;
        DotGiveDamageRate = 0;

        SilenceResist = 0;
        StunResist = 0;
        StoneResist = 0;
        ShockResist = 0;
        FreezeResist = 0;
        ConfusionResist = 0;
        IgniteResist = 0;
        DiseaseResist = 0;
        BleedResist = 0;
        PoisonResist = 0;
        BlindResist = 0;
        DebuffResist = 0;
        DotResist = 0;
        AllStenResist = 0;

        // All condition flags are cleared at once, so a reset unit carries no status conditions
        // over.
        CurrentCondition = 0;

        HitRate = 0;
        HitValue = 0;

        DodgeRate = 0;
        DodgeValue = 0;

        DefenceReduceRate = 0;
        IgnoreDefenceDamage = 0;
        TrueDamage = 0;

        SkillCoolTimeReduceRate = 0;
        SkillManaCostReduceRate = 0;

        AttributeAttackBonus = 0;
        AttributeDefencePenalty = 0;

        // The bound of 7 matches the length of every attribute array, so all slots, slot 0
        // included, are zeroed.
        for (int i = 0; i < 7; ++i)
        {
            AttributeAttackArray[i] = 0;
            AttributeDefenceArray[i] = 0;
            VersusAttributeAttackArray[i] = 0;
            VersusAttributeDefenceArray[i] = 0;
            VersusAttributeCriticalRate[i] = 0;
            VersusAttributeCriticalDamage[i] = 0;
        }

        // Drops the reference held in CharInfo during the reset.
        CharInfo = null;

        HealAddValue = 0;
        HealAddRateValue = 0;
    }

    /// <summary>
    /// True only when every bit of CheckType is set in CurrentCondition. A flag value made of
    /// several bits therefore needs all of them, and a CONDITION_TYPE value of 0 would always test
    /// true.
    /// </summary>
    public bool CheckCondition(CONDITION_TYPE CheckType)
    {
        return ((CurrentCondition & (int)CheckType) == (int)CheckType);
    }

    /// <summary>
    /// Sets the flag with a bitwise OR, so applying the same condition twice leaves the same single
    /// bit. There is no counter, which means one RemoveCondition call undoes any number of applies.
    /// </summary>
    public void ApplyCondition(TypeConverter.TYPE NewType)
    {
        // Only the six types listed below map to a flag. Any other type leaves CurrentCondition
        // unchanged.
        switch (NewType)
        {
            case TypeConverter.TYPE.IMMORTAL:
                CurrentCondition |= (int)CONDITION_TYPE.IMMORTAL;
                break;

            case TypeConverter.TYPE.DAMAGE_IMMUNE:
                CurrentCondition |= (int)CONDITION_TYPE.DOT_IMMUNE;
                break;

            case TypeConverter.TYPE.TO_ATTRIBUTE_WEAKEN:
                CurrentCondition |= (int)CONDITION_TYPE.DEFENCE_PENA;
                break;

            case TypeConverter.TYPE.BLIND:
                CurrentCondition |= (int)CONDITION_TYPE.BLIND;
                break;

            case TypeConverter.TYPE.CONFUSION:
                CurrentCondition |= (int)CONDITION_TYPE.CONFUSION;
                break;

            case TypeConverter.TYPE.SILENCE:
                CurrentCondition |= (int)CONDITION_TYPE.SILENCE;
                break;
        }
    }

    /// <summary>
    /// Clears the flag by ANDing with its complement. This clears the bit even if several sources
    /// applied the condition, and removing a flag that is not set changes nothing.
    /// </summary>
    public void RemoveCondition(TypeConverter.TYPE NewType)
    {
        switch (NewType)
        {
            case TypeConverter.TYPE.IMMORTAL:
                CurrentCondition &= ~(int)CONDITION_TYPE.IMMORTAL;
                break;

            case TypeConverter.TYPE.DAMAGE_IMMUNE:
                CurrentCondition &= ~(int)CONDITION_TYPE.DOT_IMMUNE;
                break;

            case TypeConverter.TYPE.TO_ATTRIBUTE_WEAKEN:
                CurrentCondition &= ~(int)CONDITION_TYPE.DEFENCE_PENA;
                break;

            case TypeConverter.TYPE.BLIND:
                CurrentCondition &= ~(int)CONDITION_TYPE.BLIND;
                break;

            case TypeConverter.TYPE.CONFUSION:
                CurrentCondition &= ~(int)CONDITION_TYPE.CONFUSION;
                break;

            case TypeConverter.TYPE.SILENCE:
                CurrentCondition &= ~(int)CONDITION_TYPE.SILENCE;
                break;
        }
    }

    /// <summary>
    /// Adds the signed Value to the field chosen by NewType, so a modifier is removed by calling
    /// again with the negated value. Types not listed in the switch are ignored.
    /// </summary>
    public void ApplyData(TypeConverter.TYPE NewType, float Value, bool bBasic = false)
    {
        switch (NewType)
        {
            // 기본 스텟
            case TypeConverter.TYPE.ATK:
                // bBasic only matters for ATK, DEF, HP and MP. There it chooses between the basic
                // field and the added field, and every other case ignores it.
                if (false == bBasic)
                {
                    AddAttackDamage += Value;
                }
                else
                {
                    BasicAttackDamage += Value;
                }
                break;

            case TypeConverter.TYPE.ACC:
                HitValue += Value;
                break;

            case TypeConverter.TYPE.ACC_RAT:
                HitRate += Value;
                break;

            case TypeConverter.TYPE.ATKSPD:
                AttackSpeed += Value;
                break;

            case TypeConverter.TYPE.CRI_RAT:
                CriticalRate += Value;
                break;

            case TypeConverter.TYPE.CRIDM_RAT:
                CriticalDamage += Value;
                break;

            case TypeConverter.TYPE.DEF:
                if (false == bBasic)
                {
                    AddDefence += Value;
                }
                else
                {
                    BasicDefence += Value;
                }
                break;

            case TypeConverter.TYPE.AVD:
                DodgeValue += Value;
                break;

            case TypeConverter.TYPE.AVD_RAT:
                DodgeRate += Value;
                break;

            case TypeConverter.TYPE.CRI_AVOID:
                ReduceCriticalRate += Value;
                break;

            case TypeConverter.TYPE.CRI_DEF:
                ReduceCriticalDamage += Value;
                break;

            // The maximum HP changes first, and then current HP follows so that a raise or a cut
            // is felt right away.
            case TypeConverter.TYPE.HP:
                if (false == bBasic)
                {
                    AddMaxHP += Value;
                }
                else
                {
                    MaxHP += Value;
                }

                // 추가된 체력를 가감한다
                if (0f < Value)
                {
                    // A positive change raises current HP by the same amount. For example, HP 500
                    // of 1000 with +200 becomes 700 of 1200.
                    HP += Value;
                }
                else if (0f < HP)
                {
                    // A negative change lowers current HP only while the unit has HP left. At HP 0
                    // the current value is left as it is.
                    HP += Value;
                    // 죽지는 않도록 조정한다
                    if (0f >= HP)
                    {
                        // Clamps to 1 so that a maximum HP cut can never kill the unit. For
                        // example, HP 30 with -50 would be -20 and ends at 1.
                        HP = 1f;
                    }
                }
                break;

            // Unlike the HP case, current MP is not adjusted here; only the maximum changes.
            case TypeConverter.TYPE.MP:
                if (false == bBasic)
                {
                    AddMaxMP += Value;
                }
                else
                {
                    MaxMP += Value;
                }
                break;

            case TypeConverter.TYPE.DR:
                DamageReduceRate += Value;
                break;

            case TypeConverter.TYPE.COMING_HEAL:
                ReceiveHealRate += Value;
                break;

            case TypeConverter.TYPE.VAMP:
                VampRate += Value;
                break;

            // 면역
            case TypeConverter.TYPE.SILENCE_IMMUNE:
                // The resist cases only add to their stat fields. They never touch the flags in
                // CurrentCondition.
                SilenceResist += Value;
                break;

            case TypeConverter.TYPE.STUN_IMMUNE:
                StunResist += Value;
                break;

            case TypeConverter.TYPE.STONE_IMMUNE:
                StoneResist += Value;
                break;

            case TypeConverter.TYPE.SHOCK_IMMUNE:
                ShockResist += Value;
                break;

            case TypeConverter.TYPE.FREEZE_IMMUNE:
                FreezeResist += Value;
                break;

            case TypeConverter.TYPE.IGNITE_IMMUNE:
                IgniteResist += Value;
                break;

            case TypeConverter.TYPE.DISEASE_IMMUNE:
                DiseaseResist += Value;
                break;

            case TypeConverter.TYPE.BLEED_IMMUNE:
                BleedResist += Value;
                break;

            case TypeConverter.TYPE.POISON_IMMUNE:
                PoisonResist += Value;
                break;

            case TypeConverter.TYPE.CONFUSION_IMMUNE:
                ConfusionResist += Value;
                break;

            case TypeConverter.TYPE.BLIND_IMMUNE:
                BlindResist += Value;
                break;

            case TypeConverter.TYPE.DEBUFF_IMMUNE:
                DebuffResist += Value;
                break;

            case TypeConverter.TYPE.DOT_IMMUNE:
                DotResist += Value;
                break;

            case TypeConverter.TYPE.ALLSTUN_IMMUNE:
                AllStenResist += Value;
                break;

            // 내 속성 공격
            case TypeConverter.TYPE.ME_1_ATK:
                {
                    // ME_1 to ME_6 map directly onto slots 1 to 6 of the unit's own attribute
                    // attack and defence arrays.
                    AttributeAttackArray[1] += Value;
                }
                break;
            case TypeConverter.TYPE.ME_2_ATK:
                {
                    AttributeAttackArray[2] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_3_ATK:
                {
                    AttributeAttackArray[3] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_4_ATK:
                {
                    AttributeAttackArray[4] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_5_ATK:
                {
                    AttributeAttackArray[5] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_6_ATK:
                {
                    AttributeAttackArray[6] += Value;
                }
                break;

            // 내 속성 방어
            case TypeConverter.TYPE.ME_1_DEF:
                {
                    AttributeDefenceArray[1] += Value;
                }
                break;
            case TypeConverter.TYPE.ME_2_DEF:
                {
                    AttributeDefenceArray[2] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_3_DEF:
                {
                    AttributeDefenceArray[3] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_4_DEF:
                {
                    AttributeDefenceArray[4] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_5_DEF:
                {
                    AttributeDefenceArray[5] += Value;
                }
                break;

            case TypeConverter.TYPE.ME_6_DEF:
                {
                    AttributeDefenceArray[6] += Value;
                }
                break;

            // 속성을 고려한 스텟 조정에 관하여
            case TypeConverter.TYPE.YOU_1_ATK:
                {
                    // YOU_1 to YOU_6 map onto slots 1 to 6 of the versus arrays in the same way.
                    VersusAttributeAttackArray[1] += Value;
                }
                break;
            case TypeConverter.TYPE.YOU_2_ATK:
                {
                    VersusAttributeAttackArray[2] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_3_ATK:
                {
                    VersusAttributeAttackArray[3] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_4_ATK:
                {
                    VersusAttributeAttackArray[4] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_5_ATK:
                {
                    VersusAttributeAttackArray[5] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_6_ATK:
                {
                    VersusAttributeAttackArray[6] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_1_DEF:
                {
                    VersusAttributeDefenceArray[1] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_2_DEF:
                {
                    VersusAttributeDefenceArray[2] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_3_DEF:
                {
                    VersusAttributeDefenceArray[3] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_4_DEF:
                {
                    VersusAttributeDefenceArray[4] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_5_DEF:
                {
                    VersusAttributeDefenceArray[5] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_6_DEF:
                {
                    VersusAttributeDefenceArray[6] += Value;
                }
                break;

            // Unlike the other stats, a cooldown rate change is also announced, so that a listener
            // can update skill values that depend on it.
            case TypeConverter.TYPE.COOLTIME_RATE:
                {
                    SkillCoolTimeReduceRate += Value;
                    // The callback is optional; without a listener only the field changes.
                    if (null != ApplyUpdate)
                    {
                        ApplyUpdate(APPLY_TYPE.TYPE_SKILL);
                    }
                }
                break;

            // The mana cost rate sends the same TYPE_SKILL notice as the cooldown rate.
            case TypeConverter.TYPE.MANACOST_RATE:
                {
                    SkillManaCostReduceRate += Value;
                    if (null != ApplyUpdate)
                    {
                        ApplyUpdate(APPLY_TYPE.TYPE_SKILL);
                    }
                }
                break;

            case TypeConverter.TYPE.HP_PER_HIT:
                {
                    HPPerHit += Value;
                }
                break;
            case TypeConverter.TYPE.MP_PER_HIT:
                {
                    MPPerHit += Value;
                }
                break;

            case TypeConverter.TYPE.DEF_PEN:
                {
                    DefenceReduceRate += Value;
                }
                break;

            case TypeConverter.TYPE.ADD_DMG:
                {
                    IgnoreDefenceDamage += Value;
                }
                break;

            case TypeConverter.TYPE.TRUE_DMG:
                {
                    TrueDamage += Value;
                }
                break;

            case TypeConverter.TYPE.HP_REGEN_PER_TICK:
                {
                    DeltaRegenHP += Value;
                }
                break;

            case TypeConverter.TYPE.MP_REGEN_PER_TICK:
                {
                    DeltaRegenMP += Value;
                }
                break;

            // YOU_n_CRI_RAT and YOU_n_CRIDM_RAT fill slots 1 to 6 of the versus critical rate and
            // critical damage arrays.
            case TypeConverter.TYPE.YOU_1_CRI_RAT:
                {
                    VersusAttributeCriticalRate[1] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_2_CRI_RAT:
                {
                    VersusAttributeCriticalRate[2] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_3_CRI_RAT:
                {
                    VersusAttributeCriticalRate[3] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_4_CRI_RAT:
                {
                    VersusAttributeCriticalRate[4] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_5_CRI_RAT:
                {
                    VersusAttributeCriticalRate[5] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_6_CRI_RAT:
                {
                    VersusAttributeCriticalRate[6] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_1_CRIDM_RAT:
                {
                    VersusAttributeCriticalDamage[1] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_2_CRIDM_RAT:
                {
                    VersusAttributeCriticalDamage[2] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_3_CRIDM_RAT:
                {
                    VersusAttributeCriticalDamage[3] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_4_CRIDM_RAT:
                {
                    VersusAttributeCriticalDamage[4] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_5_CRIDM_RAT:
                {
                    VersusAttributeCriticalDamage[5] += Value;
                }
                break;

            case TypeConverter.TYPE.YOU_6_CRIDM_RAT:
                {
                    VersusAttributeCriticalDamage[6] += Value;
                }
                break;

            // TAKE_DOT_RAT goes to DotAddDamageRate and GIVE_DOT_RAT goes to DotGiveDamageRate.
            case TypeConverter.TYPE.TAKE_DOT_RAT:
                {
                    DotAddDamageRate += Value;
                }
                break;

            case TypeConverter.TYPE.GIVE_DOT_RAT:
                {
                    DotGiveDamageRate += Value;
                }
                break;

            case TypeConverter.TYPE.TARGET_ORDER:
                {
                    // The cast truncates toward zero, so 2.7 adds 2 and -1.5 adds -1. Fractional
                    // parts are lost on every call, so repeated calls with 0.5 add nothing.
                    Target_Priority += (int)Value;
                }
                break;

            case TypeConverter.TYPE.HEAL_ADD:
                {
                    HealAddValue += Value;
                }
                break;

            case TypeConverter.TYPE.HEAL_ADD_RAT:
                {
                    HealAddRateValue += Value;
                }
                break;

            // ATT_BONUS and ATT_PENAL add to single values, separate from the per-slot attribute
            // arrays.
            case TypeConverter.TYPE.ATT_BONUS:
                {
                    AttributeAttackBonus += Value;
                }
                break;

            case TypeConverter.TYPE.ATT_PENAL:
                {
                    AttributeDefencePenalty += Value;
                }
                break;

            // StartMP only accumulates here; nothing in this class copies it into MP.
            case TypeConverter.TYPE.STARTMP:
                {
                    StartMP += Value;
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// Passed to ApplyUpdate to say which kind of value changed.
    /// </summary>
    public enum APPLY_TYPE
    {
        TYPE_SKILL = 0,
        /// <summary>
        /// COOLTIME is an alias with the same value as TYPE_SKILL, so both names are the same value
        /// wherever they are compared or switched on.
        /// </summary>
        COOLTIME = TYPE_SKILL,
    }

    #region Get Functions

    /// <summary>
    /// Reads the final value of one stat and passes it through the limit check. It is the read side
    /// of ApplyData, but not every type handled there has a case here.
    /// </summary>
    public float GetData(TypeConverter.TYPE NewType)
    {
        // Any type without a case below stays 0 before the limit check, for example the per-tick
        // regen types and TARGET_ORDER.
        float FinalModify = 0;
        switch (NewType)
        {
            // 기본 스텟
            case TypeConverter.TYPE.ATK:
                // ATK and DEF return basic plus added through their getters, not the separate
                // parts.
                FinalModify = GetAttackDamage();
                break;

            case TypeConverter.TYPE.ACC:
                FinalModify = HitValue;
                break;

            case TypeConverter.TYPE.ACC_RAT:
                FinalModify = HitRate;
                break;

            case TypeConverter.TYPE.ATKSPD:
                FinalModify = AttackSpeed;
                break;

            case TypeConverter.TYPE.CRI_RAT:
                FinalModify = CriticalRate;
                break;

            case TypeConverter.TYPE.CRIDM_RAT:
                FinalModify = CriticalDamage;
                break;

            case TypeConverter.TYPE.DEF:
                FinalModify = GetDefence();
                break;

            case TypeConverter.TYPE.AVD:
                FinalModify = DodgeValue;
                break;

            case TypeConverter.TYPE.AVD_RAT:
                FinalModify = DodgeRate;
                break;

            case TypeConverter.TYPE.CRI_AVOID:
                FinalModify = ReduceCriticalRate;
                break;

            case TypeConverter.TYPE.CRI_DEF:
                FinalModify = ReduceCriticalDamage;
                break;

            case TypeConverter.TYPE.HP:
                // HP returns maximum HP (basic plus added), not current HP. Read the HP field for
                // the current value.
                FinalModify = GetMaxHP();
                break;

            case TypeConverter.TYPE.MP:
                // MP likewise returns maximum MP through GetMaxMP.
                FinalModify = GetMaxMP();
                break;

            case TypeConverter.TYPE.DR:
                FinalModify = DamageReduceRate;
                break;

            case TypeConverter.TYPE.VAMP:
                FinalModify = VampRate;
                break;

            // 면역
            case TypeConverter.TYPE.SILENCE_IMMUNE:
                // Resist values are returned raw here. GetResistData calls this method with the
                // _IMMUNE type, so those values also pass through the limit check.
                FinalModify = SilenceResist;
                break;

            case TypeConverter.TYPE.STUN_IMMUNE:
                FinalModify = StunResist;
                break;

            case TypeConverter.TYPE.STONE_IMMUNE:
                FinalModify = StoneResist;
                break;

            case TypeConverter.TYPE.SHOCK_IMMUNE:
                FinalModify = ShockResist;
                break;

            case TypeConverter.TYPE.FREEZE_IMMUNE:
                FinalModify = FreezeResist;
                break;

            case TypeConverter.TYPE.IGNITE_IMMUNE:
                FinalModify = IgniteResist;
                break;

            case TypeConverter.TYPE.DISEASE_IMMUNE:
                FinalModify = DiseaseResist;
                break;

            case TypeConverter.TYPE.BLEED_IMMUNE:
                FinalModify = BleedResist;
                break;

            case TypeConverter.TYPE.POISON_IMMUNE:
                FinalModify = PoisonResist;
                break;

            case TypeConverter.TYPE.CONFUSION_IMMUNE:
                FinalModify = ConfusionResist;
                break;

            case TypeConverter.TYPE.BLIND_IMMUNE:
                FinalModify = BlindResist;
                break;

            case TypeConverter.TYPE.DEBUFF_IMMUNE:
                FinalModify = DebuffResist;
                break;

            case TypeConverter.TYPE.DOT_IMMUNE:
                FinalModify = DotResist;
                break;

            case TypeConverter.TYPE.ALLSTUN_IMMUNE:
                FinalModify = AllStenResist;
                break;

            // 내 속성 공격
            case TypeConverter.TYPE.ME_1_ATK:
                {
                    // ME_n reads slot n of the unit's own attribute arrays, matching the slots
                    // that ApplyData writes.
                    FinalModify = AttributeAttackArray[1];
                }
                break;
            case TypeConverter.TYPE.ME_2_ATK:
                {
                    FinalModify = AttributeAttackArray[2];
                }
                break;

            case TypeConverter.TYPE.ME_3_ATK:
                {
                    FinalModify = AttributeAttackArray[3];
                }
                break;

            case TypeConverter.TYPE.ME_4_ATK:
                {
                    FinalModify = AttributeAttackArray[4];
                }
                break;

            case TypeConverter.TYPE.ME_5_ATK:
                {
                    FinalModify = AttributeAttackArray[5];
                }
                break;

            case TypeConverter.TYPE.ME_6_ATK:
                {
                    FinalModify = AttributeAttackArray[6];
                }
                break;



            // 내 속성 방어
            case TypeConverter.TYPE.ME_1_DEF:
                {
                    FinalModify = AttributeDefenceArray[1];
                }
                break;
            case TypeConverter.TYPE.ME_2_DEF:
                {
                    FinalModify = AttributeDefenceArray[2];
                }
                break;

            case TypeConverter.TYPE.ME_3_DEF:
                {
                    FinalModify = AttributeDefenceArray[3];
                }
                break;

            case TypeConverter.TYPE.ME_4_DEF:
                {
                    FinalModify = AttributeDefenceArray[4];
                }
                break;

            case TypeConverter.TYPE.ME_5_DEF:
                {
                    FinalModify = AttributeDefenceArray[5];
                }
                break;

            case TypeConverter.TYPE.ME_6_DEF:
                {
                    FinalModify = AttributeDefenceArray[6];
                }
                break;


            case TypeConverter.TYPE.YOU_1_ATK:
                {
                    // YOU_n reads slot n of the versus arrays.
                    FinalModify = VersusAttributeAttackArray[1];
                }
                break;
            case TypeConverter.TYPE.YOU_2_ATK:
                {
                    FinalModify = VersusAttributeAttackArray[2];
                }
                break;

            case TypeConverter.TYPE.YOU_3_ATK:
                {
                    FinalModify = VersusAttributeAttackArray[3];
                }
                break;

            case TypeConverter.TYPE.YOU_4_ATK:
                {
                    FinalModify = VersusAttributeAttackArray[4];
                }
                break;

            case TypeConverter.TYPE.YOU_5_ATK:
                {
                    FinalModify = VersusAttributeAttackArray[5];
                }
                break;

            case TypeConverter.TYPE.YOU_6_ATK:
                {
                    FinalModify = VersusAttributeAttackArray[6];
                }
                break;



            case TypeConverter.TYPE.YOU_1_DEF:
                {
                    FinalModify = VersusAttributeDefenceArray[1];
                }
                break;

            case TypeConverter.TYPE.YOU_2_DEF:
                {
                    FinalModify = VersusAttributeDefenceArray[2];
                }
                break;

            case TypeConverter.TYPE.YOU_3_DEF:
                {
                    FinalModify = VersusAttributeDefenceArray[3];
                }
                break;

            case TypeConverter.TYPE.YOU_4_DEF:
                {
                    FinalModify = VersusAttributeDefenceArray[4];
                }
                break;

            case TypeConverter.TYPE.YOU_5_DEF:
                {
                    FinalModify = VersusAttributeDefenceArray[5];
                }
                break;

            case TypeConverter.TYPE.YOU_6_DEF:
                {
                    FinalModify = VersusAttributeDefenceArray[6];
                }
                break;

            // Returns the accumulated rate only; the ApplyUpdate notification happens in
            // ApplyData, not here.
            case TypeConverter.TYPE.COOLTIME_RATE:
                {
                    FinalModify = SkillCoolTimeReduceRate;
                }
                break;

            case TypeConverter.TYPE.MANACOST_RATE:
                {
                    FinalModify = SkillManaCostReduceRate;
                }
                break;

            case TypeConverter.TYPE.HP_PER_HIT:
                {
                    FinalModify = HPPerHit;
                }
                break;
            case TypeConverter.TYPE.MP_PER_HIT:
                {
                    FinalModify = MPPerHit;
                }
                break;

            case TypeConverter.TYPE.DEF_PEN:
                {
                    FinalModify = DefenceReduceRate;
                }
                break;

            case TypeConverter.TYPE.YOU_1_CRI_RAT:
                {
                    FinalModify = VersusAttributeCriticalRate[1];
                }
                break;

            case TypeConverter.TYPE.YOU_2_CRI_RAT:
                {
                    FinalModify = VersusAttributeCriticalRate[2];
                }
                break;

            case TypeConverter.TYPE.YOU_3_CRI_RAT:
                {
                    FinalModify = VersusAttributeCriticalRate[3];
                }
                break;

            case TypeConverter.TYPE.YOU_4_CRI_RAT:
                {
                    FinalModify = VersusAttributeCriticalRate[4];
                }
                break;

            case TypeConverter.TYPE.YOU_5_CRI_RAT:
                {
                    FinalModify = VersusAttributeCriticalRate[5];
                }
                break;

            case TypeConverter.TYPE.YOU_6_CRI_RAT:
                {
                    FinalModify = VersusAttributeCriticalRate[6];
                }
                break;

            case TypeConverter.TYPE.YOU_1_CRIDM_RAT:
                {
                    FinalModify = VersusAttributeCriticalDamage[1];
                }
                break;

            case TypeConverter.TYPE.YOU_2_CRIDM_RAT:
                {
                    FinalModify = VersusAttributeCriticalDamage[2];
                }
                break;

            case TypeConverter.TYPE.YOU_3_CRIDM_RAT:
                {
                    FinalModify = VersusAttributeCriticalDamage[3];
                }
                break;

            case TypeConverter.TYPE.YOU_4_CRIDM_RAT:
                {
                    FinalModify = VersusAttributeCriticalDamage[4];
                }
                break;

            case TypeConverter.TYPE.YOU_5_CRIDM_RAT:
                {
                    FinalModify = VersusAttributeCriticalDamage[5];
                }
                break;

            case TypeConverter.TYPE.YOU_6_CRIDM_RAT:
                {
                    FinalModify = VersusAttributeCriticalDamage[6];
                }
                break;

            case TypeConverter.TYPE.TAKE_DOT_RAT:
                {
                    FinalModify = DotAddDamageRate;
                }
                break;

            case TypeConverter.TYPE.GIVE_DOT_RAT:
                {
                    FinalModify = DotGiveDamageRate;
                }
                break;

            case TypeConverter.TYPE.COMING_HEAL:
                {
                    FinalModify = ReceiveHealRate;
                }
                break;

            case TypeConverter.TYPE.HEAL_ADD:
                {
                    FinalModify = HealAddValue;
                }
                break;

            case TypeConverter.TYPE.HEAL_ADD_RAT:
                {
                    FinalModify = HealAddRateValue;
                }
                break;

            case TypeConverter.TYPE.ADD_DMG:
                {
                    FinalModify = IgnoreDefenceDamage;
                }
                break;

            case TypeConverter.TYPE.TRUE_DMG:
                {
                    FinalModify = TrueDamage;
                }
                break;

            case TypeConverter.TYPE.ATT_BONUS:
                {
                    FinalModify = AttributeAttackBonus;
                }
                break;

            case TypeConverter.TYPE.ATT_PENAL:
                {
                    FinalModify = AttributeDefencePenalty;
                }
                break;

            case TypeConverter.TYPE.STARTMP:
                {
                    FinalModify = StartMP;
                }
                break;
        }

        // Every path, including the default 0, passes through the same limit check, and its result
        // is returned as is.
        return TableManager.ParameterLimitCheck(NewType, FinalModify);
    }

    /// <summary>
    /// Turns a condition type into its resist stat by calling GetData with the matching _IMMUNE
    /// type, so the limit check applies. For example, FREEZE returns the limited FreezeResist.
    /// </summary>
    public float GetResistData(TypeConverter.TYPE NewType)
    {
        switch (NewType)
        {
            case TypeConverter.TYPE.SILENCE:
                return GetData(TypeConverter.TYPE.SILENCE_IMMUNE);

            case TypeConverter.TYPE.STUN:
                return GetData(TypeConverter.TYPE.STUN_IMMUNE);

            case TypeConverter.TYPE.STONE:
                return GetData(TypeConverter.TYPE.STONE_IMMUNE);

            case TypeConverter.TYPE.SHOCK:
                return GetData(TypeConverter.TYPE.SHOCK_IMMUNE);

            case TypeConverter.TYPE.FREEZE:
                return GetData(TypeConverter.TYPE.FREEZE_IMMUNE);

            case TypeConverter.TYPE.IGNITE:
                return GetData(TypeConverter.TYPE.IGNITE_IMMUNE);

            case TypeConverter.TYPE.DISEASE:
                return GetData(TypeConverter.TYPE.DISEASE_IMMUNE);

            case TypeConverter.TYPE.BLEED:
                return GetData(TypeConverter.TYPE.BLEED_IMMUNE);

            case TypeConverter.TYPE.POISON:
                return GetData(TypeConverter.TYPE.POISON_IMMUNE);

            case TypeConverter.TYPE.CONFUSION:
                return GetData(TypeConverter.TYPE.CONFUSION_IMMUNE);

            case TypeConverter.TYPE.BLIND:
                return GetData(TypeConverter.TYPE.BLIND_IMMUNE);
        }
        // Any other type returns 0 directly, without calling the limit check.
        return 0;
    }
    #endregion
}
