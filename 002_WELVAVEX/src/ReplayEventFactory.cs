/*
 * Creates new replay receivers and emitters; callers must still call Initialize on each before
 * use.
 */
using UnityEngine;

public class ReplayEventFactory : SequentialEventFactory
{
	public ReplayEventFactory()
		: base()
	{ }

	public virtual ReplayEventReceiver CreateReplayEventReceiver()
	{
		return new ReplayEventReceiver();
	}

	public virtual ReplayEventEmitter CreateReplayEventEmitter()
	{
		return new ReplayEventEmitter();
	}

	public virtual ReplayEvent CreateReplayEvent(ReplayEvent.EventType enEventType)
	{
		return null;
	}
}
