namespace WELVAVEX
{
	/// <summary>
	/// An inventory item and how many are held.
	/// </summary>
	public class Item
	{
		public long idx;
		public int count;
	}
}
