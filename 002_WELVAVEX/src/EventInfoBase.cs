/*
 * Shared base for the event info panels. Set stores the event item in a protected field that
 * subclasses read later, and Start is overridden to do nothing.
 */
using UnityEngine;
using static WELVAVEX.Event;

public class EventInfoBase : BaseUIObject {
	protected Item eventItem;
	public override void Start() {
		
	}
	
	public virtual void Init() {		
	}
	
	public virtual void Set( Item eventItem ) {
		this.eventItem = eventItem;
	}
}
