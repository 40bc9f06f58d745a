/*
 * Two-level callback registry. CommandMap maps a command character to a CommandHandler, and the
 * handler maps an option key to a CommandCallback, with the default callback stored under
 * strDefaultCallbackKey. RegisterCommand creates a handler the first time a character is used.
 * bNeedArguments is taken from that first registration, and later registrations for the same
 * character do not change it. Lookups return null instead of throwing when a character or key is
 * missing.
 */
using System.Collections.Generic;

namespace TextInterpretor
{
	public class CommandHandler
	{
		public Dictionary<string, CommandCallback>		dicMethodRegister	= new Dictionary<string, CommandCallback>();
		public bool										bNeedArguments		= true;

		public CommandHandler( bool _bNeedArguments )
		{
			bNeedArguments = _bNeedArguments;
		}

		// 옵션 인자의 메서드 등록. strOptionalKey가 Empty면 기본 메서드 등록..
		public virtual bool Register( string strOptionalKey, CommandCallback kCallbackMethod )
		{
			if ( kCallbackMethod == null )
			{
				return false;
			}

			// A null or empty key goes to the default slot. Registering a key again replaces its
			// callback, so the last registration wins.
			strOptionalKey = ( !string.IsNullOrEmpty( strOptionalKey ) ) ? strOptionalKey : InterpretDefinition.strDefaultCallbackKey;
			if ( dicMethodRegister.ContainsKey( strOptionalKey ) )
			{
				dicMethodRegister.Remove( strOptionalKey );
			}
			
			dicMethodRegister.Add ( strOptionalKey, kCallbackMethod ); 
			return true;
		}

		public virtual CommandCallback GetDefaultMethod()
		{
			return GetCallbackMethod( InterpretDefinition.strDefaultCallbackKey );
		}

		public virtual CommandCallback GetCallbackMethod( string strOptionalKey )
		{
			CommandCallback kCommandCallback = null;
			if ( !dicMethodRegister.TryGetValue( strOptionalKey, out kCommandCallback ) )
			{
				return null;
			}

			return kCommandCallback;
		}

		public virtual void Clear()
		{
			dicMethodRegister.Clear();
		}
	}

	public class CommandMap
	{
		public Dictionary<char, CommandHandler> dicCommandRegister = new Dictionary<char, CommandHandler>();

		public virtual void OnInitialize()
		{
		}

		public virtual bool RegisterCommand( char chCommandKey, string strOptionalKey, CommandCallback kCallbackMethod, bool bNeedArguments = true )
		{
			CommandHandler kCommandHandler = null;
			if ( !dicCommandRegister.TryGetValue( chCommandKey, out kCommandHandler ) )
			{
				kCommandHandler = new CommandHandler( bNeedArguments );
				dicCommandRegister.Add( chCommandKey, kCommandHandler );
			}

			return kCommandHandler.Register( strOptionalKey, kCallbackMethod );
		}

		public virtual CommandHandler GetCommandHandler( char chCommandKey )
		{
			CommandHandler kCommandHandler = null;
			if ( !dicCommandRegister.TryGetValue( chCommandKey, out kCommandHandler ) )
			{
				return null;
			}

			return kCommandHandler;
		}
		
		public virtual CommandCallback GetCommandCallbackMethod( char chCommandKey, string strOptionalKey )
		{
			CommandHandler kCommandHandler = GetCommandHandler( chCommandKey );
			if ( kCommandHandler == null )
			{
				return null;
			}
			
			return kCommandHandler.GetCallbackMethod( strOptionalKey );
		}

		public virtual void Clear()
		{
			dicCommandRegister.Clear();
		}
	}
}
