/*
 * A tab that forwards focus changes from UITabGroup to optional FocusOnDelegate and
 * FocusOffDelegate callbacks, passing itself; with no callback set, nothing happens.
 */
using UnityEngine;

public class UITabbase : MonoBehaviour {
	public UITabGroup TabGroup;
	public delegate void FocusDelegate(UITabbase Tab);
	public FocusDelegate FocusOnDelegate;
	public FocusDelegate FocusOffDelegate;
	public void FocusOn()
	{
        if (FocusOnDelegate != null)
        {
            FocusOnDelegate(this);
        }
	}
	
	public void FocusOff()
	{
        if (FocusOffDelegate != null)
        {
            FocusOffDelegate(this);
        }
	}

}
