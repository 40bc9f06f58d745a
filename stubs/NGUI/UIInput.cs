// Stand-in for NGUI's UIInput: a text field. Its value (filtered by its validation) is shown on
// its label, or defaultText while empty; a change runs onChange, and Submit runs onSubmit.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
		// Project addition to the toolkit: letters and digits only.
		Character,
	}

	public delegate void OnKeyboardCanceled(string text);

	public UILabel label;
	public Validation validation = Validation.None;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public OnKeyboardCanceled onKeyboardCanceled;

	[SerializeField]
	string mValue = "";
	[SerializeField]
	string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string strValue = Validate(value ?? "");
			if (strValue == mValue)
			{
				return;
			}
			mValue = strValue;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			UpdateLabel();
		}
	}

	// Called when the player confirms the text, as the keyboard's enter key does.
	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	string Validate(string text)
	{
		if (validation != Validation.Character)
		{
			return text;
		}
		StringBuilder sb = new StringBuilder(text.Length);
		foreach (char c in text)
		{
			if (char.IsLetterOrDigit(c))
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}
}
