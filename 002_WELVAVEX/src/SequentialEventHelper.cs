/*
 * Stores events by string key. SequentialEventReceiver keeps one list per key. AddEvent creates
 * the list on first use, copies the key into the arguments, lets SetEventArguments fill in the
 * event, and then appends it, so each list keeps insertion order. Lookups return null for unknown
 * keys.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SequentialEventArgs
{
	public string strEventKey;

	protected SequentialEventArgs()
	{ }
}

public abstract class SequentialEventReceiver
{
	public Dictionary<string, List<SequentialEvent>> dicSequentialEvents = new Dictionary<string, List<SequentialEvent>>();	// <이벤트 키, 이벤트 입력 시간 벡터>

	protected SequentialEventReceiver()
	{ }

	public virtual void Initialize() {
	}

	public virtual void AddEvent(string strEventKey, SequentialEvent kSequentialEvent, SequentialEventArgs kEventArgs = null)
	{
		List<SequentialEvent> ltSequentialEvents = null;
		if(dicSequentialEvents.TryGetValue(strEventKey, out ltSequentialEvents) == false) {
			ltSequentialEvents = new List<SequentialEvent>();
			dicSequentialEvents.Add(strEventKey, ltSequentialEvents);
		}
		// Null arguments still reach SetEventArguments, so overrides must handle null;
		// ReplayEventReceiver returns early on null.
		if(kEventArgs != null)
			kEventArgs.strEventKey = strEventKey;
		SetEventArguments(kSequentialEvent, kEventArgs);
		// The event is appended even when SetEventArguments returns early.
		ltSequentialEvents.Add(kSequentialEvent);
	}
	public virtual void SetEventArguments(SequentialEvent kSequentialEvent, SequentialEventArgs kEventArgs)
	{ }
	
	public virtual int GetEventsKeyCount()
	{
		return dicSequentialEvents.Count;
	}
	public virtual SequentialEvent[] GetEventsToArrayByKey(string strEventKey)
	{
		List<SequentialEvent> ltSequentialEvents = null;
		if(dicSequentialEvents.TryGetValue(strEventKey, out ltSequentialEvents) == false)
			return null;
		return dicSequentialEvents[strEventKey].ToArray();
	}
	public virtual SequentialEvent GetEventBySubIndex(string strEventKey, int iSubIndex)
	{
		List<SequentialEvent> ltSequentialEvents = null;
		if(dicSequentialEvents.TryGetValue(strEventKey, out ltSequentialEvents) == false)
			return null;
		// An index at or past the count returns null, while a negative index throws.
		return (dicSequentialEvents[strEventKey].Count <= iSubIndex) ? null : dicSequentialEvents[strEventKey][iSubIndex];
	}
	public virtual Dictionary<string, List<SequentialEvent>> GetEventRegistry()
	{
		// The live dictionary is returned, so changes made by the caller affect this receiver.
		return dicSequentialEvents;
	}
}
