using System;

namespace WELVAVEX
{
	/// <summary>
	/// Progress of one achievement, sent as the line "idx,level,value".
	/// </summary>
	public class Achievement
	{
		public int idx;
		public int level;
		public long value;

		public Achievement(string line)
		{
			string[] datas = line.Split(',');

			idx = Convert.ToInt32(datas[0]);
			level = Convert.ToInt32(datas[1]);
			value = Convert.ToInt64(datas[2]);
		}
	}
}
