/*
 * Holds one Inspector-assigned target object reference and has no behaviour of its own.
 */
using UnityEngine;

public class AnimationConverter : MonoBehaviour 
{
	public GameObject TargetObject;
}
