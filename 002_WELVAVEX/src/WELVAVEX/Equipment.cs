namespace WELVAVEX
{
	public class Equipment
	{
		public class Property
		{
			/// <summary>
			/// Stat codes of the base stats of equipment.
			/// </summary>
			public class Effect
			{
				public const string ATK = "ATK";
				public const string DEF = "DEF";
				public const string HP = "HP";
				public const string MP = "MP";
				public const string SPC = "SPC";
				public const string SPR = "SPR";
				public const string HIT_VALUE = "HIT_VALUE";
				public const string AVOID_VALUE = "AVOID_VALUE";
			}
		}
	}
}
