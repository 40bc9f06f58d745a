/*
 * Base for inventory tabs, where Set and UpdateList are empty hooks for subclasses.
 */
using UnityEngine;

public class InvenTabBase : BaseUIObject
{
	public virtual void Set(object data) {}
	protected virtual void UpdateList(bool IsResetClipping = false) {}
}
