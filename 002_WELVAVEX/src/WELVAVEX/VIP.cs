namespace WELVAVEX
{
	public class VIP
	{
		public class Item
		{
			public int grade;
			public int points;
		}
	}
}
