/*
 * Pawn component that drives a state object and an Animator. Start registers the base `PawnState`
 * under its type name, enters it, and registers handlers for layer-0 animation states. Each Update
 * runs the current state, finishes any timed speed ease, then checks pending animation requests. A
 * request stays, one per layer, until its state reaches its end or is left after being entered.
 * Its callback then receives the name of `Controller.AnimationEvent.Event_AnimWasFinished`.
 * Possession by a controller stores it and enters the default state if none is current.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


public class Pawn : MonoBehaviour
{
	public class InitiateAnimState
	{
		public int iHashNum = 0;
		public int iLayerIndex = 0;
		public string strAnimStateName = string.Empty;
		/// <summary>
		/// Set once the Animator is seen in the requested state, so that leaving it afterwards
		/// counts as finishing.
		/// </summary>
		public bool bEnteredState = false;
		public Action<string> kEventCallback = null;

		public InitiateAnimState() { }
		public InitiateAnimState( int _iLayerIndex, float _fEventlength, string _strAnimStateName, Action<string> _kEventCallback )
		{
			// Hash of the full path "Base Layer.<name>", compared with
			// `AnimatorStateInfo.nameHash` in `UpdateAnimationState`.
			iHashNum = Animator.StringToHash( "Base Layer." + _strAnimStateName );
			iLayerIndex = _iLayerIndex;
			strAnimStateName = _strAnimStateName;
			kEventCallback = _kEventCallback;
		}
	}

	public delegate void AnimationStateHandler( AnimatorStateInfo kAnimatorStateInfo );

	public Dictionary<string, PawnState> dicPawnStates = new Dictionary<string, PawnState>();
	/// <summary>
	/// One handler per layer and state-name pair; `RegisterAnimationStateHander` keeps the first
	/// registration.
	/// </summary>
	public MultiKeyDictionary<int, string, AnimationStateHandler> dicAnimStateHandlers = new MultiKeyDictionary<int, string, AnimationStateHandler>();
	public List<KeyValuePair<int, string>> ltCurrentAnimStateKeys = new List<KeyValuePair<int , string>>();

	/// <summary>
	/// Holds at most one request per layer, because `SetInitiateAnimState` removes earlier requests
	/// for that layer before adding a new one.
	/// </summary>
	public List<KeyValuePair<int, InitiateAnimState>> ltInitiatedAnimState = new List<KeyValuePair<int , InitiateAnimState>>();

	public Controller kController = null;
	public PawnState kCurrentState = null;

	[HideInInspector]
	protected Animator kAnimator = null;
	protected string strRequestAnimState = string.Empty;
	protected float fAnimEaseInSpeed = 1.0f;
	protected float fAnimEaseOutSpeed = 1.0f;
	/// <summary>
	/// Seconds left before `UpdateFadeAnimSpeed` switches the Animator to `fAnimEaseOutSpeed`; zero
	/// means no switch is pending.
	/// </summary>
	protected float fAnimEaseRemainTime = 1.0f;

	#region MonoBehaviour override methods
	private Transform CachedTransform = null;
	/// <summary>
	/// The transform is cached on the first call and returned from then on.
	/// </summary>
	public Transform GetTransform()
	{
		if( CachedTransform == null && this.transform != null )
		{
			CachedTransform = this.transform;
		}
		return CachedTransform;
	}

	public virtual void Awake()
	{
		// If the GameObject has no Animator, the animation methods do nothing, or return 0 or
		// false.
		kAnimator = GetComponent<Animator>();
	}

	public virtual void Start()
	{
		// States come first, and `OnInitStates` also enters the default state.
		OnInitStates();
		OnInitAnimStateHandlers();
	}

	public virtual void Update()
	{
		OnUpdateState();
	}

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void OnDestroy()
	{
		// Calls `OnDestroy` on each registered state, then empties the map.
		IDictionaryEnumerator _curStates = dicPawnStates.GetEnumerator() as IDictionaryEnumerator;
		while( _curStates.MoveNext() )
		{
			PawnState _kState = _curStates.Value as PawnState;
			if( _kState == null )	continue;
			_kState.OnDestroy();
		}
		dicPawnStates.Clear();
	}
	#endregion

	#region Init methods
	public virtual void OnInitStates()
	{
		// Subclasses override this to register their own state types under their type names.
		RegisterPawnState<PawnState>();
		OnInitDefaultState();
	}

	public virtual void OnInitDefaultState()
	{
		// The key is the full type name from `ToString`, matching the key that `RegisterPawnState`
		// uses.
		SetPawnState( typeof( PawnState ).ToString() );
	}

	public virtual void OnInitAnimStateHandlers()
	{
		RegisterAnimationStateHander( 0, "Idle"		, OnAnimState_Idle );
		RegisterAnimationStateHander( 0, "Walk"		, OnAnimState_Walk );
		RegisterAnimationStateHander( 0, "Run"		, OnAnimState_Run );
		RegisterAnimationStateHander( 0, "Damage"	, OnAnimState_Damage );
		RegisterAnimationStateHander( 0, "Stun"		, OnAnimState_Stun );
		RegisterAnimationStateHander( 0, "Attack"	, OnAnimState_Attack );
		RegisterAnimationStateHander( 0, "Die"		, OnAnimState_Die );
		RegisterAnimationStateHander( 0, "Direction", OnAnimState_Direction );
	}

	public virtual void RegisterAnimationStateHander( int iLayerIndex, string strAnimState, AnimationStateHandler kAnimStateHandler )
	{
		if( !dicAnimStateHandlers.ContainsKey( iLayerIndex, strAnimState ) && ( kAnimStateHandler != null ) )
		{
			dicAnimStateHandlers.Add( iLayerIndex, strAnimState, kAnimStateHandler );
		}
	}

	public virtual AnimationStateHandler GetAnimationStateHandler( int iLayerIndex, string strAnimState )
	{
		AnimationStateHandler kAnimStateHandler = null;
		if( !dicAnimStateHandlers.TryGetValue( iLayerIndex, strAnimState, out kAnimStateHandler ) )
		{
			return null;
		}
		return kAnimStateHandler;
	}
	#endregion

	#region Pawn's State methods
	/// <summary>
	/// Registering an existing name replaces the earlier instance without calling its `OnDestroy`.
	/// If T is not a `PawnState`, false is returned and nothing is added, but an earlier entry
	/// under that name has already been removed.
	/// </summary>
	public virtual bool RegisterPawnState<T>() where T : new()
	{
		string _strStateName = typeof( T ).ToString();
		if( dicPawnStates.ContainsKey( typeof( T ).ToString() ) )
		{
			dicPawnStates.Remove( _strStateName );
		}

		PawnState _kState;
		T kT = new T();
		_kState = kT as PawnState;
		if( _kState == null )	return false;

		_kState.kPawn = this;
		_kState.OnInitialize();
		dicPawnStates.Add( _strStateName, _kState );
		return true;
	}

	public virtual void SetPawnState( string strStateName )
	{
		// Nothing happens for an empty name, a name equal to the current state's `ToString()`, or
		// a name that is not registered.
		if( string.IsNullOrEmpty( strStateName ) || ( ( kCurrentState != null ) && ( kCurrentState.ToString() == strStateName ) ) ) return;

		PawnState _kFoundState = null;
		if( dicPawnStates.TryGetValue( strStateName, out _kFoundState ) == true )
		{
			if( kCurrentState != null )
			{
				// The old state leaves before the new one enters, and `kCurrentState` still points
				// at the old state while the enter hooks run.
				kCurrentState.OnLeaveState();
				OnLeaveState( kCurrentState );
			}

			_kFoundState.OnEnterState();
			OnEnterState( _kFoundState );
			kCurrentState = _kFoundState;
		}
	}

	public virtual PawnState GetPawnState( string strStateName )
	{
		// Returns null while no state is current, even for a registered name.
		if( string.IsNullOrEmpty( strStateName ) || ( kCurrentState == null ) )
		{
			return null;
		}

		PawnState kFoundState = null;
		if( !dicPawnStates.TryGetValue( strStateName, out kFoundState ) )
		{
			return null;
		}
		return kFoundState;
	}

	public virtual PawnState GetCurrentState()
	{
		if( kCurrentState == null )
		{
			return null;
		}
		return kCurrentState;
	}

	public virtual void OnPossessed( Controller kPossessedBy )
	{
		kController = kPossessedBy;

		// Before Start has registered states, the lookup for the default state finds nothing and
		// no state is entered.
		if( kCurrentState == null ) OnInitDefaultState();
	}

	public virtual void OnAnimationEvent( string strEventName )
	{
		if( kCurrentState != null )
		{
			kCurrentState.OnAnimationEvent( strEventName );
		}
	}

	public virtual void OnEnterState( PawnState kPawnState )
	{

	}

	public virtual void OnLeaveState( PawnState kPawnState )
	{

	}

	public virtual void OnUpdateState()
	{
		if( kCurrentState != null )
		{
			kCurrentState.OnUpdateState();
		}

		// The speed ease is applied before pending animation requests are checked.
		UpdateFadeAnimSpeed();
		UpdateAnimationState();
	}
	#endregion

	#region Pawn's Animation State methods
	public virtual void ResetAnimationTrigger( string strTriggerName )
	{
		if( kAnimator != null )
		{
			kAnimator.ResetTrigger( strTriggerName );
		}
	}

	public virtual float GetAnimationSpeed()
	{
		if( kAnimator == null )
		{
			return 0;
		}
		return kAnimator.speed;
	}

	public virtual float GetCurrentAnimationLength()
	{
		if( kAnimator == null )
		{
			return 0;
		}
		// Reads layer 0 only.
		return kAnimator.GetCurrentAnimatorStateInfo( 0 ).length;
	}

	public virtual bool CheckAnimationState( int iLayerIndex, string strAnimStateName )
	{
		if( kAnimator == null )
		{
			return false;
		}

		return kAnimator.GetCurrentAnimatorStateInfo( iLayerIndex ).IsName( strAnimStateName );
	}

	public virtual void SetAnimationState( int iLayerIndex, string strAnimStateName, Action<string> kFinishCallback = null )
	{
		SetInitiateAnimState( iLayerIndex, strAnimStateName, kFinishCallback );
	}

	/// <summary>
	/// Only records the expected state for `UpdateAnimationState` to watch; it does not change the
	/// Animator. Any earlier request for the same layer is dropped along with its callback.
	/// </summary>
	protected virtual void SetInitiateAnimState( int iLayerIndex, string strAnimStateName, Action<string> kFinishCallback = null )
	{
		List<KeyValuePair<int, InitiateAnimState>> _ltFoundKeyValue = ltInitiatedAnimState.FindAll(
					delegate( KeyValuePair<int, InitiateAnimState> x ) {
						return x.Key == iLayerIndex;
					} );
		foreach( KeyValuePair<int, InitiateAnimState> FoundKeyValue in _ltFoundKeyValue.ToArray() )
		{
			ltInitiatedAnimState.Remove( FoundKeyValue );
		}

		ltInitiatedAnimState.Add( new KeyValuePair<int  , InitiateAnimState>( iLayerIndex, new InitiateAnimState( iLayerIndex, 0.0f, strAnimStateName, kFinishCallback ) ) );
	}

	public virtual void ClearInitiateAnimState()
	{
		ltInitiatedAnimState.Clear();
	}

	public virtual void SetAnimationSpeed( float fSpeed )
	{
		if( kAnimator != null )
		{
			kAnimator.speed = fSpeed;
			// Setting a fixed speed cancels any pending ease-out.
			fAnimEaseRemainTime = 0.0f;
		}
	}

	/// <summary>
	/// For example, (0.5, 1, 2) plays at half speed for two seconds, after which
	/// `UpdateFadeAnimSpeed` sets the speed to 1.
	/// </summary>
	public virtual void SetAnimationSpeed( float fEaseInSpeed, float fEaseOutSpeed, float fDelayTime )
	{
		if( kAnimator != null )
		{
			kAnimator.speed = fEaseInSpeed;
			fAnimEaseOutSpeed = fEaseOutSpeed;
			fAnimEaseRemainTime = fDelayTime;
		}
	}

	public virtual void UpdateFadeAnimSpeed()
	{
		if( fAnimEaseRemainTime > 0.0f )
		{
			// The clamp keeps the remaining time from going below zero.
			fAnimEaseRemainTime = Mathf.Clamp( fAnimEaseRemainTime - Time.deltaTime, 0.0f, fAnimEaseRemainTime );
			if( fAnimEaseRemainTime <= 0.0f )
			{
				if( kAnimator != null )
				{
					kAnimator.speed = fAnimEaseOutSpeed;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first request that matches both the layer and the state name.
	/// </summary>
	public virtual InitiateAnimState GetInitiatedAnimState( int iLayerIndex, string strAnimStateName )
	{
		int _iFoundIndex = ltInitiatedAnimState.FindIndex(
			delegate( KeyValuePair<int, InitiateAnimState > x ) {
				return x.Key == iLayerIndex && x.Value.strAnimStateName == strAnimStateName;
			} );
		if( _iFoundIndex < 0 )
		{
			return null;
		}
		return ltInitiatedAnimState[_iFoundIndex].Value;
	}

	public virtual void UpdateAnimationState()
	{
		if( kAnimator != null )
		{
			// Callbacks are collected and run only after the list has been pruned, so a callback
			// that calls `SetAnimationState` adds to a settled list.
			List<Action<string>> kInvokeActionCallbacks = new List<Action<string>>();
			foreach( KeyValuePair<int, InitiateAnimState> CurFindValue in ltInitiatedAnimState.ToArray() )
			{
				InitiateAnimState kInitAnimState = CurFindValue.Value;

				if( kInitAnimState == null ) continue;

				AnimatorStateInfo _kCurStateInfo = kAnimator.GetCurrentAnimatorStateInfo( kInitAnimState.iLayerIndex );
				// The handler runs on each frame the Animator is not in the requested state, both
				// while waiting to enter it and after leaving it. It receives the current state's
				// info.
				if( _kCurStateInfo.nameHash != kInitAnimState.iHashNum )
				{
					AnimationStateHandler kAnimStateHandler = GetAnimationStateHandler( kInitAnimState.iLayerIndex, kInitAnimState.strAnimStateName );
					if( kAnimStateHandler != null )
					{
						kAnimStateHandler.Invoke( kAnimator.GetCurrentAnimatorStateInfo( kInitAnimState.iLayerIndex ) );
					}
				}

				if( kInitAnimState.kEventCallback != null )
				{
					if( !kInitAnimState.bEnteredState && _kCurStateInfo.nameHash == kInitAnimState.iHashNum )
					{
						kInitAnimState.bEnteredState = true;
					}

					// A request finishes when its state has been entered and then left, or when it
					// is still in the state with `normalizedTime` at or past 1, e.g. 1.02.
					if( ( kInitAnimState.bEnteredState && _kCurStateInfo.nameHash != kInitAnimState.iHashNum ) || ( _kCurStateInfo.normalizedTime >= 1.0f && _kCurStateInfo.nameHash == kInitAnimState.iHashNum ) )
					{
						kInvokeActionCallbacks.Add( kInitAnimState.kEventCallback );
						kInitAnimState.kEventCallback = null;
					}
				}
			}

			// Drops both fired requests and requests made without a callback, so a request without
			// a callback lasts for a single update.
			ltInitiatedAnimState.RemoveAll( delegate( KeyValuePair<int, InitiateAnimState > x ) { return ( x.Value.kEventCallback == null ); } );

			foreach( Action<string> kActionCallback in kInvokeActionCallbacks.ToArray() )
			{
				// Each fired callback receives the same enum name string.
				kActionCallback( EnumUtility.GetEnumNameByType<Controller.AnimationEvent>( Controller.AnimationEvent.Event_AnimWasFinished ) );
			}
		}
	}
	#endregion

	#region Animation State Handler methods
	// Layer 0
	public virtual void OnAnimState_Idle( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	/// <summary>
	/// These base handlers are empty; subclasses override them to react to each registered state.
	/// </summary>
	public virtual void OnAnimState_Walk( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	public virtual void OnAnimState_Run( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	public virtual void OnAnimState_Damage( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	public virtual void OnAnimState_Stun( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	public virtual void OnAnimState_Attack( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	public virtual void OnAnimState_Die( AnimatorStateInfo kCurrentStateInfo )
	{
	}

	public virtual void OnAnimState_Direction( AnimatorStateInfo kCurrentStateInfo )
	{
	}
	#endregion
}
