using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// One tower dungeon: the last stage cleared, today's entries and recharges, and the stars of
	/// each stage keyed by stage id.
	/// </summary>
	public class Tower
	{
		public long dgIdx;
		public long clearIdx;
		public int count;
		public int charge;
		public Dictionary<long, Stage> stages = new Dictionary<long, Stage>();

		public class Stage
		{
			public int stars;
		}

		public Tower()
		{
		}

		/// <summary>
		/// Reads one tower from its JSON text.
		/// </summary>
		public Tower(string json)
		{
			Tower kRead = NJson.Decode<Tower>(json);

			dgIdx = kRead.dgIdx;
			clearIdx = kRead.clearIdx;
			count = kRead.count;
			charge = kRead.charge;
			stages = kRead.stages;
		}
	}
}
