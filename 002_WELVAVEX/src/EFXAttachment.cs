/*
 * Effect component that, when `bAutoDestroy` is set, adds up its own lifetime each frame and
 * destroys its GameObject once `fLifeTime` is reached. With `bSmoothDestroy` it also fades
 * renderer alpha over the last `fSmoothDestoryTime` seconds. The spot name, offsets, pivots,
 * `bAttach` and `bFaceToView` are read by `EFXLocaleChunk` when it places the effect.
 */
using UnityEngine;

public class EFXAttachment : MonoBehaviour
{
	public enum AxisPivot
	{
		Axis_Root	= 0,
		Axis_Parent	= 1,
	}

	protected float fAccumTime = 0.0f;

	public static string strEmptyName = "NewSpotName";
	public string strSpotName = strEmptyName;

	public Vector3				vDeltaPosition = Vector3.zero;
	public Vector3				vDeltaRotation = Vector3.zero;

	public AxisPivot	enPositionAxis = AxisPivot.Axis_Root;
	public AxisPivot	enRotationAxis = AxisPivot.Axis_Root;
	public bool			bFaceToView = false;

	public float		fLifeTime = 1.0f;

	public bool			bAttach = false;
	public bool			bAutoDestroy = false;
	public bool			bSmoothDestroy = false;
	public float		fSmoothDestoryTime = 0.5f;

	public bool			bUseUI = true;

	public virtual void Start()
	{
		OnInitialize();
	}

	public virtual void Update()
	{
		OnUpdateTimeStamp();
	}

	public virtual void OnInitialize()
	{
	}

	public virtual void OnUpdateTimeStamp()
	{
		if( bAutoDestroy )
		{
			fAccumTime += Time.deltaTime;

			// Fading only runs when the lifetime is longer than the fade window. With `fLifeTime`
			// 1 and a fade of 0.5, alpha is 1 at 0.5s, (1 - 0.75) / 0.5 = 0.5 at 0.75s, and 0 at
			// 1s.
			if( bSmoothDestroy && fLifeTime > fSmoothDestoryTime )
			{
				if( fAccumTime >= fLifeTime - fSmoothDestoryTime )
				{
					OnAdjustSmoothAlpha( Mathf.Clamp01( ( fLifeTime - fAccumTime ) / fSmoothDestoryTime ) );
				}
			}

			if( fAccumTime >= fLifeTime )
			{
				OnDestroyObject();
			}
		}
	}

	public virtual void OnAdjustSmoothAlpha( float fAlphaFactor )
	{
		Renderer[] rs = transform.GetComponentsInChildren<Renderer>( true );
		foreach( Renderer r in rs )
		{
			if( r == null || !r.enabled ) continue;

			// The property is looked up on the shared material, but the color is written through
			// `r.material`, which gives each renderer its own material instance, so the shared
			// asset keeps its alpha.
			string strColorName = GetColorPropertyName( r.sharedMaterial );
			if( strColorName != null )
			{
				Color _kColor = r.material.GetColor( strColorName );
				_kColor.a = Mathf.Clamp01( fAlphaFactor );
				r.material.SetColor( strColorName, _kColor );
			}
		}
	}

	public virtual void OnDestroyObject()
	{
		Destroy( gameObject );
	}

	public virtual string GetColorPropertyName( Material kMaterial )
	{
		if( kMaterial != null )
		{
			// The first of these names that the material has is used; if it has none, null is
			// returned and the renderer is skipped.
			string[ ] strPropNames = new string[ ]{ "_Color", "_TintColor", "_EmisColor" };

			foreach( string strPropName in strPropNames )
			{
				if( kMaterial.HasProperty( strPropName ) )
				{
					return strPropName;
				}
			}
		}
		return null;
	}
}
