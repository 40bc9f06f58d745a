using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// What a battle, box or event gave.
	/// </summary>
	public class GameReward
	{
		public List<Asset> assets = new List<Asset>();
		public List<CItem> items = new List<CItem>();
		public List<Jewel> jewels = new List<Jewel>();
		public List<Spirit> spirit = new List<Spirit>();
		public Energy energy = new Energy();
		public SanctumTicket sanctumTicket = new SanctumTicket();
		public Energy skillPoint = new Energy();

		/// <summary>
		/// An item gained (or spent) and how many.
		/// </summary>
		public class CItem
		{
			public long idx;
			public int gain;
		}

		public class Energy
		{
			public int gain;
			public int count;
		}

		public class SanctumTicket
		{
			public int gain;
			public int count;
		}
	}
}
