namespace RowDataContainer
{
	public partial class Goods
	{
		/// <summary>
		/// Goods rows the game looks up itself: TimesCurrency_FB is a goods Index, the others are
		/// goods Categories (the content server's CATEGORY_TYPE codes).
		/// </summary>
		public enum CurrencyAsCategory
		{
			TimesCurrency_FB		= 31,
			TimesCurrency_FBRetry	= 34,
			TimesCurrency_AD		= 37,
			TimesCurrency_FBEnter	= 40,
		}
	}

	public partial class Reward
	{
		/// <summary>
		/// RankReward RewardClass values.
		/// </summary>
		public enum RewardCategory
		{
			FriendBossRank	= 4,
		}
	}

	public class CommonProperty
	{
		/// <summary>
		/// Char_Type_ID Type_Class values: PC types fight on the dealer side, NPC types on the tanker
		/// side (CHARACTER_TYPE_CLASS.DEALER and TANKER).
		/// </summary>
		public enum TYPE_CLASS
		{
			PC	= 1,
			NPC	= 2,
		}
	}
}
