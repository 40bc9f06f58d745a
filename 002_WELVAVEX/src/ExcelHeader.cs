/// <summary>
/// Values of the Shop table columns, as the content server codes them (CATEGORY_TYPE, CURRENCY).
/// </summary>
public class ExcelHeader
{
	public class ShopHeader
	{
		public enum Category
		{
			GOLD_LUCKY_FREE		= 7,
			GOLD_LUCKY			= 8,
			DIA_LUCKY_FREE		= 9,
			DIA_LUCKY			= 10,
			VIP_LUCKY			= 11,
			JEWEL_LUCKY_L		= 41,
			JEWEL_LUCKY_S		= 42,
			JEWEL_LUCKY_C		= 43,
			JEWEL_LUCKY_W		= 44,
		}

		public enum Currency
		{
			GACHA_TICKET		= 38,
		}
	}
}
