/*
 * Carries the input for one callback: the raw argument, the text produced so far, the command
 * character and the option keys currently in effect.
 */
namespace TextInterpretor
{
	public class CallbackPackage
	{
		public char			chCommandKey;
		public string		strOptionalKey;
		public string		strSubOptionalKey;
		public string		strCallbackText;
		public object		kArgument;

		public CallbackPackage( object _kArgument, string _strCallbackText, char _chCommandKey, string _strOptionalKey, string _strSubOptionalKey )
		{
			chCommandKey		= _chCommandKey;
			strOptionalKey		= _strOptionalKey;
			strSubOptionalKey	= _strSubOptionalKey;
			strCallbackText		= _strCallbackText;
			kArgument			= _kArgument;
		}
	}
}
