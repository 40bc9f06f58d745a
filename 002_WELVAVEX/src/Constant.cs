// Constant holders that screens address inside namespace WELVAVEX.
namespace WELVAVEX
{
	public class Const : global::Const { }

	public struct Constant
	{
		/// <summary>
		/// Prohibit apply code of a guild notice; only PROHIBIT_CHAT leaves markup out.
		/// </summary>
		public enum eApplyType { eCLAN_NOTICE = 16 }
	}

	public struct Ranking
	{
		/// <summary>
		/// RankReward RankType of a guild dungeon stage's rank rewards, as GuildDungeonRewardPanel
		/// lists them.
		/// </summary>
		public enum eTYPE_VALUE { eCLAN = 3 }
	}

	public enum DungeonType { GUILD_DUNGEON = global::DUNGEON_TYPE.GUILD_DUNGEON }

	public enum MAIL_STATE { MAIL_STATE_NEW = global::MAIL_VIEW.TYPE_READY }

	public enum ClanRankerListType { CLAN_DUNGEON = 2 }

	/// <summary>
	/// What a character or spirit broadcast in chat was won from.
	/// </summary>
	public enum GAMBLING { CHARACTER = 1, PARTS, COSTUME }
}
