/*
 * Holds the source objects that AnimationView scans for LDPawn components.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationViewSources : MonoBehaviour 
{
	// 캐릭터 소스들
	public List<GameObject> ltViewSources = new List<GameObject>();
}
