using System.Collections.Generic;

/// <summary>
/// Drives one possessed pawn through named control states (the counterpart of Pawn's own states).
/// OnInitialize registers the states; OnPossess takes the pawn and enters the default state, so
/// states may rely on the pawn when they are entered. State names are the state class names.
/// </summary>
public class Controller
{
	public enum AnimationEvent
	{
		Event_AnimWasFinished,
	}

	public Dictionary<string, ControlState> dicControlStates = new Dictionary<string, ControlState>();
	public ControlState kCurrentState = null;
	public Pawn kPossesedPawn = null;

	public Controller()
	{
	}

	public virtual void OnInitialize()
	{
		OnInitStates();
	}

	public virtual void OnInitStates()
	{
	}

	public virtual void OnInitDefaultState()
	{
	}

	public virtual void OnPossess(Pawn kPossessPawn)
	{
		kPossesedPawn = kPossessPawn;
		if (kPossesedPawn != null)
			kPossesedPawn.OnPossessed(this);

		OnInitDefaultState();
	}

	public virtual Pawn GetPossessePawn()
	{
		return kPossesedPawn;
	}

	/// <summary>
	/// Registering a state class again replaces the earlier instance.
	/// </summary>
	public virtual bool RegisterControlState<T>() where T : ControlState, new()
	{
		string strStateName = typeof(T).ToString();
		if (dicControlStates.ContainsKey(strStateName))
			dicControlStates.Remove(strStateName);

		T kState = new T();
		kState.kController = this;
		kState.OnInitialize();
		dicControlStates.Add(strStateName, kState);
		return true;
	}

	public virtual ControlState GetControlState(string strStateName)
	{
		ControlState kState = null;
		if (string.IsNullOrEmpty(strStateName) || !dicControlStates.TryGetValue(strStateName, out kState))
			return null;
		return kState;
	}

	public virtual ControlState GetCurrentState()
	{
		return kCurrentState;
	}

	public virtual bool ValidateSetStateCondition(string strStateName, bool bForceState)
	{
		return true;
	}

	/// <summary>
	/// Leaves the current state and enters the named one. The current state is entered again
	/// only when forced; an unknown name or a refused condition changes nothing.
	/// </summary>
	public virtual void SetControlState(string strStateName, bool bForceState)
	{
		ControlState kNewState = GetControlState(strStateName);
		if (kNewState == null || !ValidateSetStateCondition(strStateName, bForceState))
			return;
		if (kCurrentState == kNewState && !bForceState)
			return;

		if (kCurrentState != null)
		{
			kCurrentState.OnLeaveState();
			OnLeaveState(kCurrentState);
		}

		kCurrentState = kNewState;
		kCurrentState.OnEnterState();
		OnEnterState(kCurrentState);
	}

	public virtual void OnEnterState(ControlState kControlState)
	{
	}

	public virtual void OnLeaveState(ControlState kControlState)
	{
	}

	/// <summary>
	/// Called each frame by the team that owns the controller.
	/// </summary>
	public virtual void OnUpdate()
	{
		if (kCurrentState != null)
			kCurrentState.OnUpdateState();
	}

	public virtual void OnAnimationEvent(string strEventName)
	{
		if (kCurrentState != null)
			kCurrentState.OnAnimationEvent(strEventName);
	}
}
