/*
 * Start only waits three seconds as a coroutine, then ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestPlayCode_Web : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(3.0f);
	}	
}
