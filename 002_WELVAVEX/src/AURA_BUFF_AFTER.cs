/*
 * Runs an aura that reacts when a stat buff is added to or removed from a watched controller.
 * CheckUse keeps TargetList in step with the condition targets, and ApplyTarget and RemoveTarget
 * hook and unhook AddBuff and RemoveBuff on each target's affector controller events. Each event
 * passes the cooldown gate, the add/remove filter in Condition_Value[0] and the buff filter in
 * CheckBuff. UseAura then grants buffs, shortens cooldowns or extends the triggering buff.
 * Condition_Value must hold at least three entries, because indexes 1 and 2 are read without a
 * count check.
 */
using System.Collections.Generic;

public class AURA_BUFF_AFTER : LDAffector_Aura
{
    /// <summary>
    /// Holds the allowed buff Parameter values, filled from the comma-separated Condition_Value[1].
    /// </summary>
    List< string > ConditionTypes = new List< string >();

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();

        // Split on an empty string yields one empty entry, so a blank condition admits only buffs
        // whose Parameter is empty. A second call appends the values again.
        ConditionTypes.AddRange( AuraProperty.Condition_Value[ 1 ].Split( ',' ) );
    }

    /// <summary>
    /// 건 디비프 체크
    /// </summary>
    /// <param name="statBuff"></param>
    /// <returns></returns>
    bool CheckBuff( LDAffector_StatBuff statBuff )
    {
        // A null here means the affector from the event was not a LDAffector_StatBuff, so other
        // affector kinds never trigger the aura.
        if ( statBuff == null )
        {
            return false;
        }

        if ( ConditionTypes != null && 
             ConditionTypes.Count > 0 && 
             !ConditionTypes.Contains( statBuff.kProperty.Parameter ) )
        {
            return false;
        }

        // A Condition_Value[2] of "-1" accepts any BuffIFF; otherwise the enum's ToString text
        // must equal the stored string exactly.
        if ( AuraProperty.Condition_Value[ 2 ] != "-1" && 
             statBuff.kProperty.BuffIFF.ToString() != AuraProperty.Condition_Value[ 2 ] )
        {
            return false;
        }

        // The fourth entry is optional. When it is "1", only buffs whose attacker Gid equals the
        // aura owner's Gid pass.
        if ( AuraProperty.Condition_Value.Count > 3 && 
             AuraProperty.Condition_Value[ 3 ] == "1" && 
             statBuff.iAttackerGid != kPlayerController.GetLDPawnStat().Gid )
        {
            return false;
        }

        return true;
    }

    void UseAura( LDAffector_StatBuff statBuff )
    {
        // Target "0" acts on the controller that owns the triggering buff; any other value acts on
        // every controller found by ApplyTargetAgent.
        if ( AuraProperty.Target == "0" )  //나
        {
            // A missing owner, or an owner with HP at or below zero, gets nothing.
            if ( statBuff.kPlayerController == null ||
                 statBuff.kPlayerController.GetLDPawnStat().HP <= 0 )
            {
                return;
            }

            switch ( AuraProperty.Type )
            {
                case "AURA_BUFF": //버프 부여
                    {
                        for ( int i = 0 ; i < AuraProperty.Value.Count ; i++ )
                        {
                            if ( AuraProperty.Value[ i ] == "0" || string.IsNullOrEmpty( AuraProperty.Value[ i ] ) )
                            {
                                continue;
                            }

                            // The aura owner kPlayerController is the caster, so its attribute
                            // index and heal and attack bonus stats feed the new buff.
                            BuffGenerator.Generatebuff( long.Parse( AuraProperty.Value[ i ] ), Level, statBuff.kPlayerController,
                                                        kPlayerController,
                                                        kPlayerController.GetLDPawnStat().AttributeIndex,
                                                        kPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.HEAL_ADD ),
                                                        kPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.HEAL_ADD_RAT ),
                                                        kPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.ATT_BONUS ) );
                        }
                    }
                    break;
                case "COOLTIME_REDUCE": //스킬 쿨타임 감소
                    {
                        if ( AuraProperty.Value.Count > 0 && 
                             AuraProperty.Value[ 0 ] != "0" && 
                             !string.IsNullOrEmpty( AuraProperty.Value[ 0 ] ) )
                        {
                            //스킬에 쿨타임 감소시키기
                            statBuff.kPlayerController.skillController.DecreaseCoolDown( float.Parse( AuraProperty.Value[ 0 ] ), 0 );
                        }
                    }
                    break;

                case "SKILL_DURATION_ADD": //버프 지속시간 증가
                    {
                        if ( AuraProperty.Value.Count > 0 && 
                             AuraProperty.Value[ 0 ] != "0" && 
                             !string.IsNullOrEmpty( AuraProperty.Value[ 0 ] ) )
                        {
                            // Duration and the remaining time both grow by the same amount. A buff
                            // with 3 seconds left and a Value[0] of "2" ends 5 seconds from now.
                            // This case exists only in the Target "0" branch.
                            statBuff.kProperty.Duration += float.Parse( AuraProperty.Value[ 0 ] );
                            statBuff.fRemainTime += float.Parse( AuraProperty.Value[ 0 ] );
                        }
                    }
                    break;
            }
        }
        else //발현 대상
        {
            // SKILL_DURATION_ADD has no case here, so with a non-zero Target that type does
            // nothing.
            LDPlayerController[] findTarget = kPlayerController.FindTarget( ApplyTargetAgent );

            for ( int i = 0 ; findTarget != null && i < findTarget.Length ; i++ )
            {
                switch ( AuraProperty.Type )
                {
                    case "AURA_BUFF": //버프 부여
                        {
                            for ( int j = 0 ; j < AuraProperty.Value.Count ; j++ )
                            {
                                if ( AuraProperty.Value[ j ] == "0" || string.IsNullOrEmpty( AuraProperty.Value[ j ] ) )
                                {
                                    continue;
                                }
                                BuffGenerator.Generatebuff( long.Parse( AuraProperty.Value[ j ] ), Level, findTarget[ i ],
                                                            kPlayerController,
                                                            kPlayerController.GetLDPawnStat().AttributeIndex,
                                                            kPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.HEAL_ADD ),
                                                            kPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.HEAL_ADD_RAT ),
                                                            kPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.ATT_BONUS ) );
                            }
                        }
                        break;
                    case "COOLTIME_REDUCE": //스킬 쿨타임 감소
                        {
                            if ( AuraProperty.Value.Count > 0 && 
                                 AuraProperty.Value[ 0 ] != "0" && 
                                 !string.IsNullOrEmpty( AuraProperty.Value[ 0 ] ) )
                            {
                                //스킬에 쿨타임 감소시키기
                                findTarget[ i ].skillController.DecreaseCoolDown( float.Parse( AuraProperty.Value[ 0 ] ), 0 );
                            }
                        }
                        break;
                }
            }
        }
    }

    void AddBuff( Affector buff )
    {
        if ( !ActiveCoolTime() )
        {
            return;
        }

        // A Condition_Value[0] of "2" makes the aura ignore additions, so it reacts only to
        // removals. RemoveBuff does the opposite for "1", and any other value reacts to both.
        if ( AuraProperty.Condition_Value[ 0 ] != "0" && 
             AuraProperty.Condition_Value[ 0 ] == "2" )
        {
            return;
        }

        LDAffector_StatBuff statBuff = buff as LDAffector_StatBuff;

        if ( !CheckBuff( statBuff ) )
        {
            return;
        }

        UseAura( statBuff );
    }

    void RemoveBuff( Affector buff )
    {
        if ( !ActiveCoolTime() )
        {
            return;
        }

        // A value of "1" limits the aura to buff additions.
        if ( AuraProperty.Condition_Value[ 0 ] != "0" && 
             AuraProperty.Condition_Value[ 0 ] == "1" )
        {
            return;
        }

        LDAffector_StatBuff statBuff = buff as LDAffector_StatBuff;

        if ( !CheckBuff( statBuff ) )
        {
            return;
        }

        UseAura( statBuff );
    }

    /// <summary>
    /// Works the same way as the avoid aura's CheckUse. Stale targets lose their affector event
    /// handlers, new ones gain them, and the result is true only when a new target was added.
    /// </summary>
    public override bool CheckUse()
    {
        LDPlayerController[] findTarget = kPlayerController.FindTarget( ConditionTargetAgent );

        NewFindTargetList.Clear();
        RemoveTargetList.Clear();

        RemoveTargetList.AddRange( TargetList.ToArray() );

        if ( findTarget != null )
        {
            for ( int i = 0 ; i < findTarget.Length ; i++ )
            {
                if ( !TargetList.Contains( ( findTarget[ i ] ) ) )
                {
                    NewFindTargetList.Add( findTarget[ i ] );
                }

                if ( RemoveTargetList.Contains( findTarget[ i ] ) )
                {
                    RemoveTargetList.Remove( findTarget[ i ] );
                }
            }
        }

        for ( int i = 0 ; i < RemoveTargetList.Count ; i++ )
        {
            RemoveTarget( RemoveTargetList[ i ] );
            TargetList.Remove( RemoveTargetList[ i ] );
        }

        if ( NewFindTargetList.Count > 0 )
        {
            for ( int i = 0 ; i < NewFindTargetList.Count ; i++ )
            {
                ApplyTarget( NewFindTargetList[ i ] );
                TargetList.Add( NewFindTargetList[ i ] );
            }
            return true;
        }

        return false;
    }

    public override void ApplyTarget( LDPlayerController NewApplyTarget )
    {
        base.ApplyTarget( NewApplyTarget );

        // Both handlers are attached here and detached together in RemoveTarget, which keeps the
        // pair matched on each target.
        NewApplyTarget.affectorController.OnAffectorAdd += AddBuff;
        NewApplyTarget.affectorController.OnAffectorRemove += RemoveBuff;
    }

    public override void RemoveTarget( LDPlayerController removeTarget )
    {
        base.RemoveTarget( removeTarget );

        removeTarget.affectorController.OnAffectorAdd -= AddBuff;
        removeTarget.affectorController.OnAffectorRemove -= RemoveBuff;
    }
}
