using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// One tower dungeon: the last stage cleared and, keyed by stage id, each stage's stars and
	/// today's entries and paid re-entries.
	/// </summary>
	public class Tower
	{
		public long dgIdx;
		public long clearIdx;
		public Dictionary<long, Stage> stages = new Dictionary<long, Stage>();

		public class Stage
		{
			public int stars;
			public int count;
			public int charge;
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
			stages = kRead.stages;
		}
	}
}
