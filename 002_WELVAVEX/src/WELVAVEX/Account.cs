using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	/// <summary>
	/// The player's account as the server sends it (EFAccountData, EFUpdateMyData). Maps are keyed
	/// by string, as JSON object keys are.
	/// </summary>
	public class Account
	{
		public long uid;
		public string nick;
		public int level;
		public long exp;
		public int lastQuestIdx;
		public List<int> charGrps = new List<int>();
		public List<Asset> assets = new List<Asset>();
		// The sanctum ticket's count and last refill.
		public TimeGenAsset sanctumTicket;
		public Quest quest = new Quest();
		public Guide guide = new Guide();
		public Delegatee delegatee = new Delegatee();
		public JoinClan joinClan = new JoinClan();
		public VIP.Item vip = new VIP.Item();
		public Team team = new Team();
		public STDungeon stDungeons = new STDungeon();
		public Dictionary<string, JewelTree> jewelTrees = new Dictionary<string, JewelTree>();
		public Dictionary<string, int> funds = new Dictionary<string, int>();
		/// <summary>
		/// The jewel and spirit inventories and their sizes (EFInventoryAdd grows them).
		/// </summary>
		public List<Jewel> jewels = new List<Jewel>();
		public List<Spirit> spirits = new List<Spirit>();
		public int jewelSize;
		public int spiritSize;
		// The day's reset, week day and tower records (Tower JSON texts) at login; EFTowerInfo brings
		// the next day's.
		public DateTime resetDate;
		public int weekIdx;
		public List<string> towers = new List<string>();
		// The arena and three-team arena standings with their seasons' end, and the immortal temples' runs.
		public NetDataManager.PvP pvp = new NetDataManager.PvP();
		public NetDataManager.PvP multiPvp = new NetDataManager.PvP();
		public List<Immortal> immortals = new List<Immortal>();
		// The adventure stages' stars by dungeon and the weekly dungeons' records, which otherwise only a
		// game's end brings.
		public List<Dungeon> dungeons = new List<Dungeon>();
		public List<WeeklyDungeon> weeklyDungeons = new List<WeeklyDungeon>();

		/// <summary>
		/// Account portrait: image idx, background colour idx and the kind of image.
		/// </summary>
		public class Delegatee
		{
			public int type;
			public int idx;
			public int bg;
		}

		/// <summary>
		/// A currency that refills over time (energy, tickets, skill points): the count held and
		/// when it was last refilled.
		/// </summary>
		public class TimeGenAsset
		{
			public int count;
			public DateTime date;
		}

		public class JoinClan
		{
			public long gid;
			public int grade;
			public int level;
			public string name;
		}

		/// <summary>
		/// Immortal temple progress of one attribute.
		/// </summary>
		public class Immortal
		{
			public int attribute;
			public int state;
			public int retry;
			public int maxLvl;
			public int lapTime;
			public DateTime joinDate;
		}

		/// <summary>
		/// A weekly dungeon: today's entries used, bought entries left, entries bought today and the stars
		/// of each cleared stage, keyed by stage id.
		/// </summary>
		public class WeeklyDungeon
		{
			public long dgIdx;
			public int joinCount;
			public int addCount;
			public int boughtCount;
			public Dictionary<string, Dungeon.Stage> stages = new Dictionary<string, Dungeon.Stage>();
		}

		/// <summary>
		/// A training slot and the character training in it since date.
		/// </summary>
		public class Training
		{
			public int idx;
			public int charGrp;
			public int level;
			public DateTime date;
		}

		public class Limit
		{
			/// <summary>
			/// How often a limited good was bought, and when.
			/// </summary>
			public class Count
			{
				public int count;
				public DateTime date;
			}
		}

		public class Quest
		{
			public int idx;
			public int value;
			public int value1;
		}

		public class Deck
		{
			public List<int> slots = new List<int>();
		}

		/// <summary>
		/// Heroes battle: entries left and the stars of each cleared stage, keyed by stage id.
		/// </summary>
		public class STDungeon
		{
			public int count;
			public Dictionary<string, Dungeon.Stage> stages = new Dictionary<string, Dungeon.Stage>();
		}

		/// <summary>
		/// Tutorial progress: the current step and the guides done.
		/// </summary>
		public class Guide
		{
			public int step;
			public List<int> list = new List<int>();
		}

		public class Team
		{
			public List<Character> slots = new List<Character>();

			public class Slot
			{
				public int charGrp;
			}

			/// <summary>
			/// A team member as shown to others; a wild card keeps its own level and advance.
			/// </summary>
			public class Character : Slot
			{
				public int grade;
				public int level;
				public int itemAdvance;
				public int isWildCard;
				public Costume costume = new Costume();
			}
		}
	}
}
