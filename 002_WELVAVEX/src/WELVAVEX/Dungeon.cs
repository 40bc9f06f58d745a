using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// Stars of each stage of a dungeon, in stage order.
	/// </summary>
	public class Dungeon
	{
		public long dgIdx;
		public List<Stage> stages = new List<Stage>();

		public class Stage
		{
			public int stars;
		}
	}
}
