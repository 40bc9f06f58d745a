// Stand-in for NGUI's RealTime: the time between frames regardless of Time.timeScale, read from
// the engine's real-time clock once per frame (averaged over the frames since the last reading).
using UnityEngine;

public static class RealTime
{
	static int sFrame = -1;
	static float sLast;
	static float sDelta;

	public static float deltaTime
	{
		get
		{
			if (sFrame != Time.frameCount)
			{
				float fNow = Time.realtimeSinceStartup;
				int iFrames = Time.frameCount - sFrame;
				sDelta = sFrame < 0 || iFrames <= 0 ? 0f : Mathf.Max(0f, fNow - sLast) / iFrames;
				sLast = fNow;
				sFrame = Time.frameCount;
			}
			return sDelta;
		}
	}
}
