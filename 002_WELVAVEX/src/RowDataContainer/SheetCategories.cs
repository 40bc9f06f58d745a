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
}
