using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the coroutines handed to it one after another on a hidden object that outlives scene
/// loads; one started while another runs waits for it.
/// </summary>
public class SequentialCoroutine : MonoBehaviour
{
	private static SequentialCoroutine kInstance = null;

	private Queue<IEnumerator> qCoroutines = new Queue<IEnumerator>();
	private bool bRunning = false;

	public static void DoCoroutine(IEnumerator kCoroutine)
	{
		if (kInstance == null)
		{
			GameObject kObject = new GameObject("SequentialCoroutine");
			DontDestroyOnLoad(kObject);
			kInstance = kObject.AddComponent<SequentialCoroutine>();
		}

		kInstance.qCoroutines.Enqueue(kCoroutine);
		if (!kInstance.bRunning)
			kInstance.StartCoroutine(kInstance.Coroutine_RunSequence());
	}

	private IEnumerator Coroutine_RunSequence()
	{
		bRunning = true;
		while (qCoroutines.Count > 0)
			yield return StartCoroutine(qCoroutines.Dequeue());
		bRunning = false;
	}
}
