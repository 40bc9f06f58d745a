/*
 * Abstract emitter base whose Initialize hook does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class SequentialEventEmitter
{
	protected SequentialEventEmitter()
	{ }

	// 초기화...
	public virtual void Initialize()
	{ }
}
