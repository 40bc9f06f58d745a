/*
 * Stores one option as a major key plus its minor key text; Clear does nothing.
 */
namespace TextInterpretor
{
	public class OptionKey
	{
		public string strMajorKey	= string.Empty;
		public string strMinorKeys	= string.Empty;

		public OptionKey( string strMajorOptionKey, string strMinorOptionKey )
		{
			strMajorKey	= strMajorOptionKey;
			strMinorKeys= strMinorOptionKey;
		}

		public void Clear()
		{
		}
	}
}
