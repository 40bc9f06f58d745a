namespace WELVAVEX
{
	/// <summary>
	/// A currency change: which currency (value names the item or character where the currency
	/// needs one), the amount changed and the amount left.
	/// </summary>
	public class Asset
	{
		public int currency;
		public int value;
		public int count;
		public int remain;
	}
}
