namespace TextInterpretor
{
	/// <summary>
	/// text.Format(args) for table text (PopupManager formats message titles, bodies and button
	/// labels this way): the same as LDStringParser.Format(text, args).
	/// </summary>
	public static class LDStringParserExtension
	{
		public static string Format( this string strConstrueLine, params object[] args )
		{
			return LDStringParser.Format( strConstrueLine, args );
		}
	}
}
