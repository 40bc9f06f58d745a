/*
 * Holds one spirit's table data. The (SpiritID, Level) constructor looks up the spirit table row
 * and copies its id, name, grade, thumbnail and description. If no row matches, it logs an error
 * and every field keeps its default.
 */
using UnityEngine;

public class LDSpiritProperty : SpiritProperty
{
	public long Spirit_ID;
	public string Name;
	public int Grade;
	public string Outline;
	public string Thumbnail;
	public string Description;
	public string Ability_Simple_Desc;
	public int Spirit_level;
	public int Need_Exp;
	public int Accum_Need_Exp;
	public int Give_Exp;
	public int Aura_Level;
	public LDSpiritProperty()
	{
	}
	public LDSpiritProperty(long SpiritID, int Level)
	{
		RowDataContainer.Spirit.DataSegment spiritByIndex = TableManager.GetSpiritByIndex(SpiritID);
		if (spiritByIndex == null)
		{
			Debug.LogError("Can't Find SpiritID : " + SpiritID);
			return;
		}
		this.Spirit_ID = spiritByIndex.Spirit_ID;
		this.Name = spiritByIndex.Name;
		this.Grade = spiritByIndex.Grade;
		this.Thumbnail = spiritByIndex.Thumbnail;
		this.Description = spiritByIndex.Description;
	}
}
