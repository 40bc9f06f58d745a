// Stand-in for NGUI's UIPlayTween and the AnimationOrTween.Direction enum: a click on its object
// plays the tweens of tweenTarget in the chosen direction (Toggle: forward from the start, back
// otherwise).
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;

	void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		foreach (UITweener tw in go.GetComponents<UITweener>())
		{
			if (playDirection == AnimationOrTween.Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				tw.Play(playDirection == AnimationOrTween.Direction.Forward);
			}
		}
	}
}
