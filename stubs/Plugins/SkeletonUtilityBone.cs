// Stand-in for the Spine Unity runtime's SkeletonUtilityBone: a component naming the bone its
// object follows.
using UnityEngine;

public class SkeletonUtilityBone : MonoBehaviour
{
	public string boneName;
}
