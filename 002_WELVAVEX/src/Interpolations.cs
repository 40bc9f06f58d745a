using UnityEngine;

/// <summary>
/// Easing curves between two values; fFactor runs from 0 (start) to 1 (end).
/// </summary>
public static class Interpolations
{
	public enum EaseType
	{
		easeInOutQuad,
		easeInOutCubic,
		easeInOutQuart,
		easeInOutQuint,
		easeInOutSine,
		easeInOutExpo,
	}

	public static float ProcessEasyMethod(EaseType enEaseType, float fStart, float fEnd, float fFactor)
	{
		float t = Mathf.Clamp01(fFactor);
		float fEased;
		switch (enEaseType)
		{
			case EaseType.easeInOutCubic:
				fEased = EaseInOutPower(t, 3);
				break;
			case EaseType.easeInOutQuart:
				fEased = EaseInOutPower(t, 4);
				break;
			case EaseType.easeInOutQuint:
				fEased = EaseInOutPower(t, 5);
				break;
			case EaseType.easeInOutSine:
				fEased = 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
				break;
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
					fEased = t;
				else if (t < 0.5f)
					fEased = 0.5f * Mathf.Pow(2f, 20f * t - 10f);
				else
					fEased = 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
				break;
			default:
				fEased = EaseInOutPower(t, 2);
				break;
		}
		return fStart + (fEnd - fStart) * fEased;
	}

	// Accelerates with t^n up to the middle, then mirrors it to decelerate.
	private static float EaseInOutPower(float t, int iPower)
	{
		if (t < 0.5f)
			return 0.5f * Mathf.Pow(2f * t, iPower);
		return 1f - 0.5f * Mathf.Pow(2f * (1f - t), iPower);
	}
}
