namespace WELVAVEX
{
	/// <summary>
	/// A worn costume; expire is in UTC milliseconds, 0 for never.
	/// </summary>
	public class Costume
	{
		public int id;
		public long expire;
	}
}
