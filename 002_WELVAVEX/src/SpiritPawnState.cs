/*
 * Base state for a spirit pawn that follows a player character. kSpiritOwner casts the owning pawn
 * to LDPawnSpirit, and kInstigator is that spirit's owning pawn. OnInitialize caches the spirit's
 * transform and fills the list of easing curves that subclasses pick from, and GetDeltaTime gives
 * subclasses one place to read frame time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 내    용    : 스피릿 상태 기본 클래스.
/// </summary>
public class SpiritPawnState : PawnState 
{
    public Transform kSpiritTrans;

    [HideInInspector] public Interpolations.EaseType enEaseType = Interpolations.EaseType.easeInOutQuad;
    [HideInInspector] public List<Interpolations.EaseType> ltEaseTypes = new List<Interpolations.EaseType>();

    /// <summary>
    /// 상태를 가진 대상 스피릿 LDPawn 객체.
    /// </summary>
    public LDPawnSpirit kSpiritOwner
    {
        get
        {
            // Null if the owning pawn is not an LDPawnSpirit; kInstigator and OnInitialize read
            // through it without checking.
            return ( kPawn as LDPawnSpirit );
        }
    }

    public LDPawn kInstigator
    {
        get
        {
            // 원 영역 대상 객체는 플레이어 캐릭터가 멤버가 됨.
            return kSpiritOwner.kPawnOwner;
        }
    }

    /// <summary>
    /// 상태 초기화.
    /// </summary>
    public override void OnInitialize()
    {
        base.OnInitialize();
        // 사전 설정.
        kSpiritTrans = kSpiritOwner.transform;

        // Each call adds six more entries, so the list only ever holds these curves, possibly
        // repeated.
        ltEaseTypes.Add( Interpolations.EaseType.easeInOutQuad );
        ltEaseTypes.Add( Interpolations.EaseType.easeInOutCubic );
        ltEaseTypes.Add( Interpolations.EaseType.easeInOutQuart );
        ltEaseTypes.Add( Interpolations.EaseType.easeInOutQuint );
        ltEaseTypes.Add( Interpolations.EaseType.easeInOutSine );
        ltEaseTypes.Add( Interpolations.EaseType.easeInOutExpo );
    }

    /// <summary>
    /// 바운스 크기를 구하는 함수.
    /// </summary>
    public virtual Bounds CalcRenderBounds(Transform kSourceTrans, bool bEncapsulate, bool bCheckLayer, int iSourceLayer)
    {
        // Starts from the source renderer's bounds, or from an empty box at the origin when there
        // is no renderer or the layer check fails.
        Bounds kBounds =
            (
                ( kSourceTrans.renderer == null ) ||
                ( bCheckLayer && kSourceTrans.gameObject.layer != iSourceLayer ) ) ? new Bounds(Vector3.zero, Vector3.zero) : kSourceTrans.renderer.bounds;
        if (bEncapsulate)
        {
            // Iterating a Transform visits only its direct children, and disabled renderers are
            // skipped.
            foreach (Transform kChildTrans in kSourceTrans.transform)
            {
                if (kChildTrans.gameObject.renderer != null && kChildTrans.gameObject.renderer.enabled == true)
                {
                    if (bCheckLayer == false || (bCheckLayer && kSourceTrans.gameObject.layer == iSourceLayer))
                    {
                        // An empty box is replaced rather than grown, so the origin is not pulled
                        // into the result.
                        if (kBounds.extents.magnitude <= 0)
                        {
                            kBounds = kChildTrans.gameObject.renderer.bounds;
                        }
                        else
                        {
                            kBounds.Encapsulate(kChildTrans.gameObject.renderer.bounds);
                        }
                    }
                }
            }
        }

        return kBounds;
    }

    /// <summary>
    /// 역시 시간흐름을 관장함...
    /// </summary>
    public virtual float GetDeltaTime()
    {
        // Subclasses such as the idle state use this for all time steps, so an override changes
        // how fast they run.
        return Time.deltaTime;
    }
}
