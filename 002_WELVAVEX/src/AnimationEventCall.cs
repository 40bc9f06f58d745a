/*
 * Relays each event name passed to CallEvent to the assigned CallBack, if there is one.
 */
using UnityEngine;
using System;

public class AnimationEventCall : MonoBehaviour 
{
	public System.Action<string> CallBack;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	public void CallEvent(string EventName)
	{
		if(CallBack != null)
		{
            CallBack(EventName);
		}
	}
}
