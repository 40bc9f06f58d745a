using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// A spirit; option holds the awakening ability of each slot (0 = none).
	/// </summary>
	public class Spirit
	{
		public long gid;
		public int group;
		public int grade;
		public int level;
		public long exp;
		public List<int> option = new List<int>();
	}
}
