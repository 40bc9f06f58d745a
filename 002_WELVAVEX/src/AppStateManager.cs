/*
 * Tracks the current application state and its StateBase component, and queues parameters for
 * states that have not started yet. Callers reserve parameters with SetReserve. When a state
 * component awakes it registers itself through SetCurrentState, and on start it pops its
 * parameters once and passes them to OnEnter.
 */
using UnityEngine;

using System.Collections.Generic;

public class AppStateManager
{
	public enum APP_STATE
	{
		/// <summary>
		/// StateBase parses its concrete class name into this enum, so every state class name must
		/// match a member exactly.
		/// </summary>
		APP_STATE_NONE = -1,
		APP_STATE_START = 0,
		APP_STATE_LOGO,
		APP_STATE_LOADING,
		APP_STATE_INTRO,
		APP_STATE_LOGIN,
		APP_STATE_LOBBY,
		APP_STATE_GAMELOADING,
		APP_STATE_GAME,
		APP_STATE_RESULT,
		APP_STATE_RESTART,
		APP_STATE_EMPTY,
		APP_STATE_MAX
	}

	[HideInInspector]
	public StateBase stateBase = null;
	[HideInInspector]
	public APP_STATE appState = APP_STATE.APP_STATE_NONE;

	public Dictionary<APP_STATE, List<object>> StateReserveParameters = new Dictionary<APP_STATE, List<object>>();

	public void SetReserve(APP_STATE reserveState, params object[] parameters)
	{
		if(!StateReserveParameters.ContainsKey(reserveState))
			StateReserveParameters.Add(reserveState, new List<object>());

		// Reserving the same state again appends to the existing list rather than replacing it;
		// for example, {a} followed by {b, c} yields {a, b, c}.
		StateReserveParameters[reserveState].AddRange(parameters);
	}

	/// <summary>
	/// Returns a copy and removes the entry, so each set of parameters is consumed only once. A
	/// state with nothing reserved gets an empty array, not null.
	/// </summary>
	public object[] PopReserveParameters(APP_STATE reserveState)
	{
		var paramList = new List<object>();

		if(StateReserveParameters.ContainsKey(reserveState))
		{
			paramList.AddRange(StateReserveParameters[reserveState].ToArray());
			StateReserveParameters.Remove(reserveState);
		}

		return paramList.ToArray();
	}

	public void SetCurrentState(APP_STATE fromAppState, StateBase fromAppStateBase)
	{
		appState = fromAppState;
		stateBase = fromAppStateBase;
	}

	public APP_STATE GetAppState()
	{
		return appState;
	}

	public StateBase GetAppStateBase()
	{
		return stateBase;
	}
}
