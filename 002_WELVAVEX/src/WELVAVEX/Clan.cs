using System;
using System.Collections.Generic;

namespace WELVAVEX
{
	public class ClanBase
	{
		public long gid;
		public string name;
		public int emblemIdx;
	}

	/// <summary>
	/// A clan as seen from outside; members keyed by uid.
	/// </summary>
	public class ClanSummary
	{
		public long gid;
		public string name;
		public int level;
		public long exp;
		public long points;
		public string master;
		public int joinType;
		public int joinNum;
		public string notice;
		public Dictionary<string, ClanMember> members = new Dictionary<string, ClanMember>();
	}

	/// <summary>
	/// The player's own clan, with the players waiting to be let in, keyed by uid.
	/// </summary>
	public class Clan : ClanSummary
	{
		public Dictionary<string, ClanWaitMem> waitList = new Dictionary<string, ClanWaitMem>();

		/// <summary>
		/// A join without approval gives eGRD_NORMAL; an applicant waits as eGRD_WAIT.
		/// </summary>
		public enum eMemGrade
		{
			eGRD_MASTER = 1,
			eGRD_ADMIN = 2,
			eGRD_NORMAL = 3,
			eGRD_WAIT = 9,
		}

		public enum eApproveType
		{
			eJOIN_ACK = 1,
			eJOIN_REFU = 2,
		}

		public class ClanWaitMem
		{
			public long uid;
			public string nick;
			public int level;
			public Account.Delegatee delegatee = new Account.Delegatee();
		}
	}

	public class ClanMember
	{
		public long uid;
		public string nick;
		public int level;
		public int grade;
		public DateTime lastAccess;
		public Account.Delegatee delegatee = new Account.Delegatee();
	}
}
