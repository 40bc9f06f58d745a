public class CSVConverter
{
	/// <summary>
	/// How a message argument is written: as it is, or as a UI string code.
	/// </summary>
	public enum TYPE
	{
		TYPE_NONE	= 0,
		TYPE_STRING	= 1,
	}
}
