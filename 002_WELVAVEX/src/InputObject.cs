using UnityEngine;

//GameObject에 종속시킴 - 모델링 Object(몬스터 등) 
public class InputObject : MonoBehaviour, IInputObject
{
	/// <summary>
	/// Drag receives the raw pointer delta of the event.
	/// </summary>
	public delegate void _OnDrag(GameObject go, Vector2 deltaMove);

	public System.Action<GameObject> OnClick;
	public _OnDrag OnDrag;
	
	//스크린상에서만 판단 하므로 생성시 WorldCam으로부터 가장 가까운 놈이 클릭됨.

	public void InputEvent( POINTER_INFO ptr)
	{
		// Click fires only when a handler is set and the event is a CLICK.
		if (OnClick != null)
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.CLICK)
		{
			OnClick(this.gameObject);
		}
		// Drag is checked separately, so one event can fire both click and drag. Deltas under 1
		// pixel are dropped.
		if( OnDrag != null)
		if(ptr.mouseOrTouch.delta.magnitude >= 1 )
		{
			OnDrag( this.gameObject, ptr.mouseOrTouch.delta);			
		}
	}
		
	public void LongClick( bool Click )
	{

	}
}
