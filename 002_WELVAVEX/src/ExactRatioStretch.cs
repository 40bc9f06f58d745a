/*
 * Keeps a background widget at the manualWidth by manualHeight design ratio on any screen and
 * moves the listed UI transforms to match. At the end of the first frame, it records the widget
 * size and each transform's original local position, and every later pass scales from those
 * positions. UpdateExactRatioStretch reapplies the widget's aspect settings only when the screen
 * size differs from the last one seen, and then always repositions the transforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ExactRatioStretch : MonoBehaviour 
{
	//기준 width
	public int manualWidth = 1280;
	//기준 height
	public int manualHeight = 800;
	
	//한 이미지의 render
	private UIWidget CachedWidget;
	
	//기준 비율 및 갱신을 위한 비율
	private int beforeWidth;
	private int beforeHeight;

	public List<Transform> fixingUITrsList = new List<Transform>();
	/// <summary>
	/// Original local positions, index-matched to fixingUITrsList. New positions are always
	/// computed from these, never from the current ones, so repeated passes do not compound.
	/// </summary>
	private List<Vector3>	fixingUIOriginPosList = new List<Vector3>();
	Vector2 beforeBgSize = new Vector2();

	void Start () 
	{
		CachedWidget = this.GetComponent<UIWidget>();
		beforeWidth = manualWidth;
		beforeHeight = manualHeight;

		// Setup runs at the end of the first frame rather than inside Start.
		StartCoroutine(EndStartFrameInitExactRatioStretch());
	}
	IEnumerator EndStartFrameInitExactRatioStretch()
	{
		yield return new WaitForEndOfFrame();
		InitExactRatioStretch();
	}
	void InitExactRatioStretch()
	{
		beforeBgSize.x = CachedWidget.localSize.x;
		beforeBgSize.y = CachedWidget.localSize.y;

		
		for(var i = 0; i < fixingUITrsList.Count; i++)
		{
			// Only transforms listed at this moment get an origin, and the index pairing assumes
			// fixingUITrsList does not change afterwards.
			fixingUIOriginPosList.Add(Variable.GetVector3(fixingUITrsList[i].localPosition.x,
			                                              fixingUITrsList[i].localPosition.y,
			                                              fixingUITrsList[i].localPosition.z));
		}
		
		UpdateExactRatioStretch();
	}

	void SetExactRatioStretch()
	{
		// The before values start at the design size, so on a screen exactly that size the first
		// pass skips the widget update.
		if(beforeWidth == Screen.width && beforeHeight == Screen.height)
			return;

		
		var backGroundRatio = (float)manualWidth / (float)manualHeight;
		var displayRatio = (float)Screen.width / (float)Screen.height;


		// A design ratio wider than the screen sizes the widget from height. For example, 1280x800
		// (1.6) on a 1024x768 screen (1.333) takes this branch.
		if(backGroundRatio > displayRatio)
		{
			CachedWidget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			CachedWidget.aspectRatio = backGroundRatio;
		}
		else
		{
			CachedWidget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			CachedWidget.aspectRatio = backGroundRatio;
		}

		CachedWidget.UpdateAnchors();
		CachedWidget.Update();

		beforeWidth = Screen.width;
		beforeHeight = Screen.height;

		// UpdateExactRatioStretch calls SetFixingUITrsList again right after this returns.
		SetFixingUITrsList();
	}

	void SetFixingUITrsList()
	{
		var backGroundRatio = (float)manualWidth / (float)manualHeight;
		var displayRatio = (float)Screen.width / (float)Screen.height;
		// For example, a design ratio of 1.6 on a 1.333 screen gives 1.2, so an origin at x 100
		// moves to 120.
		var extenderRatio = backGroundRatio / displayRatio;	
		

		// Equal ratios land here with a factor of 1, which restores the original positions.
		if(backGroundRatio >= displayRatio)
		{
			for(var i = 0; i < fixingUITrsList.Count; i++)
			{
				fixingUITrsList[i].localPosition = Variable.GetVector3(fixingUIOriginPosList[i].x * extenderRatio,
				                                                       fixingUIOriginPosList[i].y * extenderRatio,
				                                                       fixingUIOriginPosList[i].z);
			}
		}
		else
		{
			// On a wider screen, each axis scales by the widget's current size over the design
			// size. Pivots other than Center, Left, Right and Bottom leave the transforms unmoved.
			if(   CachedWidget.pivot == UIWidget.Pivot.Center
				|| CachedWidget.pivot == UIWidget.Pivot.Left
				|| CachedWidget.pivot == UIWidget.Pivot.Right)
			{
				var beforeBackgroundWidth = (float)manualWidth;
				var afterBackgroundWidth  = CachedWidget.localSize.x;
				var beforeBackgroundHeight  = (float)manualHeight;
				var afterBackgroundHeight  = CachedWidget.localSize.y;
				
				
				for(var i = 0; i < fixingUITrsList.Count; i++)
				{
					fixingUITrsList[i].localPosition = Variable.GetVector3(fixingUIOriginPosList[i].x * afterBackgroundWidth  / beforeBackgroundWidth,
					                                                       fixingUIOriginPosList[i].y * afterBackgroundHeight / beforeBackgroundHeight,
					                                                       fixingUIOriginPosList[i].z);
				}
			}
			else if(CachedWidget.pivot == UIWidget.Pivot.Bottom)
			{
				var beforeBackgroundWidth = (float)manualWidth;
				var afterBackgroundWidth  = CachedWidget.localSize.x;
				var beforeBackgroundHeight  = (float)manualHeight;
				var afterBackgroundHeight  = CachedWidget.localSize.y;
				// With a Bottom pivot, y is also lowered by half the height lost. For example, a
				// widget 700 high against a design height of 800 lowers y by an extra 50.
				var addExtendHeight=  beforeBackgroundHeight - afterBackgroundHeight;
				
				
				for(var i = 0; i < fixingUITrsList.Count; i++)
				{
					fixingUITrsList[i].localPosition = Variable.GetVector3(fixingUIOriginPosList[i].x * afterBackgroundWidth  / beforeBackgroundWidth,
					                                                       fixingUIOriginPosList[i].y * afterBackgroundHeight / beforeBackgroundHeight - addExtendHeight/2f,
					                                                       fixingUIOriginPosList[i].z);
				}				
			
			}
			
			beforeBgSize.x = CachedWidget.localSize.x;
			beforeBgSize.y = CachedWidget.localSize.y;
		}
	}

	/// <summary>
	/// SetFixingUITrsList runs on every call, even when SetExactRatioStretch returns early because
	/// the screen is unchanged.
	/// </summary>
	public void UpdateExactRatioStretch()
	{
		SetExactRatioStretch();
		SetFixingUITrsList();
	}
}
