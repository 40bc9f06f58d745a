/*
 * Abstract base for event factories; it declares only a protected constructor.
 */
using UnityEngine;

public abstract class SequentialEventFactory
{
	protected SequentialEventFactory()
	{ }
}
