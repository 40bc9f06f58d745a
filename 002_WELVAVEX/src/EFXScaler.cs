/*
 * Scales an effect's particle systems either to its world scale or to a fixed factor. Awake
 * records each child `ParticleSystem`'s start size, speed, rotation, gravity and local scale in
 * child order. Scaling then multiplies those recorded values, so repeated calls do not stack, and
 * Reset restores them. Start, and Update while `bAdjustAtFrame` is set, rescale a parented effect
 * using the mean of its lossy scale components, or `fScale` when `bCustomScale` is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class EFXScaler : MonoBehaviour
{
	public class ScaleDesc
	{
		public float fStartSize = 0.0f;
		public float fStartSpeed = 0.0f;
		public float fStartRotation = 0.0f;
		public float fGravityModifier = 0.0f;
		public Vector3 vLocalScale = Vector3.one;

		public ScaleDesc( float _fStartSize, float _fStartSpeed, float _fStartRotation, float _fGravityModifier, Vector3 _vLocalScale )
		{
			fStartSize = _fStartSize;
			fStartSpeed = _fStartSpeed;
			fStartRotation = _fStartRotation;
			fGravityModifier = _fGravityModifier;
			vLocalScale = _vLocalScale;
		}
	}

	public bool bCustomScale = false;
	public bool bAdjustAtFrame = true;
	public float fScale = 1.0f;
	private List<ScaleDesc> ltScaleDescs = new List<ScaleDesc>();
	private Vector3 LastLossyScale = Vector3.one;
	private Vector3 vLocalScale = Vector3.one;

	public void Awake()
	{
		// This is the authored local scale that Reset puts back.
		vLocalScale = transform.localScale;

		ParticleSystem[] _kParticleSystems = GetComponentsInChildren<ParticleSystem>( true );
		foreach( ParticleSystem _kPaticle in _kParticleSystems )
		{
			// Record i belongs to the i-th system returned by `GetComponentsInChildren`. Adding or
			// reordering child systems after Awake pairs a system with another system's record.
			ltScaleDescs.Add( new ScaleDesc( _kPaticle.startSize, _kPaticle.startSpeed, _kPaticle.startRotation, _kPaticle.gravityModifier, _kPaticle.transform.localScale ) );
		}
	}

	public void Start()
	{
		if( transform.parent != null )
		{
			LastLossyScale = transform.lossyScale;
			// The one-argument `AdjustLocalScale` used here resets the local scale to one and the
			// local position to zero before the particles are scaled.
			SetScaleFactor( ( ( !bCustomScale ) ? GetNormalizeScale( LastLossyScale ) : fScale ), Vector3.zero );
		}
	}

	public void Reset()
	{
		transform.localScale = vLocalScale;
		ParticleSystem[] _kParticleSystems = GetComponentsInChildren<ParticleSystem>( true );
		if( _kParticleSystems == null ) return;
		for( int i = 0; i < _kParticleSystems.Length; i++ )
		{
			ParticleSystem _kPaticle = _kParticleSystems[i];
			// Systems beyond the number of records are left unchanged.
			if( _kPaticle == null || ltScaleDescs.Count <= i ) continue;

			ScaleDesc _kDesc = ( ( ( ltScaleDescs.Count <= i ) )?( null ):( ltScaleDescs[i] ) );
			if( _kDesc != null )
			{
				_kPaticle.startSize			= _kDesc.fStartSize;
				_kPaticle.startSpeed		= _kDesc.fStartSpeed;
				_kPaticle.startRotation		= _kDesc.fStartRotation;
				_kPaticle.gravityModifier	= _kDesc.fGravityModifier;
				_kPaticle.transform.localScale = _kDesc.vLocalScale;
			}
		}
	}

	public void AdjustLocalScale( Vector3 vDeltaPosition )
	{
		if( transform.parent != null )
		{
			// An unparented object is not touched; a parented one gets unit local scale and sits
			// at `vDeltaPosition` relative to its parent.
			transform.localScale = Vector3.one;
			transform.localPosition = ( Vector3.zero + vDeltaPosition );
		}
	}

	/// <summary>
	/// Non-uniform scale is averaged; for example, (1,2,3) gives 2.
	/// </summary>
	public static float GetNormalizeScale( Vector3 vScale )
	{
		return ( vScale.x + vScale.y + vScale.z ) / 3.0f;
	}

	public void SetScaleFactor( float fNewScale, Vector3 vDeltaPosition )
	{
		AdjustLocalScale( vDeltaPosition );
		AdjustParticleScale( fNewScale );
	}

	public void SetScale( Vector3 vDeltaPosition )
	{
		if( transform.parent != null )
		{
			// Uses the parent's world scale, not this object's own.
			SetScaleFactor( ( ( !bCustomScale ) ? GetNormalizeScale( transform.parent.transform.lossyScale ) : fScale ), vDeltaPosition );
		}
	}

	public void SetScale( Transform T, Vector3 vDeltaPosition )
	{
		SetScaleFactor( ( ( !bCustomScale ) ? GetNormalizeScale( T.lossyScale ) : fScale ), T, vDeltaPosition );
	}

	public void SetScaleFactor( float fNewScale, Transform T, Vector3 vDeltaPosition )
	{
		AdjustLocalScale( fNewScale, T, vDeltaPosition );
		AdjustParticleScale( fNewScale );
	}

	/// <summary>
	/// Unlike the parent-based overload, this multiplies the current local scale, so repeated calls
	/// stack on the transform. The offset is scaled as well: a factor of 2 with a delta of (0,1,0)
	/// moves the object 2 units up.
	/// </summary>
	public void AdjustLocalScale( float fNewScale, Transform T, Vector3 vDeltaPosition )
	{
		transform.localScale = transform.localScale * fNewScale;
		transform.localPosition = transform.localPosition + vDeltaPosition * fNewScale;
	}

	public void AdjustParticleScale( float fApplyScale )
	{
		ParticleSystem[] _kParticleSystems = GetComponentsInChildren<ParticleSystem>( true );
		if( _kParticleSystems == null ) return;
		for( int i = 0; i < _kParticleSystems.Length; i++ )
		{
			ParticleSystem _kPaticle = _kParticleSystems[i];
			if( _kPaticle == null ) continue;

			ScaleDesc _kDesc = ( ( ( ltScaleDescs.Count <= i ) )?( null ):( ltScaleDescs[i] ) );
			// With a record, the new value is the recorded value times the factor, e.g. 0.5 × 2 =
			// 1. Without one, the current value is multiplied, which stacks across calls.
			_kPaticle.startSize = ( ( _kDesc == null )?( _kPaticle.startSize ):( ltScaleDescs[i].fStartSize ) ) * fApplyScale;
			_kPaticle.startSpeed = ( ( _kDesc == null )?( _kPaticle.startSpeed ):( ltScaleDescs[i].fStartSpeed ) ) * fApplyScale;
			_kPaticle.startRotation = ( ( _kDesc == null )?( _kPaticle.startRotation ):( ltScaleDescs[i].fStartRotation ) ) * fApplyScale;
			_kPaticle.gravityModifier = ( ( _kDesc == null )?( _kPaticle.gravityModifier ):( ltScaleDescs[i].fGravityModifier ) ) * fApplyScale;
			// A system with no record gets unit local scale.
			_kPaticle.transform.localScale = ( ( _kDesc == null )?( Vector3.one ):( ltScaleDescs[i].vLocalScale * fApplyScale ) );
		}
	}

	private void Update()
	{
		// Rescales whenever the world scale changes, e.g. when the parent is resized; an unparented
		// effect keeps its authored scale, as at start.
		if( bAdjustAtFrame && transform.parent != null && LastLossyScale != transform.lossyScale )
		{
			// Stored before rescaling so that the next frame only reacts to a further change.
			LastLossyScale = transform.lossyScale;
			SetScaleFactor( ( ( !bCustomScale ) ? GetNormalizeScale( LastLossyScale ) : fScale ), Vector3.zero );
		}
	}

}
