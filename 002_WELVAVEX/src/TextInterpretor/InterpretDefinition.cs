/*
 * Shared symbols for the text interpreter. '%' delimits commands; options use braces, commas and
 * colons; 'o' sets the value order. Error codes are returned as plain text.
 */
namespace TextInterpretor
{
	public class InterpretDefinition
	{
		public static string		strDefaultCallbackKey				= "DefaultMethod";

		public static char			chCommandSplitSymbol				= '%';
		public static char			chOptionalSplitSymbol				= ',';
		public static char			chOptionalSplitBeginSymbol			= '{';
		public static char			chOptionalSplitEndSymbol			= '}';
		public static char			chOptionalSplitSubKeySymbol			= ':';
		public static char			chOptionalReservedKey_ValueOrder	= 'o'; // 값 순서..
		public static string		strReservedKey_CheckFirst			= "%%";

		public static string		ErrorCode_TypeConvert				= "Error_TypeConvertFailed";
		public static string		ErrorCode_CallbackTextIsNull		= "Error_CallbackTextNull";
	}
}
