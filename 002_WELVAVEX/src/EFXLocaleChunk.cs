/*
 * Collects the `EFXLocator` components under its GameObject at Awake into a map keyed by spot
 * name. It also keeps a serialized list of reserve sources keyed by `iIndex`. `OnSpawnEvent` finds
 * a source by index, loads its prefab through `LDResourceManager`, and passes the object to
 * `AttachToOwner`. `AttachToOwner` places the object at the locator named by its `EFXAttachment`,
 * optionally parents it there, applies the position and rotation offsets, and optionally pulls it
 * towards the camera.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class EFXLocaleChunk : MonoBehaviour
{
	[Serializable]
	public class ReserveSource
	{
		/// <summary>
		/// This field is private and has no serialization attribute, so the prefab reference is not
		/// saved with the component; only the public fields of a source are.
		/// </summary>
		[HideInInspector]
		private GameObject _kVolatilePrefab = null;
		public GameObject kPrefabObject
		{
			get { return _kVolatilePrefab; }
			set { _kVolatilePrefab = value; }
		}
		public int iIndex = 0;

		[HideInInspector]
		public bool bShowInfosToEditor = true;
		public string strAssetPath = string.Empty;
	}

	protected Dictionary<string, EFXLocator> dicEFXLocators = new Dictionary<string, EFXLocator>();
	public List<ReserveSource> ltReserveSources = new List<ReserveSource>();

	public virtual void Awake()
	{
		OnInitialize();
	}

	public virtual void OnInitialize()
	{
		// Without the include-inactive flag, locators on inactive children are not collected; a
		// locator on this GameObject itself is.
		EFXLocator[] _kLocators = gameObject.GetComponentsInChildren<EFXLocator>();
		foreach( EFXLocator kLocator in _kLocators )
		{
			// When two locators share a spot name, the first one found is kept and each later one
			// is only logged.
			if( dicEFXLocators.ContainsKey( kLocator.strSpotName ) )
			{
				Debug.Log( "EFXAttachment::Start - Conflict SpotName: " + kLocator.strSpotName );
			}
			else
			{
				dicEFXLocators.Add( kLocator.strSpotName, kLocator );
			}
		}
	}

	public virtual EFXLocator FindLocator( string strSpotName )
	{
		EFXLocator kEFXLocator = null;
		if( !dicEFXLocators.TryGetValue( strSpotName, out kEFXLocator ) )
		{
			return null;
		}
		return kEFXLocator;
	}

	public EFXLocator[] GetLocatorsToArray()
	{
		List<EFXLocator> ltEFXLocators = new List<EFXLocator>();
		// Returns a new array of the registered locators in dictionary enumeration order, leaving
		// out entries that compare equal to null.
		IDictionaryEnumerator _curEFXLocators = dicEFXLocators.GetEnumerator() as IDictionaryEnumerator;
		while( _curEFXLocators.MoveNext() )
		{
			EFXLocator _kLocator = _curEFXLocators.Value as EFXLocator;
			if( _kLocator == null )	continue;
			ltEFXLocators.Add( _kLocator );
		}
		return ltEFXLocators.ToArray();
	}

	public ReserveSource[] GetReservedSourcesToArray()
	{
		return ltReserveSources.ToArray();
	}

	/// <summary>
	/// No index check is made here, so two sources can share an `iIndex`; `GetReserveSource` then
	/// returns the earlier one in the list.
	/// </summary>
	public void AddReservedSource( ReserveSource kReserveSource )
	{
		ltReserveSources.Add( kReserveSource );
	}

	public void RemoveReservedSource( ReserveSource kReserveSource )
	{
		ltReserveSources.Remove( kReserveSource );
	}

	public void ClearReservedSource()
	{
		ltReserveSources.Clear();
	}

	public virtual void OnSpawnEvent( int iInfoIndex )
	{
		ReserveSource kReserveSource = GetReserveSource( iInfoIndex );
		// An empty path or the literal "0" means this index has nothing to spawn.
		if( ( kReserveSource != null ) && ( !string.IsNullOrEmpty( kReserveSource.strAssetPath ) ) && ( kReserveSource.strAssetPath != "0" ) )
		{
			GameObject kSpawnObject = LDResourceManager.LoadBundlePrefab( kReserveSource.strAssetPath );

			if( kSpawnObject != null )
			{
				AttachToOwner( kSpawnObject );
			}
		}
	}

	/// <summary>
	/// An object without an `EFXAttachment`, or one whose spot name matches no locator, is left
	/// where it is.
	/// </summary>
	public virtual void AttachToOwner( GameObject kGameObject )
	{
		EFXAttachment kAttacher = kGameObject.GetComponent<EFXAttachment>();
		if( kAttacher == null )
		{
			return;
		}

		EFXLocator kLocator = FindLocator( kAttacher.strSpotName );
		if( kLocator == null )
		{
			return;
		}

		// When attaching, the object is parented under the locator and reset to its origin. The
		// world position and rotation set below apply in both cases.
		if( kAttacher.bAttach )
		{
			kGameObject.transform.parent = kLocator.transform;
			kGameObject.transform.localPosition = Vector3.zero;
			kGameObject.transform.localRotation = Quaternion.identity;
		}

		// `Axis_Root` rotates the offset by this chunk's rotation, while `Axis_Parent` uses the
		// locator's rotation. For example, an offset of (0,0,1) with the locator turned 90° about
		// y lands at the locator position + (1,0,0) under `Axis_Parent`.
		kGameObject.transform.position = ( ( kAttacher.enPositionAxis == EFXAttachment.AxisPivot.Axis_Root )?( kLocator.transform.position + transform.rotation * kAttacher.vDeltaPosition ):( kLocator.transform.position + kLocator.transform.rotation * kAttacher.vDeltaPosition ) );
		// `Axis_Root` takes the rotation of the locator's topmost ancestor rather than of this
		// chunk.
		kGameObject.transform.rotation = ( ( kAttacher.enRotationAxis == EFXAttachment.AxisPivot.Axis_Root )?( kLocator.transform.root.rotation * Quaternion.Euler( kAttacher.vDeltaRotation ) ):( kLocator.transform.rotation * Quaternion.Euler( kAttacher.vDeltaRotation ) ) );

		if( kAttacher.bFaceToView )
		{
			// Pulls the effect towards the main camera by 0.8 of the owner collider's x width; an
			// owner without a Collider leaves the effect where it is.
			kGameObject.transform.position = CalcStepSideView( transform, kGameObject.transform.position );
		}
	}

	/// <summary>
	/// With owner collider bounds 2 units wide along x, the point moves 2 × 0.8 = 1.6 units along
	/// the direction to the camera.
	/// </summary>
	public virtual Vector3 CalcStepSideView( Transform kOwnTransform, Vector3 vOriginLoc )
	{
		Collider kOwnCollider = kOwnTransform.gameObject.GetComponent<Collider>();
		if( kOwnCollider == null )
		{
			return vOriginLoc;
		}
		return ( vOriginLoc + ( ( Camera.main.transform.position - vOriginLoc ).normalized * kOwnCollider.bounds.size.x * 0.8f ) );
	}

	public virtual ReserveSource GetReserveSource( int iInfoIndex )
	{
		// Returns the first source whose `iIndex` matches, or null if none does.
		return ltReserveSources.Find(
					delegate( ReserveSource x ) {
						return x.iIndex == iInfoIndex;
					} );
	}

	/// <summary>
	/// Adds the source only when no existing entry already uses `iInfoIndex`, and returns false
	/// otherwise. The added object's own `iIndex` is not compared with `iInfoIndex`.
	/// </summary>
	public virtual bool SetReserveSoruce( int iInfoIndex, ReserveSource kReserveSoruce )
	{
		if( ltReserveSources.Find(
					delegate( ReserveSource x ) {
						return x.iIndex == iInfoIndex;
					} ) != null )
		{
			return false;
		}
		ltReserveSources.Add( kReserveSoruce );
		return true;
	}
}
