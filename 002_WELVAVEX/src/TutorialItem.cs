/*
 * Pairs one guide step's table row with its guide items. The optional array is copied into
 * guideList, and passing null leaves the list empty.
 */
using UnityEngine;
using System.Collections.Generic;


public class TutorialItem
{
	public RowDataContainer.GuideStep.DataSegment guideData;
	public List<GuideItem> guideList = new List<GuideItem>();

	public TutorialItem()
	{

	}

	public TutorialItem(RowDataContainer.GuideStep.DataSegment newGuideData, GuideItem[] newGuideArray = null)
	{
		this.guideData = newGuideData;

		if(newGuideArray != null)
			this.guideList.AddRange(newGuideArray);
	}
}
