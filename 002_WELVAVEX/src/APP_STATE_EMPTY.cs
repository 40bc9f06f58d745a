/*
 * On entry, frees memory through garbage collection and asset unloading, then loads the scene
 * named by the optional first parameter.
 */
using System;
using UnityEngine;

public class APP_STATE_EMPTY : StateBase
{
	public override void OnEnter(params object[] ReserveParameters)
	{
		base.OnEnter(ReserveParameters);
		GC.Collect();
		Resources.UnloadUnusedAssets();
		if (ReserveParameters.Length > 0)
		{
			string text = (string)ReserveParameters[0];
			Application.LoadLevel(text);
		}
	}
}
