namespace WELVAVEX
{
	public class EFPvPRequest
	{
		/// <summary>
		/// Team numbers of a multi PvP battle, counted from 1.
		/// </summary>
		public struct Team
		{
			public const int eATK = 1;
		}
	}
}
