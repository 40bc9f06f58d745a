/*
 * Fills a weekly stage button from a stage table row. The title is coloured by the colour row
 * whose ID equals the stage order, a recommended-level line follows, and a star grade comes from
 * network data. With exactly three stars, the first and third stars are raised 8 units at the end
 * of the frame.
 */
using UnityEngine;
using System.Collections;

public class WeeklyStageButton : MonoBehaviour 
{
	public UISprite iconSprite;
	public UILabel titleLabel;
	public UILabel descLabel;

	
	public GameObject starGroup;
	

	public void SetStageButton(RowDataContainer.StageInfo.DataSegment stageInfoData)
	{
		RowDataContainer.LDColor.DataSegment ldColorData = TableManager.GetLDColorByID(stageInfoData.StageOrder);

		titleLabel.text = stageInfoData.StageName;
		// If no colour row matches, the title keeps its current colour.
		if(ldColorData != null)
			titleLabel.color = Util.GetLDColor(ldColorData);

		descLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_0", true) + " " + stageInfoData.RecommLevel.ToString();
		
		// The star count is looked up by dungeon and stage ID, and that count drives both the
		// grade and the raised-star layout.
		int starCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyStageStarCount(stageInfoData.DungeonID, stageInfoData.StageID);

		// Init runs before SetGrade every time the button is filled.
		starGroup.GetComponent<GradeGroup>().Init();
		starGroup.GetComponent<GradeGroup>().SetGrade(starCount);

		
		if(starCount == 3)
		{
			StartCoroutine(DelayFrame());
		}	
		
	}
	

	IEnumerator DelayFrame()
	{
		// The offsets are applied only after the frame ends. Indexes 0 and 2 assume the grid has
		// at least three children, as in the three-star case.
		yield return new WaitForEndOfFrame();


		Vector3 LocalPosition0 = starGroup.GetComponent<UIGrid>().GetChildList()[0].transform.localPosition;
		starGroup.GetComponent<UIGrid>().GetChildList()[0].transform.localPosition = Variable.GetVector3(LocalPosition0.x, LocalPosition0.y + 8.0f, LocalPosition0.z);

		Vector3 LocalPosition2 = starGroup.GetComponent<UIGrid>().GetChildList()[2].transform.localPosition;
		starGroup.GetComponent<UIGrid>().GetChildList()[2].transform.localPosition = Variable.GetVector3(LocalPosition2.x, LocalPosition2.y + 8.0f, LocalPosition2.z);
		

	}
}
