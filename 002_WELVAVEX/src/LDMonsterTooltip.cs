/*
 * Fills a monster tooltip from the link data segment passed as the first parameter. A character
 * property built from the segment's monster group and rank supplies the class name, the position
 * icon and the description. The segment's level and rank drive the title and the grade label.
 */
using UnityEngine;

	public class LDMonsterTooltip : LDBaseTooltip
	{
		public UILabel titleLabel;		// 클래스명 + Lv. xx
		public UISprite posIconSprite;
		public UILabel gradeLabel;
		public UILabel descLabel;		// 설명

		public override void SetData(object[] Params)
		{
			base.SetData(Params);

			RowDataContainer.LinkInfo.DataSegment linkSegment = Params[0] as RowDataContainer.LinkInfo.DataSegment;
			LDCharacterProperty characterRow = new LDCharacterProperty(linkSegment.MonsterGroupID, linkSegment.Monster_Rank);

			titleLabel.text = characterRow.ClassName + " Lv. " + linkSegment.MonsterLevel.ToString();

			Singleton<GameManager>.instance.UIManager.SetIcon(posIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterRow.Position));
			// Ranks up to 2 take the first colour, rank 3 the second, and rank 4 or higher the
			// last.
			if (linkSegment.Monster_Rank <= 2)
			{
				gradeLabel.color = Variable.GetColor(156, 255, 50);
			}
			else if (linkSegment.Monster_Rank <= 3)
			{
				gradeLabel.color = Variable.GetColor(255, 200, 50);
			}
			else
			{
				gradeLabel.color = Variable.GetColor(255, 98, 50);
			}
			gradeLabel.text = Util.GetMonsterGradeName(linkSegment.Monster_Rank);

			// 클래스 설명
			descLabel.text = characterRow.Type_Explain;
		}
	}
