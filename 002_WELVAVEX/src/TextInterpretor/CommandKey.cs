/*
 * Holds one parsed command token, made of its character, its options and its original text, and
 * runs it against a value. ExcuteCommand passes the value's text through the handler callback for
 * each option key in the order they were added, and each callback receives the previous output.
 * Without a handler, it returns the original token text. Without options, it calls the handler's
 * default once.
 */
using UnityEngine;

namespace TextInterpretor
{
	public class CommandKey
	{
		public CommandHandler	kCommandHandler		= null;
		public char				chCommandCharacter	= new char();
		public OptionPackage	kOptionPackage		= new OptionPackage();
		public string			strProcessText		= string.Empty;
		public int				iValueOrder			= -1;

		public bool AddOptionalKey( string strMajorKey, string strMinorKey )
		{
			// The reserved 'o' key also records which value the token uses. A non-numeric minor
			// key logs a warning and sets the order to -1, and the key is still added to the
			// options.
			if ( strMajorKey == InterpretDefinition.chOptionalReservedKey_ValueOrder.ToString() )
			{
				try
				{
					iValueOrder = System.Convert.ToInt32( strMinorKey );
				}
				catch ( System.Exception e )
				{
					Debug.LogWarning( "AddOptionalKey Error: " + e.ToString() );
					iValueOrder = -1;
				}
			}

			return kOptionPackage.AddOptionalKey( strMajorKey, strMinorKey );
		}

		public void SetOptionalText( string strOptionalText )
		{
			kOptionPackage.strOptionalText = strOptionalText;
		}

		public string ExcuteCommand( object kMatchValue )
		{
			if ( kCommandHandler == null || kOptionPackage == null )
			{
				return strProcessText;
			}

			string strCallbackText = kMatchValue.ToString();
			if ( kOptionPackage.ltOptionKeys.Count <= 0 )
			{
				return kCommandHandler.GetDefaultMethod()( new CallbackPackage( kMatchValue, strCallbackText, chCommandCharacter, string.Empty, string.Empty ) );
			}

			foreach ( OptionKey kOptionKey in kOptionPackage.ltOptionKeys.ToArray() )
			{
				if ( kOptionKey == null )
				{
					continue;
				}

				// An option with no callback of its own falls back to the default method. An
				// option that has neither is skipped.
				CommandCallback ProcessCallback = kCommandHandler.GetCallbackMethod( kOptionKey.strMajorKey );
				if ( ProcessCallback == null ) // Default
				{
					ProcessCallback = kCommandHandler.GetDefaultMethod();
				}
				if ( ProcessCallback == null )
				{
					continue;
				}

				strCallbackText = ProcessCallback( new CallbackPackage( kMatchValue, strCallbackText, chCommandCharacter, kOptionKey.strMajorKey, kOptionKey.strMinorKeys ) );
			}

			return strCallbackText;
		}

		public string GetCommandText()
		{
			if ( string.IsNullOrEmpty( chCommandCharacter.ToString() ) || kOptionPackage == null )
			{
				return string.Empty;
			}

			// Rebuilds the token text, with the command character and optional text between two
			// chCommandSplitSymbol characters. For example, 'd' with empty optional text gives
			// "%d%".
			return ( InterpretDefinition.chCommandSplitSymbol + chCommandCharacter.ToString() + kOptionPackage.strOptionalText + InterpretDefinition.chCommandSplitSymbol );
		}
	}
}
