// Stands in for the Unity engine: keyboard, mouse and touch input. The host presses keys; there is no touch screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		KeypadEnter = 271,
		F5 = 286,
		LeftControl = 306
	}

	public enum TouchPhase
	{
		Moved = 1
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Keys pressed for the coming frame (set by the host, cleared after the frame).
		internal static readonly HashSet<KeyCode> s_setKeysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return s_setKeysDown.Contains(key);
		}

		// A host key press is a tap: down and up within the same frame.
		public static bool GetKeyUp(KeyCode key)
		{
			return s_setKeysDown.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			return new Touch();
		}
	}
}
