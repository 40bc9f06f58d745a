/*
 * Animates a UILabel switching from an old string to a new one, one character at a time. Set or
 * Begin stores both strings and a start time. Each Update rebuilds the text with the characters up
 * to CurIndex taken from the new string and the rest from the old. The character at CurIndex is
 * wrapped in a shrinking [scale] tag.
 */
using UnityEngine;

public class LabelScaleAnimation : MonoBehaviour {
	private UILabel label;

	private string Value = string.Empty;
	private string ChangeValue = string.Empty;
	
	private float MaxSize = 2f;
	
	private float AniTime = 1f;
	private float LastAniTime;
	private int CurIndex;
	
	public void Set(UILabel uilabel, string OldValue, string NewValue, float fDelayTime = 0f, float fEachAniTime = 0.1f, float fMaxSize = 2f)
	{
		label = uilabel;

		Value = OldValue;
		ChangeValue = NewValue;
		AniTime = fEachAniTime;
		MaxSize = fMaxSize;
		LastAniTime = Time.time + fDelayTime;
		
		CurIndex = 0;
	}

	public void Set(string OldValue, string NewValue, float fDelayTime = 0f, float fEachAniTime = 0.1f, float fMaxSize = 2f)
	{
		label = gameObject.GetComponent<UILabel>();
		
		Value = OldValue;
		ChangeValue = NewValue;
		AniTime = fEachAniTime;
		MaxSize = fMaxSize;
		LastAniTime = Time.time + fDelayTime;
		
		CurIndex = 0;
	}

	/// <summary>
	/// Reuses the component already on the label's object or adds one, and calling it again
	/// restarts from the first character.
	/// </summary>
	public static void Begin(UILabel uilabel, string OldValue, string NewValue, float fDelayTime = 0f, float fEachAniTime = 0.1f, float fMaxSize = 2f)
	{
		LabelScaleAnimation labelScaleAnimation = uilabel.gameObject.GetComponent<LabelScaleAnimation>();
		
		if (labelScaleAnimation == null)
			labelScaleAnimation = uilabel.gameObject.AddComponent<LabelScaleAnimation>();
		
		labelScaleAnimation.Set(uilabel, OldValue, NewValue, fDelayTime, fEachAniTime, fMaxSize);
	}

	void Update()
	{
		if (label == null || LastAniTime > Time.time)
			return;
		
		// The animation runs while Value is set or new characters remain to be shown.
		if (Value.Length > 0 || CurIndex < ChangeValue.Length)
		{
			string fStr = string.Empty;
			
			// Set
			for (int i = 0; i < Value.Length || i < ChangeValue.Length; ++i)
			{
				string OldV = string.Empty;
				float Size;
				
				// Get and Set Value
				if (i <= CurIndex)
				{
					if (ChangeValue.Length > i)
					{
						OldV = ChangeValue[i].ToString();
					}
				}
				else
				{
					if (Value.Length > i)
					{
						OldV = Value[i].ToString();
					}
				}

				// Get and Set AniTime
				if (i == CurIndex)
				{
					// The scale falls from MaxSize to 1 as the remaining fraction of AniTime goes
					// from 1 to 0. With MaxSize 2, AniTime 0.1 and 0.05 elapsed it is 1.5, then
					// rounded to two decimals.
					Size = Mathf.Lerp(1f, MaxSize, (AniTime - (Time.time - LastAniTime)) / AniTime);
					
					Size = (float)decimal.Round(System.Convert.ToDecimal(Size), 2);
	
					fStr += "[scale]" + Size + "f" + OldV + "[/scale]";
				}
				else
				{
					fStr += OldV;
				}
			}
			label.text = fStr;

			// Next Index
			if (Time.time - LastAniTime > AniTime)
			{
				LastAniTime = Time.time;
				CurIndex ++;
				
				// Clearing Value once both strings are passed makes the outer condition false, so
				// later frames stop rewriting the text.
				if (CurIndex >= Value.Length && CurIndex >= ChangeValue.Length)
				{
					Value = string.Empty;
				}
			}
		}
	}
}
