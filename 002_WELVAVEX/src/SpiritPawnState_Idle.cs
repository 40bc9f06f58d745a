/*
 * Makes the spirit bob up and down while it follows its owner. OnEnterState computes an offset
 * beside and above the owner from the owner's scaled capsule collider. Each OnUpdateState moves a
 * deflection factor back and forth between 0 and 1, converts it through an easing curve into a
 * height, and adds the change since the last frame to the local y; it then eases the world
 * position toward the owner plus the rotated offset and scales the effect to match the owner.
 */
using UnityEngine;

/// <summary>
/// 내    용    : 스파크 IDLE 처리
/// </summary>
public class SpiritPawnState_Idle : SpiritPawnState 
{
    /// <summary>
    /// Either +1 or -1; the sign flips each time the factor reaches 0 or 1.
    /// </summary>
    public float fDirection = 1.0f;
    public float fCurrentDeflection;
    /// <summary>
    /// The eased height already applied, so each frame adds only the difference from the new eased
    /// value.
    /// </summary>
    public float fAccumAltitude;
    public float fLatestAltitude;
    public Vector3 vBlockOffset = Vector3.zero;
    protected EFXScaler kFXScaler;		// 이펙트.

    /// <summary>
    /// 상태 이벤트_상태가 시작되었을때 초기화.
    /// </summary>
    public override void OnEnterState()
    {
        base.OnEnterState();

        if (kInstigator != null)
        {
            // 이펙트...
            kFXScaler = kSpiritOwner.GetComponent<EFXScaler>();
            if (kFXScaler != null)
            {
                kFXScaler.bAdjustAtFrame = false;
            }

            float fInstigatorScale = EFXScaler.GetNormalizeScale( kInstigator.transform.lossyScale );
            // The owner must have a CapsuleCollider, because its radius and height are read
            // without a check.
            CapsuleCollider kCapsoelCollider = (CapsuleCollider)kInstigator.transform.GetComponent<CapsuleCollider>();
            Vector2 vPawnBounds = new Vector2( kCapsoelCollider.radius, kCapsoelCollider.height ) * fInstigatorScale;    // 캡슐 콜라이더 radius, height.
            // Example: radius 0.5, height 2 and scale 1 give an offset of (-0.5, 1.7, -0.25): one
            // radius to the side, 85% of the height up and half a radius back.
            vBlockOffset.x = -vPawnBounds.x;
            vBlockOffset.y = vPawnBounds.y - ( vPawnBounds.y * 0.15f );
            vBlockOffset.z = -( vPawnBounds.x - ( vPawnBounds.x * 0.5f ) );
        }
    }

    /// <summary>
    /// 상태 이벤트_상태가 업데이트될때 지속적으로 호출할 함수.
    /// </summary>
    public override void OnUpdateState()
    {
        base.OnUpdateState();
        float fScale = ( kInstigator != null ) ? EFXScaler.GetNormalizeScale( kInstigator.transform.lossyScale ) : 1.0f;

        // Example: speed 1, delta 0.1 and direction +1 move the factor from 0.5 to 0.6; the clamp
        // to -1..1 is wider than needed, since the check below holds it to 0..1.
        fCurrentDeflection = Mathf.Clamp( fCurrentDeflection + fDirection * GetDeltaTime() * kSpiritOwner.fDeflectionSpeed, -1.0f, 1.0f );
        float fDeflectionDelta = GetDeflectionValue( enEaseType, 0.0f, kSpiritOwner.fDeflectionRange, fCurrentDeflection ) - fAccumAltitude;
        
        // On reaching either end the factor is snapped to it, the direction is reversed and a
        // random easing curve is chosen, so each swing can have a different shape.
        if ( fCurrentDeflection >= 1.0f || fCurrentDeflection <= 0.0f )
        {
            fCurrentDeflection = ( fCurrentDeflection <= 0.0f ) ? 0.0f : 1.0f;
            fDirection *= -1.0f;
            enEaseType = ltEaseTypes[Random.Range( 0, ltEaseTypes.Count )];
        }
        fAccumAltitude += fDeflectionDelta;
        // The height change is scaled by the owner's size so larger owners bob further.
        fLatestAltitude = kSpiritTrans.localPosition.y + fDeflectionDelta * ( ( kInstigator != null ) ? fScale : 1.0f );
        kSpiritTrans.localPosition = new Vector3( kSpiritTrans.localPosition.x, fLatestAltitude, kSpiritTrans.localPosition.z );
        
        // PC 안쪽에 Mesh 가 들어가지 않도록 교정하는 로직.
        if ( kInstigator != null )
        {
            // 주인에게 위치도 동기화.
            kSpiritTrans.position = CameraBase.Vector3Lerp( kSpiritTrans.position, ( kInstigator.transform.position + ( kInstigator.transform.rotation * ( vBlockOffset + ( kSpiritOwner.vPositionOffset * fScale ) ) ) ), ( kSpiritOwner.fMoveSpeed * GetDeltaTime() ) );
        
            // 이펙트.
            if ( kFXScaler != null )
            {
                // The scale is set every frame because OnEnterState turned off the effect scaler's
                // own per-frame adjustment.
                kFXScaler.transform.localScale = Vector3.one * fScale;
                kFXScaler.AdjustParticleScale( fScale );
            }
        }
    }
    
    /// <summary>
    /// DeflectionValue Calculate Virtual Function.
    /// </summary>
    public virtual float GetDeflectionValue(Interpolations.EaseType enEaseType, float fStart, float fEnd, float fFactor)
    {
        return Interpolations.ProcessEasyMethod(enEaseType, fStart, fEnd, fFactor);
    }
}
