/*
 * Shows an equipment grade frame: a set of four or two edge sprites chosen by line image type,
 * plus an optional background tinted from the LDColor table. SetCharacterInfoItemAdvence looks up
 * a grade in the equipment grade table and feeds its line type and background colour into
 * SetAdvence. It hides everything when the grade is -1 or has no row.
 */
using UnityEngine;


public class LDAdvence : MonoBehaviour{

	public UISprite BgSquareSprite;

	public GameObject  		fourGroup;
	public GameObject  		twoGroup;
	public UISprite[] 		four = new UISprite[4];
	public UISprite[]	 	two = new UISprite[2];

	#region 외부함수
	
	public void SetAdvence(int itemGradeLineImageType, int ItemGradeBgColor = 0)// 장비 등급 설정
	{
		// Types 1 to 3 use the four-sprite group and type 4 the two-sprite group; any other type
		// hides both groups and leaves the sprites untouched.
		fourGroup.SetActive(itemGradeLineImageType == 1 || itemGradeLineImageType == 2|| itemGradeLineImageType == 3);
		twoGroup.SetActive(itemGradeLineImageType == 4);

		string strEdgeSpr = string.Empty;

		switch(itemGradeLineImageType)
		{
		case 1:	strEdgeSpr = "equipment_edge_01"; break;
		case 2:	strEdgeSpr = "equipment_edge_02"; break;
		case 3:	strEdgeSpr = "equipment_edge_03"; break;
		case 4:	strEdgeSpr = "equipment_edge_04"; break;
		}
		
		if(itemGradeLineImageType == 4)
		{
			foreach(UISprite spr in two)
			    spr.spriteName = strEdgeSpr;
		}
		else if(itemGradeLineImageType == 1 || itemGradeLineImageType == 2|| itemGradeLineImageType == 3)
		{
			foreach(UISprite spr in four)
				spr.spriteName = strEdgeSpr;
		}

		//Start BG SQUARE 
		if(BgSquareSprite != null)
		{
			// Hidden first so that a colour ID with no table row leaves no background from a
			// previous call.
			BgSquareSprite.gameObject.SetActive(false);
			
			RowDataContainer.LDColor.DataSegment ItemGradeBgRow = TableManager.GetLDColorByID(ItemGradeBgColor);
			if(ItemGradeBgRow != null)
			{
				BgSquareSprite.gameObject.SetActive(true);
				BgSquareSprite.color = Util.GetLDColor(ItemGradeBgRow);
			}
		}
		//End BG SQUARE 
	}
	
	#endregion
	
	#region InventoryUI 전용
	
	public void SetCharacterInfoItemAdvence(int charInfoItemAdvance)
	{
		if (charInfoItemAdvance == -1)
		{
			if (BgSquareSprite != null)
				BgSquareSprite.gameObject.SetActive(false);
			
			fourGroup.SetActive(false);
			twoGroup.SetActive(false);
			return;
		}
		
		// Any value below 1 other than -1, such as 0, is treated as grade 1.
		if (charInfoItemAdvance < 1)
			charInfoItemAdvance = 1;
		
		RowDataContainer.Equipment_Grade.DataSegment equipmentGradeRow = TableManager.GetEquipmentGradeByGrade(charInfoItemAdvance);
		if (equipmentGradeRow == null)
		{
			if (BgSquareSprite != null)
				BgSquareSprite.gameObject.SetActive(false);
			
			fourGroup.SetActive(false);
			twoGroup.SetActive(false);
			return;
		}
		SetAdvence(equipmentGradeRow.LineImageType, equipmentGradeRow.BGColor);
	}
	
	#endregion InventoryUI 전용
}
