/*
 * Declares input plumbing. IInputObject receives POINTER_INFO events and a long-click flag, and
 * PointerNonUIHitInfo carries the same struct. POINTER_INFO bundles a UICamera touch, an event
 * kind, a ray and its raycast hit.
 */
using UnityEngine;

public interface IInputObject
{
    void InputEvent(POINTER_INFO ptr);
	void LongClick( bool Click );
}

public struct INDICATOR_TYPE
{
    public const int INPUT_ANI = 0;
    public const int INPUT = 1;
    public const int INPUT_ANI_BACK = 2;
    public const int NONE_INDICATOR = 3;
    public const int INPUT_ANI_FAST = 4;
}

public struct TIMEef
{
    public const float PressDelay = 0.6f;
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT
    {
        /// <summary>
        /// Zero, so a default POINTER_INFO reports no change.
        /// </summary>
        NO_CHANGE = 0,
        PRESS,
        RELEASE, 
        CLICK,
        DOUBLECLICK,
        DRAG
    }
    
    public UICamera.MouseOrTouch mouseOrTouch;
    public INPUT_EVENT evt;

    public Ray ray;
    public RaycastHit hitInfo;
}

public delegate void PointerNonUIHitInfo(POINTER_INFO ptr);
