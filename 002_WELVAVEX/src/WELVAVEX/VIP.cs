using System.Collections.Generic;

namespace WELVAVEX
{
	public class VIP
	{
		public class Item
		{
			public int grade;
			public int points;
			// What is left today of the daily allowances used, by shop category.
			public Dictionary<string, Account.Limit.Count> limits = new Dictionary<string, Account.Limit.Count>();
		}
	}
}
