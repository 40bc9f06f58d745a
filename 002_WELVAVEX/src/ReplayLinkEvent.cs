/*
 * Groups replay events into ordered lists under string keys, in three shapes: ReplayLinkEvent (one
 * key and its list), ReplayLinkEventSet (a list of those) and ReplayEventBundle (a dictionary from
 * key to list). Both the set and the bundle can be built from a dictionary of SequentialEvent
 * lists, and the bundle can also be built from a set, sharing that set's lists. The bundle looks
 * up a list by integer link index, stored as a decimal string key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;


public class ReplayLinkEvent
{
	public string strEventKey;
	public List<ReplayEvent> ltEventRegistry = new List<ReplayEvent>();
	public ReplayLinkEvent()
	{

	}
	
	public ReplayLinkEvent(string _strEventKey, List<ReplayEvent> _ltEventRegistry)
	{
		strEventKey = _strEventKey;
		// The caller's list itself is stored, so later changes to it show up here.
		ltEventRegistry = _ltEventRegistry;
	}

	public void AddLinkEvent(ReplayEvent kLinkEvent)
	{
		ltEventRegistry.Add(kLinkEvent);
	}


	public ReplayEvent GetLinkEvent(int iEventIndex)
	{
		// An index past the end returns null; a negative index throws ArgumentOutOfRangeException.
		if(ltEventRegistry.Count <= iEventIndex)
		{
			return null;
		}

		return ltEventRegistry[iEventIndex];
	}
}


public class ReplayLinkEventSet
{
	public List<ReplayLinkEvent> ltLinkEvents = new List<ReplayLinkEvent>();


	public ReplayLinkEventSet()
	{

	}

	public ReplayLinkEventSet(Dictionary<string, List<SequentialEvent>> dicReplayEvents)
	{
		IDictionaryEnumerator iter = (IDictionaryEnumerator)dicReplayEvents.GetEnumerator();
		while (iter.MoveNext())
		{
			List<ReplayEvent> ltReplayEvent = new List<ReplayEvent>();

			foreach(SequentialEvent sqEvent in (iter.Value as List<SequentialEvent>).ToArray())
			{
				// The 'as' cast turns any SequentialEvent that is not a ReplayEvent into a null
				// entry, so positions are kept.
				ltReplayEvent.Add(sqEvent as ReplayEvent);
			}
			
			ltLinkEvents.Add(new ReplayLinkEvent(iter.Key.ToString(), ltReplayEvent));
		}
	}

	public void AddLinkEvents(ReplayLinkEvent kLinkEvent)
	{
		ltLinkEvents.Add(kLinkEvent);
	}

	public ReplayLinkEvent GetLinkEventsByKey(string strEventKey)
	{
		// Returns the first link with that key, or null if none has it.
		return ltLinkEvents.Find(x => x.strEventKey == strEventKey);
	}

	public string[] GetEventKeysToArray()
	{
		List<string> ltStrKey = new List<string>();

		foreach(ReplayLinkEvent kLinkEvent in ltLinkEvents.ToArray())
		{
			ltStrKey.Add(kLinkEvent.strEventKey);
		}

		return ltStrKey.ToArray();
	}
}

public class ReplayEventBundle
{
	protected Dictionary<string, List<ReplayEvent>> dicReplayEventRegistry = new Dictionary<string, List<ReplayEvent>>();


	public ReplayEventBundle()
	{

	}

	public ReplayEventBundle(Dictionary<string, List<ReplayEvent>> dicReplayEvents)
	{
		dicReplayEventRegistry = dicReplayEvents;
	}


	public ReplayEventBundle(Dictionary<string, List<SequentialEvent>> dicReplayEvents)
	{
		IDictionaryEnumerator iter = (IDictionaryEnumerator)dicReplayEvents.GetEnumerator();
		while (iter.MoveNext())
		{
			List<ReplayEvent> ltReplayEvent = new List<ReplayEvent>();

			foreach (SequentialEvent sqEvent in (iter.Value as List<SequentialEvent>).ToArray())
			{
				ltReplayEvent.Add(sqEvent as ReplayEvent);
			}

			dicReplayEventRegistry.Add(iter.Key.ToString(), ltReplayEvent);
		}
	}


	public ReplayEventBundle(ReplayLinkEventSet kReplayEventSet)
	{
		dicReplayEventRegistry.Clear();

		string[] arrStrLinkKeys = kReplayEventSet.GetEventKeysToArray();

		foreach(string strKey in arrStrLinkKeys)
		{
			// If a key appears twice, both lookups return the first link, and the second Add
			// throws ArgumentException.
			ReplayLinkEvent kLinkEvent = kReplayEventSet.GetLinkEventsByKey(strKey);
			if (kLinkEvent == null)
			{
				continue;
			}

			// The registry holds the link's own list, so the bundle and the set share the same
			// events.
			dicReplayEventRegistry.Add(strKey, kLinkEvent.ltEventRegistry);
		}
	}


	public ReplayEvent[] GetEventsToArrayByLinkIndex(int iLinkIndex)
	{
		List<ReplayEvent> ltSequentialEvents = null;
	
		// The key is the index written as a string, so 3 looks up "3"; a missing key returns null.
		if(!dicReplayEventRegistry.TryGetValue(iLinkIndex.ToString(), out ltSequentialEvents))
		{
			return null;
		}

		return GetEventsToArrayByType<ReplayEvent>(ltSequentialEvents.ToArray());
	}

	public virtual T[] GetEventsToArrayByType<T>(ReplayEvent[] arrSequentialEvents)
	{
		List<T> ltTypedValue = new List<T>();

		foreach(SequentialEvent kEvent in arrSequentialEvents)
		{
			// Each event is cast through object; an element that is not a T throws
			// InvalidCastException.
			ltTypedValue.Add((T)(object)kEvent);
		}

		return ltTypedValue.ToArray();
	}


	public int[] GetEventKeys()
	{
		List<int> ltKeys = new List<int>();

		IDictionaryEnumerator iter = (IDictionaryEnumerator)dicReplayEventRegistry.GetEnumerator();

		while (iter.MoveNext())
		{
			// Keys must parse as integers, so "12" gives 12, while a non-numeric key throws
			// FormatException.
			ltKeys.Add(Convert.ToInt32(iter.Key));
		}
		
		return ltKeys.ToArray();
	}

	public int GetLinkCount()
	{
		return dicReplayEventRegistry.Count;
	}

}
