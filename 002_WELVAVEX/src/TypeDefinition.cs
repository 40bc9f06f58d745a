/*
 * Enumerations that classify tables and columns, plus helpers that list the optional and reserve
 * type names without the "Type_" prefix; for example, Type_ColumnList becomes "ColumnList".
 * GetAssemblyType looks a class name up first in the assembly that called it, then falls back to
 * FindType. FindType tries Type.GetType and then each assembly loaded in the current AppDomain,
 * and returns the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public class TypeDefinition
{
	public enum EesentialType
	{
		Type_Collection	= 0,
		Type_Definition,
		Type_None		= 2,
	};

	public enum OptionalType
	{
		Type_Cache		= 0,
		Type_Localize,
		Type_None		= 2,
	};

	/// <summary>
	/// Array, List and Dictionary take their values from one cell. The Column variants gather
	/// values from several columns with the same name.
	/// </summary>
	public enum ReserveType
	{
		Type_Array		= 0,
		Type_ColumnArray,
		Type_List,
		Type_ColumnList,
		Type_Dictionary,
		Type_ColumnDictionary,
		Type_LocalizeString,
		Type_None		= 7,
	};

	public static string[] GetOptionalTypesToArray()
	{
		List<string> ltStrData	= new List<string>();
		string[] arrOptonalTypes= EnumUtility.GetEnumNamesToArray<TypeDefinition.OptionalType>();
		foreach ( string strOptionalType in arrOptonalTypes )
		{
			ltStrData.Add( strOptionalType.Replace( "Type_", string.Empty ) );
		}

		return ltStrData.ToArray();
	}

	public static string[] GetReserveTypesToArray()
	{
		List<string> ltStrData	= new List<string>();
		string[] arrReserveTypes= EnumUtility.GetEnumNamesToArray<TypeDefinition.ReserveType>();
		foreach ( string strReserveType in arrReserveTypes )
		{
			ltStrData.Add( strReserveType.Replace( "Type_", string.Empty ) );
		}

		return ltStrData.ToArray();
	}

	// 상위 어셈블리에서 해당 클래스 타입을 구한다.
	public static System.Type GetAssemblyType( string strClassName )
	{
		// The calling assembly is searched first, so a type defined there wins over a type with
		// the same name in another loaded assembly.
		Assembly kCallingAssembly = Assembly.GetCallingAssembly();
		if ( kCallingAssembly == null )
		{
			return System.Type.GetType( strClassName );
		}

		Type kCallingType = kCallingAssembly.GetType( strClassName );
		if ( kCallingType != null )
		{
			return kCallingType;
		}

		return FindType( strClassName );
	}

	public static Type FindType( string strTypeName )
	{
		Type type = Type.GetType( strTypeName );
		if ( type != null )
		{
			return type;
		}

		// 현재 AppDomain에 속한 모든 Assembly를 검색한다...
		foreach ( var kAssembly in AppDomain.CurrentDomain.GetAssemblies() )
		{
			type = kAssembly.GetType( strTypeName );
			if ( type != null )
			{
				return type;
			}
		}

		return null;
	}
}
