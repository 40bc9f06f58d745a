// Stands in for the game server: a player's jewel trees and jewel forest mileage.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class JewelTreeState
	{
		public int iIdx;
		public int iType;
		public int iLevel = 1;
		// Jewels grown and waiting, and when the next one is grown.
		public int iCount;
		public DateTime kDate;

		// The EFJewelTreeInfo line "idx,type,level,enable,count,date".
		public string Line()
		{
			return iIdx + "," + iType + "," + iLevel + ",1," + iCount + "," + kDate.ToString(Wire.TimeFormat);
		}
	}

	public partial class Player
	{
		public Dictionary<int, JewelTreeState> dicJewelTrees = new Dictionary<int, JewelTreeState>();
		public int iJewelTreeMileage;
	}
}
