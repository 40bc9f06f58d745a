/*
 * Component holding only a delay, a time and an animation curve.
 */
using UnityEngine;

public class CameraDirection : MonoBehaviour {

	public float delay;
	public float time;
	public AnimationCurve animationCurve;
	
}
