/*
 * Ack holds achievements as raw strings in _list, and items builds an Achievement from each
 * string, keyed by that Achievement's idx.
 */
using System.Collections.Generic;

namespace WELVAVEX
{
	public class EFAchieveList
	{
		public class Req : ReqBase
		{
			public int bEntire;
		}

		public class Ack : AckBase
		{
			public List<string> _list = new List<string>();

			public Dictionary<int, Achievement> items
			{
				get
				{
					// The dictionary is rebuilt on every read, with no caching; if two strings
					// share an idx, the later one wins.
					Dictionary<int, Achievement> itemDic = new Dictionary<int, Achievement>();

					foreach (string data in _list)
					{
						Achievement achievement = new Achievement(data);
						itemDic[achievement.idx] = achievement;
					}

					return itemDic;
				}
			}
		}
	}
}
