// Stand-in for the web-view plug-in's WebViewObject: keeps the page address, margins and
// visibility it is given. No page is shown, and no page calls back, as if it were closed.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> mCallback;
	Action<string> mError;
	string mUrl;
	int[] mMargins = new int[4];
	bool mVisible;

	public void Init(Action<string> cb = null, Action<string> err = null)
	{
		mCallback = cb;
		mError = err;
	}

	public void LoadURL(string url)
	{
		mUrl = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		mMargins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool v)
	{
		mVisible = v;
	}
}
