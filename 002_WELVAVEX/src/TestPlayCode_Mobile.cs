/*
 * Waits three seconds, then starts the MobileMoviePlayer on the same GameObject if one exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestPlayCode_Mobile : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(3.0f);

		MobileMoviePlayer kMoviePlayer = GetComponent<MobileMoviePlayer>();
		if(kMoviePlayer != null)
			kMoviePlayer.PlayMovie();
	}	
}
