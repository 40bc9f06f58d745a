/*
 * Runs an aura that reacts each time a watched player controller raises its OnAvoid event.
 * CheckUse re-resolves the condition targets. Through ApplyTarget it subscribes OnAvoid on newly
 * found controllers, and through RemoveTarget it unsubscribes controllers that are no longer
 * found, so TargetList stays in step with the subscriptions it holds. When an avoid fires and the
 * cooldown gate allows it, AuraProperty.Type decides whether the aura generates buffs on the apply
 * targets or cuts the avoider's skill cooldowns.
 */
using System.Collections.Generic;

public class AURA_AVD : LDAffector_Aura
{
    public void OnAvoid( LDPlayerController ldPlayerController )
    {
        // ActiveCoolTime is inherited; when it returns false, the avoid is ignored entirely.
        if ( !ActiveCoolTime() )
        {
            return;
        }

        switch ( AuraProperty.Type )
        {
            case "AURA_BUFF":   //버프 부여
                {
                    // Buffs go to the controllers found by ApplyTargetAgent, not to the avoider.
                    // The avoiding controller's attribute index and heal and attack bonus stats
                    // are passed as the caster side. A null result skips the loop.
                    LDPlayerController[] buff_target = kPlayerController.FindTarget( ApplyTargetAgent );

                    for ( int i = 0 ; buff_target != null && i < buff_target.Length ; i++ )
                    {
                        for ( int j = 0 ; j < AuraProperty.Value.Count ; j++ )
                        {
                            // Each Value entry is a buff id parsed as long. Entries of "0" and
                            // empty entries are skipped, while any other non-numeric text makes
                            // long.Parse throw.
                            if ( AuraProperty.Value[ j ] == "0" || string.IsNullOrEmpty( AuraProperty.Value[ j ] ) )
                            {
                                continue;
                            }

                            BuffGenerator.Generatebuff( long.Parse( AuraProperty.Value[ j ] ), Level, buff_target[ i ],
                                                        ldPlayerController, ldPlayerController.GetLDPawnStat().AttributeIndex,
                                                        ldPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.HEAL_ADD ),
                                                        ldPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.HEAL_ADD_RAT ),
                                                        ldPlayerController.GetLDPawnStat().GetData( TypeConverter.TYPE.ATT_BONUS ) );
                        }
                    }
                }
                break;

            case "COOLTIME_REDUCE": //버프 패시브 ON일 경우 대상이 보유한 스킬 쿨타임 감소
                {
                    // Only Value[0] is used, parsed as a float amount, and the reduction applies
                    // to the avoiding controller's own skills.
                    if ( AuraProperty.Value.Count > 0 &&
                         AuraProperty.Value[ 0 ] != "0" &&
                         !string.IsNullOrEmpty( AuraProperty.Value[ 0 ] ) )
                    {
                        //스킬에 쿨타임 감소시키기
                        ldPlayerController.skillController.DecreaseCoolDown( float.Parse( AuraProperty.Value[ 0 ] ), 0 );
                    }
                }
                break;
        }
    }

    /// <summary>
    /// true일경우 동작 / false어일경우 종료
    /// </summary>
    /// <returns></returns>
    public override bool CheckUse()
    {
        // Diffs the current condition targets against TargetList. For example, with TargetList {A,
        // B} and found {B, C}, A is unsubscribed and dropped, C is subscribed and added, and the
        // method returns true. Finding {A, B} again returns false. The result is true only when at
        // least one new target was added, even if others were removed.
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

        // This subscription is paired with the unsubscribe in RemoveTarget; a controller left
        // subscribed keeps triggering OnAvoid on this aura.
        NewApplyTarget.OnAvoid += this.OnAvoid;
    }

    public override void RemoveTarget( LDPlayerController removeTarget )
    {
        base.RemoveTarget( removeTarget );

        removeTarget.OnAvoid -= this.OnAvoid;
    }
}
