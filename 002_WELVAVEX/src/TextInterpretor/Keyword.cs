/*
 * Holds a single keyword string and has no behavior.
 */
namespace TextInterpretor
{
	public class Keyword
	{
		public string		strKeyword;
	}
}
