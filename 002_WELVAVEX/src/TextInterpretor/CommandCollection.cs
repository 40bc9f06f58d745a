/*
 * Registers the built-in formatting commands with CommandMap and implements them. 's' returns the
 * text unchanged, or upper- or lower-cased under options "u" and "l". 'd' and 'f' reformat the
 * argument as an int or a float, and 'n' yields a line feed. Each method receives a
 * CallbackPackage and returns the replacement text.
 */
using System;
using UnityEngine;

namespace TextInterpretor
{
	public class CommandCollection : CommandMap
	{
		public override void OnInitialize()
		{
			// An empty option key stores the callback as the handler's default. Only 'n' is
			// registered with bNeedArguments set to false.
			RegisterCommand( 's', string.Empty, Command_String_Default, true );
			RegisterCommand( 's', "u", Command_String_UpperCase, true );
			RegisterCommand( 's', "l", Command_String_LowerCase, true );
			RegisterCommand( 'd', string.Empty, Command_Integer_Default, true );
			RegisterCommand( 'f', string.Empty, Command_Float_Default, true );
			RegisterCommand( 'n', string.Empty, Command_LineFeed_Default, false );
		}

		public virtual string Command_String_Default( CallbackPackage kCallbackPackage )
		{
			return kCallbackPackage.strCallbackText;
		}

		public virtual string Command_String_UpperCase( CallbackPackage kCallbackPackage )
		{
			return kCallbackPackage.strCallbackText.ToUpper();
		}

		public virtual string Command_String_LowerCase( CallbackPackage kCallbackPackage )
		{
			return kCallbackPackage.strCallbackText.ToLower();
		}

		/// <summary>
		/// A failed conversion is logged and returns ErrorCode_TypeConvert instead of throwing. For
		/// example, "abc" gives that code, while the double 3.7 gives "4" because Convert.ToInt32
		/// rounds.
		/// </summary>
		public virtual string Command_Integer_Default( CallbackPackage kCallbackPackage )
		{
			try
			{
				int intValue = Convert.ToInt32( kCallbackPackage.kArgument );
				return intValue.ToString();
			}
			catch ( System.Exception e )
			{
				Debug.LogWarning( "Command_Integer_Default " + e.ToString() );
			}

			return InterpretDefinition.ErrorCode_TypeConvert;
		}

		public virtual string Command_Float_Default( CallbackPackage kCallbackPackage )
		{
			try
			{
				float floatValue = Convert.ToSingle( kCallbackPackage.kArgument );
				return floatValue.ToString();
			}
			catch ( System.Exception e )
			{
				Debug.LogWarning( "Command_Float_Default: " + e.ToString() );
			}

			return InterpretDefinition.ErrorCode_TypeConvert;
		}

		public virtual string Command_LineFeed_Default( CallbackPackage kCallbackPackage )
		{
			return "\n";
		}
	}
}
