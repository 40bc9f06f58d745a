/*
 * Keeps a command's option keys in order, together with its raw option text. A key with an empty
 * major key is rejected; other keys are appended, so callbacks run in insertion order.
 */
using System.Collections.Generic;

namespace TextInterpretor
{
	public class OptionPackage
	{
		public List<OptionKey> ltOptionKeys		= new List<OptionKey>();
		public string strOptionalText			= string.Empty;

		public bool AddOptionalKey( string strMajorKey, string strMinorKey )
		{
			if ( string.IsNullOrEmpty( strMajorKey ) )
			{
				return false;
			}

			OptionKey OptionKey = new OptionKey( strMajorKey, strMinorKey );
			if ( OptionKey == null )
			{
				return false;
			}
			
			// 마지막 키를 추가한다..
			ltOptionKeys.Add( OptionKey );
			return true;
		}

		public void Clear()
		{
			foreach ( OptionKey kOptionKey in ltOptionKeys.ToArray() )
			{
				kOptionKey.Clear();
			}
			ltOptionKeys.Clear();
		}
	}
}
