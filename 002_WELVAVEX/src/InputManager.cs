using UnityEngine;

/// <summary>
/// Input component of the lobby state object; the lobby points GameCamera at the current main
/// camera whenever it shows a group. It takes the touches that no UI widget takes and hands each
/// to the IInputObject of the collider that GameCamera sees under the press: press, drags,
/// release and click all go to that object.
/// </summary>
public class InputManager : MonoBehaviour
{
	public Camera GameCamera;

	IInputObject kPressed;
	RaycastHit kPressedHit;

	void OnEnable()
	{
		UICamera.fallThrough = gameObject;
	}

	void OnDisable()
	{
		if (UICamera.fallThrough == gameObject)
			UICamera.fallThrough = null;
	}

	void OnPress(bool bPressed)
	{
		if (bPressed)
		{
			kPressed = null;
			if (GameCamera != null && Physics.Raycast(GameCamera.ScreenPointToRay(UICamera.currentTouch.pos), out kPressedHit))
				kPressed = kPressedHit.collider.GetComponent(typeof(IInputObject)) as IInputObject;
		}
		Send(bPressed ? POINTER_INFO.INPUT_EVENT.PRESS : POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	void OnClick()
	{
		Send(POINTER_INFO.INPUT_EVENT.CLICK);
	}

	void OnDrag(Vector2 vDelta)
	{
		Send(POINTER_INFO.INPUT_EVENT.DRAG);
	}

	void Send(POINTER_INFO.INPUT_EVENT evt)
	{
		if (kPressed == null)
			return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.mouseOrTouch = UICamera.currentTouch;
		ptr.evt = evt;
		ptr.ray = GameCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		ptr.hitInfo = kPressedHit;
		kPressed.InputEvent(ptr);
	}
}
