using System;

namespace WELVAVEX
{
	/// <summary>
	/// Progress of one daily quest, sent as the line "idx,value,state" (state: QUEST_STATE_DEFINE).
	/// </summary>
	public class DailyQuest
	{
		public int idx;
		public int value;
		public int state;

		public DailyQuest(string line)
		{
			string[] datas = line.Split(',');

			idx = Convert.ToInt32(datas[0]);
			value = Convert.ToInt32(datas[1]);
			state = Convert.ToInt32(datas[2]);
		}
	}
}
