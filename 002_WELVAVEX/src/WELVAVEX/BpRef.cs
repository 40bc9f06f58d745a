using System;
using System.Collections.Generic;


namespace WELVAVEX
{
	/// <summary>
	/// The table rows battle power is computed from (LDBattlePoint), as the server ships them:
	/// every key is an index, grade or level string.
	/// </summary>
	public class BpRef {
		public Dictionary<string, Dictionary<string, int>> Char_List = new Dictionary<string, Dictionary<string, int>>();	/// charGrp -> column -> value
		public Dictionary<string, Dictionary<string, Dictionary<string, int>>> Char_Stat = new Dictionary<string, Dictionary<string, Dictionary<string, int>>>();	/// stat -> stat type -> level -> value
		public Dictionary<string, TBL.Equipment_Parts> Equipment_Parts = new Dictionary<string, TBL.Equipment_Parts>();	/// part
		public Dictionary<string, Dictionary<string, Dictionary<string, TBL.Equipment_Status>>> Equipment_Status = new Dictionary<string, Dictionary<string, Dictionary<string, TBL.Equipment_Status>>>();	/// part -> stat type -> grade
		public Dictionary<string, TBL.Jewel> Jewel = new Dictionary<string, TBL.Jewel>();	/// jewel idx
		public Dictionary<string, Dictionary<string, int>> ItemUpgradeValue = new Dictionary<string, Dictionary<string, int>>();	/// upgrade index -> level -> value
		public Dictionary<string, Dictionary<string, TBL.Spirit>> Spirit = new Dictionary<string, Dictionary<string, TBL.Spirit>>();	/// group -> grade
		public Dictionary<string, Dictionary<string, int>> Custume = new Dictionary<string, Dictionary<string, int>>();	/// costume id -> stat -> value
		public Dictionary<string, Dictionary<string, Dictionary<string, TBL.Evolution_Grade_Bonus>>> Evolution_Grade_Bonus = new Dictionary<string, Dictionary<string, Dictionary<string, TBL.Evolution_Grade_Bonus>>>();	/// bonus type -> grade -> stat
		public Dictionary<string, double> FixC = new Dictionary<string, double>();	/// parameter -> factor
		public Dictionary<string, Dictionary<string, Dictionary<string, int>>> Char_Skill = new Dictionary<string, Dictionary<string, Dictionary<string, int>>>();	/// charGrp -> itemAdvance -> "active"/"passive" -> slots

		public class TBL {
			public class Equipment_Parts {
				public string StatC;	/// stat the part raises
			}

			public class Equipment_Status {
				public int Value;	/// by grade
				public int Value2;	/// by item advance
			}

			public class Jewel {
				public string Upgrade_Index;
				public string Main_Status;
				public int Main_Value;
			}

			public class Spirit {
				public string Main_Upgrade_Index;
				public string Main_Status;
				public int Main_Value;
				public string Sub_Status;
				public int Sub_Value;
			}

			public class Evolution_Grade_Bonus {
				public int Evolution_Bonus_Type;	/// 1 flat, 2 ratio
				public double Evolution_Bonus_Value;
			}
		}
	}
}
