using System;
using System.Globalization;

namespace WELVAVEX
{
	/// <summary>
	/// One jewel tree: an object inside the account, the line "idx,type,level,enable,count,date"
	/// (date in ISO 8601, the time of the last harvest) in EFJewelTreeInfo.
	/// </summary>
	public class JewelTree
	{
		public int idx;
		public int type;
		public int level;
		public int enable;
		public int count;
		public DateTime date;

		public JewelTree()
		{
		}

		public JewelTree(string line)
		{
			string[] datas = line.Split(',');

			idx = Convert.ToInt32(datas[0]);
			type = Convert.ToInt32(datas[1]);
			level = Convert.ToInt32(datas[2]);
			enable = Convert.ToInt32(datas[3]);
			count = Convert.ToInt32(datas[4]);
			date = DateTime.Parse(datas[5], CultureInfo.InvariantCulture);
		}
	}
}
