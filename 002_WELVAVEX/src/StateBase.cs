/*
 * Base component for app states. Awake parses the concrete class name into an APP_STATE and
 * registers as current. Start pops that state's reserved parameters into OnEnter, then optionally
 * loads the next-scene panel. OnDestroy calls OnExit.
 */
using UnityEngine;

using System;

public class StateBase : MonoBehaviour
{
	public int CurrentLoadingObjectCount;
	public int TotalLoadingObjectCount;
	public bool StateLoadSavePanel = true;

    public virtual void Awake()
    {
		// Enum.Parse throws if the subclass name is not an APP_STATE member.
		Singleton<GameManager>.instance.AppStateManager.SetCurrentState((AppStateManager.APP_STATE)Enum.Parse(typeof(AppStateManager.APP_STATE), GetType().Name), this);
    }

    void Start()
    {
        OnEnter(Singleton<GameManager>.instance.AppStateManager.PopReserveParameters((AppStateManager.APP_STATE)Enum.Parse(typeof(AppStateManager.APP_STATE), GetType().Name)));

		// Subclasses can set this false to skip the next-scene panel.
		if(StateLoadSavePanel)
			Singleton<GameManager>.instance.UIManager.LoadNextScenePanel();
    }

    void OnDestroy()
    {
        OnExit();
    }

    public virtual void Notify(string FuncName)
    {
    }

    public virtual object ReturnNotify(string FuncName)
    {
        return null;
    }

    public virtual void OnEnter(object[] ReserveParameters)
    {
    }

    public virtual void OnExit()
    {

    }
}
