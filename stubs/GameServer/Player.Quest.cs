// Stands in for the game server: what a player has done, counted per day (daily quests) and in
// total (achievements), and the daily quests taken today.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Player
	{
		// Counted actions; the DailyQuest Type and the AchievementType Type_Condition1 name them.
		public const string ProgressAttendance = "Attendance";
		public const string ProgressMailSent = "MailSent";
		public const string ProgressGiftTaken = "GiftTaken";
		public const string ProgressBingoRun = "BingoRun";

		public Dictionary<string, int> dicDailyProgress = new Dictionary<string, int>();
		public Dictionary<string, long> dicTotalProgress = new Dictionary<string, long>();
		// Daily quest indexes whose reward was taken today.
		public List<int> ltDailyQuestsTaken = new List<int>();
		DateTime kProgressDay = DateTime.Today;
		// AchievementType ID -> the level being worked on (1 first).
		public Dictionary<int, int> dicAchievementLevels = new Dictionary<int, int>();

		// Today's counts; a new day starts them again.
		public Dictionary<string, int> DailyProgress()
		{
			if (kProgressDay != DateTime.Today)
			{
				kProgressDay = DateTime.Today;
				dicDailyProgress.Clear();
				ltDailyQuestsTaken.Clear();
			}
			return dicDailyProgress;
		}

		public void CountProgress(string strKey)
		{
			int iToday;
			DailyProgress().TryGetValue(strKey, out iToday);
			dicDailyProgress[strKey] = iToday + 1;
			long lTotal;
			dicTotalProgress.TryGetValue(strKey, out lTotal);
			dicTotalProgress[strKey] = lTotal + 1;
		}
	}
}
