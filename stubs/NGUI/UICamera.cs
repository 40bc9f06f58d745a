// Stand-in for NGUI's UICamera: the input side of the UI. The touch state that handlers read is
// kept here, and Click delivers a tap to an object (press, release, then the click unless a
// press handler cancelled it) when the object can take input: its layer is in an event mask of
// the UI cameras, and it is not a disabled button or behind a disabled collider. Drag moves the
// touch between press and release (no click then). A touch at a screen point meets no widget
// (widgets have no place on the screen here) and goes to fallThrough.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public enum ControlScheme
	{
		Mouse,
		Touch,
		Controller,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject last;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static Vector3 lastWorldPosition = Vector3.zero;

	static Camera sCamera;
	static readonly MouseOrTouch sMouse = new MouseOrTouch();
	static readonly MouseOrTouch sTouch = new MouseOrTouch();

	public int eventReceiverMask = -1;

	// The object that gets the touches no widget takes.
	public static GameObject fallThrough;

	// The camera of the first UI camera object.
	public static Camera currentCamera
	{
		get
		{
			if (sCamera == null)
			{
				foreach (UICamera c in FindObjectsOfType<UICamera>())
				{
					sCamera = c.GetComponent<Camera>();
					if (sCamera != null)
					{
						break;
					}
				}
			}
			return sCamera;
		}
	}

	public static MouseOrTouch GetMouse(int button)
	{
		return sMouse;
	}

	public static MouseOrTouch GetTouch(int id)
	{
		return sTouch;
	}

	public static bool IsPressed(GameObject go)
	{
		return go != null && (sMouse.pressed == go || sTouch.pressed == go || currentTouch.pressed == go);
	}

	// Press (true) or release (true) of the current touch on its pressed object; a release over
	// the same object is also a click unless the notification was cancelled.
	public void ProcessTouch(bool pressed, bool released)
	{
		Process(pressed, released);
	}

	static void Process(bool pressed, bool released)
	{
		GameObject go = currentTouch.pressed;
		if (go == null)
		{
			return;
		}
		if (pressed)
		{
			currentTouch.current = go;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		if (released)
		{
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (currentTouch.clickNotification != ClickNotification.None && currentTouch.current == go)
			{
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			currentTouch.pressed = null;
		}
	}

	// A tap on go, as the touch screen delivers it; false when go cannot take input.
	public static bool Click(GameObject go)
	{
		return Drag(go, Vector2.zero);
	}

	// A press on go, a drag by delta (none: a tap) and the release; false when go cannot take input.
	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (go == null || !go.activeInHierarchy || !TakesInput(go))
		{
			return false;
		}
		Touch(go, Vector2.zero, delta);
		return true;
	}

	// A touch at a screen point, dragged by delta; false when nothing takes it.
	public static bool Touch(Vector2 pos, Vector2 delta)
	{
		if (fallThrough == null)
		{
			return false;
		}
		Touch(fallThrough, pos, delta);
		return true;
	}

	static void Touch(GameObject go, Vector2 pos, Vector2 delta)
	{
		currentTouch = new MouseOrTouch();
		currentTouchID = 0;
		currentTouch.pos = pos;
		currentTouch.pressed = go;
		Process(true, false);
		if (delta != Vector2.zero)
		{
			currentTouch.clickNotification = ClickNotification.None;
			currentTouch.delta = currentTouch.totalDelta = delta;
			currentTouch.pos += delta;
			go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
			currentTouch.delta = Vector2.zero;
			go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		}
		Process(false, true);
		currentTouch.current = null;
	}

	static bool TakesInput(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
		{
			return false;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled)
		{
			return false;
		}
		bool bAnyCamera = false;
		foreach (UICamera c in FindObjectsOfType<UICamera>())
		{
			bAnyCamera = true;
			if ((c.eventReceiverMask & (1 << go.layer)) != 0)
			{
				return true;
			}
		}
		return !bAnyCamera;
	}
}
