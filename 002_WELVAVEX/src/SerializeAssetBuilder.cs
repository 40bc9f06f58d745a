/*
 * Turns cached spreadsheet rows into instances of generated container classes, then either saves
 * each one through a RowStream or keeps it in a static cache. BuildTableAsset creates the table
 * object by reflection. LoadFieldValuesFromCache then creates one sheet object for each cached
 * sheet. LoadSheetValuesFromCache fills one DataUnit for each consecutive-data block and sends
 * collection columns to the array, list and dictionary loaders. A table whose attribute has an
 * optional type other than Type_None goes into dicCacheTables instead of to disk. Localized-string
 * columns of later tables look up the Type_Localize table there by strSelectedLocale, so that
 * table and the locale must be set before the tables that use them are built.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/* Metadata About Asset Builder */
public class SerializeAssetBuilder
{
	/// <summary>
	/// Pairs a built table object with the attribute it was declared with, so
	/// GetCacheTableByOptional can find the table by the attribute's optional type.
	/// </summary>
	public class CacheTable
	{
		public CollectionSheet.ContentTableAttribute	kTableAttribute;
		public RowDataContainer.TableData				kTableData;

		public CacheTable( RowDataContainer.TableData _kTableData, CollectionSheet.ContentTableAttribute _kTableAttribute )
		{
			kTableAttribute	= _kTableAttribute;
			kTableData		= _kTableData;
		}
	}

	/// <summary>
	/// Sheet name used to look up text in the cached localize table when LocalizeString columns are
	/// resolved. While it is empty, those columns are left unset in ordinary tables.
	/// ClearCacheTable does not reset it.
	/// </summary>
	public static string strSelectedLocale = string.Empty;
	/// <summary>
	/// Keyed by table name. BuildTableAsset fills it with optional-typed tables, and every later
	/// build shares it until ClearCacheTable is called.
	/// </summary>
	public static Dictionary<string, CacheTable> dicCacheTables = new Dictionary<string, CacheTable>();

	public static bool AddCacheTable( string strTableName, RowDataContainer.TableData kTableData, CollectionSheet.ContentTableAttribute kTableAttribute )
	{
		// The first table registered under a name is kept. A duplicate is logged and dropped, and
		// false is returned without replacing the existing entry.
		if ( dicCacheTables.ContainsKey( strTableName ) )
		{
			Debug.LogWarning( "SerializeAssetBuilder::AddCacheTable - Conflict ContainKey in dicCachedTables - TableName: " + strTableName );
			return false;
		}

		dicCacheTables.Add( strTableName, new CacheTable( kTableData, kTableAttribute ) );

		return true;
	}

	public static CacheTable GetCacheTable( string strTableName )
	{
		CacheTable kCacheTable = null;

		if ( !dicCacheTables.TryGetValue( strTableName, out kCacheTable ) )
		{
			return null;
		}

		return kCacheTable;
	}

	/// <summary>
	/// Linear scan that returns the first cached table whose attribute has the given optional type,
	/// or null if none does. Dictionary enumeration order is not specified, so when several tables
	/// match, which one is returned is not fixed.
	/// </summary>
	public static CacheTable GetCacheTableByOptional( TypeDefinition.OptionalType enOptional )
	{
		IDictionaryEnumerator it = dicCacheTables.GetEnumerator();
		while ( it.MoveNext() )
		{
			CacheTable kCacheTable = it.Value as CacheTable;
			if ( kCacheTable.kTableAttribute.enOptional == enOptional )
			{
				return kCacheTable;
			}
		}
		return null;
	}

	public static void ClearCacheTable()
	{
		dicCacheTables.Clear();
	}

	public static bool BuildTableAsset( RowDataCache.RowTableData kRowTableData, string strGeneratePath, RowStream kWriteStream )
	{
		// The generated class name is the container namespace, a dot and the table name; for
		// example, namespace N and table Item give "N.Item". If the created object is not a
		// TableData, the as-cast yields null and the build returns false.
		RowDataContainer.TableData kTableData = CodeGenerateUnit.CreateInstanceByType( TypeDefinition.GetAssemblyType( CodeConfiguration.strContainerNamespace + "." + kRowTableData.strTableName ).FullName ) as RowDataContainer.TableData;
		if ( kTableData == null )
		{
			return false;
		}

		// Fields are loaded before the optional check, so a table that goes into the cache holds
		// fully populated sheets.
		LoadFieldValuesFromCache( kTableData, kRowTableData );
		// Cache and localize tables stay in memory for later lookups and are not written. Here
		// false means no file was saved, even though the table was cached or dropped as a
		// duplicate.
		if ( kRowTableData.kAttribute != null && kRowTableData.kAttribute.enOptional != TypeDefinition.OptionalType.Type_None )
		{
			AddCacheTable( kRowTableData.strTableName, kTableData, kRowTableData.kAttribute );
			return false;
		}
		
		if ( !Directory.Exists( strGeneratePath ) )
		{
			Directory.CreateDirectory( strGeneratePath );
		}

		// kWriteStorage is assigned before Save is called. The file name is the table name plus
		// RowConfiguration.strDataStorageExtension.
		kWriteStream.kWriteStorage = kTableData;
		kWriteStream.Save( strGeneratePath, kTableData.strTableName + RowConfiguration.strDataStorageExtension );

		return true;
	}
	
    /// <summary>
    /// Creates one sheet object for each cached sheet, named by the container namespace plus the
    /// sheet name, and passes it to LoadSheetValuesFromCache, which stores it in the table. A sheet
    /// whose class cannot be created is skipped, and the method returns true in every case.
    /// </summary>
    public static bool LoadFieldValuesFromCache( RowDataContainer.TableData kTableData, RowDataCache.RowTableData kRowTableData )
	{
        kTableData.strTableName	= kRowTableData.strTableName;

		RowDataCache.RowSheetData[] arrRowSheetDatas = kRowTableData.GetRowSheetDatasToArray();
		foreach ( RowDataCache.RowSheetData kRowSheetData in arrRowSheetDatas )
		{
			RowDataContainer.SheetData kSheetData = CodeGenerateUnit.CreateInstanceByType( CodeConfiguration.strContainerNamespace + "." + kRowSheetData.strSheetName ) as RowDataContainer.SheetData;
			if ( kSheetData == null )
			{
				continue;
			}
			kSheetData.strSheetName = kRowSheetData.strSheetName;

			LoadSheetValuesFromCache( kTableData, kRowTableData, kRowSheetData, ref kSheetData );
		}

		return true;
	}

	/// <summary>
	/// Returns every element whose column name matches; column-spread collections use this to
	/// gather their cells. It returns null rather than an empty array when the input is empty.
	/// </summary>
	public static RowDataCache.RowDataElement[] FindDataElementsByName( RowDataCache.RowDataElement[] arrRowDataElements, string strFieldName )
	{
		List<RowDataCache.RowDataElement> ltRowDataElements = new List<RowDataCache.RowDataElement>( arrRowDataElements );
		if ( ltRowDataElements.Count <= 0 )
		{
			return null;
		}

		return ltRowDataElements.FindAll(
			delegate( RowDataCache.RowDataElement x )
			{
				return (x.kTypeElement.strName == strFieldName);
		}).ToArray();
	}

	/// <summary>
	/// Same filter applied to the method tag instead of the column name. The localize branch uses
	/// it to find the value-tagged column.
	/// </summary>
	public static RowDataCache.RowDataElement[] FindDataElementsByMethodName( RowDataCache.RowDataElement[] arrRowDataElements, string strMethodName )
	{
		List<RowDataCache.RowDataElement> ltRowDataElements = new List<RowDataCache.RowDataElement>( arrRowDataElements );
		if ( ltRowDataElements.Count <= 0 )
		{
			return null;
		}

		return ltRowDataElements.FindAll(
			delegate( RowDataCache.RowDataElement x )
			{
				return (x.kTypeElement.strMethod == strMethodName);
		}).ToArray();
	}

	/// <summary>
	/// Builds a typed array for one field, with the element type taken from the first platform
	/// type. Values are collected in a reflected List&lt;T&gt; and then copied into an Array of
	/// that exact type, so the field receives T[] rather than object[]. ColumnArray reads the first
	/// value of every element that has the same column name. Other array kinds read every non-empty
	/// value of this one element. A value that fails conversion is logged and left out, so for int
	/// the values "1","x","3" give {1, 3}.
	/// </summary>
	public static void LoadArrayFieldValues( ref RowDataContainer.SheetData.DataUnit kDataUnit, RowDataCache.RowDataElement kRowDataElement, RowDataCache.RowDataElement[] arrRowDataElements )
	{
		System.Type ArrayType	= CodeGenerateUnit.GetSystemTypeFromDeclarations( kRowDataElement.kTypeElement.ltPlatformTypes[0] );
		System.Type ListType	= typeof( List<> ).MakeGenericType( ArrayType );
		IList ltValues			= CodeGenerateUnit.CreateInstanceByType( ListType ) as IList;

		if ( kRowDataElement.kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_ColumnArray )
		{
			RowDataCache.RowDataElement[] arrFindRowDataElements = FindDataElementsByName( arrRowDataElements, kRowDataElement.kTypeElement.strName );
			foreach ( RowDataCache.RowDataElement kFindRowDataElement in arrFindRowDataElements )
			{
				if ( kFindRowDataElement.kValueElment == null )
				{
					continue;
				}

				try
				{
					ltValues.Add( RowDataContainer.SheetData.ConvToSystemTypeObject( ArrayType, kFindRowDataElement.kValueElment.ltValues[0] ) ); 
				}
				catch ( System.Exception e)
				{
					Debug.LogError( "LoadSheetValuesFromCache::LoadArrayFieldValues - DataClass: " + kDataUnit.GetType().ToString() + "Type: " + ArrayType.ToString() + " / Value: " + kFindRowDataElement.kValueElment.ltValues[0] + " / ExceptionDesc: " + e.Message ); 
				}
			}
		}
        else
        {
			foreach ( string strValue in kRowDataElement.kValueElment.ltValues.ToArray() )
			{
				if ( string.IsNullOrEmpty( strValue ) )
				{
					continue;
				}

				try
				{
					ltValues.Add( RowDataContainer.SheetData.ConvToSystemTypeObject( ArrayType, strValue ) );						
				}
				catch ( System.Exception e)
				{
					Debug.LogError( "LoadSheetValuesFromCache::LoadArrayFieldValues - DataClass: " + kDataUnit.GetType().ToString() + "Type: " + ArrayType.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
				}
			}
		}

		// Array.CreateInstance gives an array whose element type is ArrayType, for example int[]
		// for int, and its length is the count of values that converted successfully.
		System.Array arrValues = System.Array.CreateInstance( ArrayType, ltValues.Count );
		for ( int i = 0; i < ltValues.Count; i++ )
		{
			arrValues.SetValue( ltValues[i], i );
		}

		kDataUnit.SetFieldValueByName( kRowDataElement.kTypeElement.strName, arrValues );
	}

	/// <summary>
	/// Uses the same collection logic as LoadArrayFieldValues, with ColumnList in place of
	/// ColumnArray. The reflected List&lt;T&gt; itself is assigned to the field, so no copy into an
	/// array is made.
	/// </summary>
	public static void LoadListFieldValues( ref RowDataContainer.SheetData.DataUnit kDataUnit, RowDataCache.RowDataElement kRowDataElement, RowDataCache.RowDataElement[] arrRowDataElements )
	{
		System.Type ArrayType	= CodeGenerateUnit.GetSystemTypeFromDeclarations( kRowDataElement.kTypeElement.ltPlatformTypes[0] );
		System.Type ListType	= typeof( List<> ).MakeGenericType( ArrayType );
		IList ltValues			= CodeGenerateUnit.CreateInstanceByType( ListType ) as IList;

		if ( kRowDataElement.kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_ColumnList )
		{
			RowDataCache.RowDataElement[] arrFindRowDataElements = FindDataElementsByName( arrRowDataElements, kRowDataElement.kTypeElement.strName );
			foreach ( RowDataCache.RowDataElement kFindRowDataElement in arrFindRowDataElements )
			{
				if ( kFindRowDataElement.kValueElment == null )
				{
					continue;
				}

				try
				{
					ltValues.Add( RowDataContainer.SheetData.ConvToSystemTypeObject( ArrayType, kFindRowDataElement.kValueElment.ltValues[0] ) ); 
				}
				catch ( System.Exception e)
				{
					Debug.LogError( "LoadSheetValuesFromCache::LoadListFieldValues - DataClass: " + kDataUnit.GetType().ToString() + "Type: " + ArrayType.ToString() + " / Value: " + kFindRowDataElement.kValueElment.ltValues[0] + " / ExceptionDesc: " + e.Message ); 
				}
			}
		}
		else
		{
			foreach ( string strValue in kRowDataElement.kValueElment.ltValues.ToArray() )
			{
				if ( string.IsNullOrEmpty( strValue ) )
				{
					continue;
				}

				try
				{
					ltValues.Add( RowDataContainer.SheetData.ConvToSystemTypeObject( ArrayType, strValue ) );						
				}
				catch ( System.Exception e)
				{
					Debug.LogError( "LoadSheetValuesFromCache::LoadListFieldValues - DataClass: " + kDataUnit.GetType().ToString() + "Type: " + ArrayType.ToString() + " / Value: " + strValue + " / ExceptionDesc: " + e.Message );
				}
			}
		}

		kDataUnit.SetFieldValueByName( kRowDataElement.kTypeElement.strName, ltValues );

	}

	/// <summary>
	/// Builds a Dictionary&lt;K,V&gt; from the first two platform types. For ColumnDictionary,
	/// cells with the column's name are split into key-tagged and value-tagged lists and paired by
	/// position. For other dictionary kinds, each value of this element is one key/value string
	/// split by the pair delimiter. An entry that fails conversion, or whose key already exists
	/// (Dictionary.Add throws on a duplicate), is logged and skipped.
	/// </summary>
	public static void LoadDictionaryFieldValues( ref RowDataContainer.SheetData.DataUnit kDataUnit, RowDataCache.RowDataElement kRowDataElement, RowDataCache.RowDataElement[] arrRowDataElements )
	{		
		System.Type KeyType							= CodeGenerateUnit.GetSystemTypeFromDeclarations( kRowDataElement.kTypeElement.ltPlatformTypes[0] );
		System.Type ValueType						= CodeGenerateUnit.GetSystemTypeFromDeclarations( kRowDataElement.kTypeElement.ltPlatformTypes[1] );
		System.Type DictionaryType					= typeof( Dictionary<,> ).MakeGenericType( KeyType, ValueType );
		IDictionary dicValues						= CodeGenerateUnit.CreateInstanceByType( DictionaryType ) as IDictionary;

		if ( kRowDataElement.kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_ColumnDictionary )
		{
			List<RowDataCache.RowDataElement> ltFindRowKeyElements	= new List<RowDataCache.RowDataElement>( FindDataElementsByName( arrRowDataElements, kRowDataElement.kTypeElement.strName ) );
			List<RowDataCache.RowDataElement> ltRowKeyElements		= ltFindRowKeyElements.FindAll( delegate( RowDataCache.RowDataElement x ) { return (x.kTypeElement.strMethod == RowConfiguration.strTag_DictionaryKey); } );
			List<RowDataCache.RowDataElement> ltRowValueElements	= ltFindRowKeyElements.FindAll( delegate( RowDataCache.RowDataElement x ) { return (x.kTypeElement.strMethod == RowConfiguration.strTag_DictionaryValue); } );
			
			if ( ltRowKeyElements.Count != ltRowValueElements.Count )
			{
				Debug.LogWarning( "TableData::LoadDictionaryFieldValues - Dictionary Key, ValueCount was not Match.. FieldName: " + kRowDataElement.kTypeElement.strName );
			}

			// A count mismatch only produces a warning. Pairing stops at the shorter list, so 3
			// keys and 2 values keep the first two pairs.
			int Count = Math.Min( ltRowKeyElements.Count, ltRowValueElements.Count );

			for ( int i = 0; i < Count; i++ )
			{
				// A position with a missing key or value is skipped, and the pairing of later
				// positions does not shift.
				if ( ltRowKeyElements[i].kValueElment == null || ltRowValueElements[i].kValueElment == null )
				{
					continue;
				}	

				try
				{
					dicValues.Add( RowDataContainer.SheetData.ConvToSystemTypeObject( KeyType, ltRowKeyElements[i].kValueElment.ltValues[0] ), RowDataContainer.SheetData.ConvToSystemTypeObject( ValueType, ltRowValueElements[i].kValueElment.ltValues[0] ) );
				}
				catch ( System.Exception e )
				{
					Debug.LogError( "LoadSheetValuesFromCache::LoadDictionaryFieldValues - DataClass: " + kDataUnit.GetType().ToString() + "TypeKey: " + KeyType.ToString() + " / Key: " + ltRowKeyElements[i].kValueElment.ltValues[0] + "TypeValue: " + ValueType.ToString() + " / Value: " + ltRowValueElements[i].kValueElment.ltValues[0] + " / ExceptionDesc: " + e.Message ); 
				}
			}
		}
		else
		{
			// The method tag is checked only to log a warning; parsing continues either way.
			if ( kRowDataElement.kTypeElement.strMethod != RowConfiguration.strTag_DictionaryPair )
			{
				Debug.LogWarning( "TableData::LoadDictionaryFieldValues - Method name must be " + RowConfiguration.strTag_DictionaryPair );
			}

			foreach ( string strValue in kRowDataElement.kValueElment.ltValues.ToArray() )
			{
				if ( string.IsNullOrEmpty( strValue ) )
				{
					continue;
				}	

				// A value without the delimiter gives fewer than two pieces and is skipped. Pieces
				// after the second are ignored.
				string[] arrPair = strValue.Split( RowDataParser.ConvSeperateToChar( RowConfiguration.strTag_DictionaryKey_Delimiter ) );
				if ( arrPair.Length < 2 )
				{
					continue;
				}
				
				try
				{
					dicValues.Add( RowDataContainer.SheetData.ConvToSystemTypeObject( KeyType, arrPair[0] ), RowDataContainer.SheetData.ConvToSystemTypeObject( ValueType, arrPair[1] ) );
				}
				catch ( System.Exception e)
				{
					Debug.LogError( "LoadSheetValuesFromCache::LoadDictionaryFieldValues - DataClass: " + kDataUnit.GetType().ToString() + "TypeKey: " + KeyType.ToString() + " / Key: " + arrPair[0] + "TypeValue: " + ValueType.ToString() + " / Value: " + arrPair[1] + " / ExceptionDesc: " + e.Message ); 
				}

			}
		}

		kDataUnit.SetFieldValueByName( kRowDataElement.kTypeElement.strName, dicValues );
	}

	/// <summary>
	/// Fills one sheet. Each consecutive-data block becomes one DataUnit of the sheet class's
	/// nested segment type, and each element is written to a field according to its reserve type.
	/// The unit is then appended to the sheet, and the sheet is stored in the table under its name.
	/// If there are no blocks, the method returns false without storing the sheet.
	/// </summary>
	public static bool LoadSheetValuesFromCache( RowDataContainer.TableData kTableData, RowDataCache.RowTableData kRowTableData, RowDataCache.RowSheetData kRowSheetData, ref RowDataContainer.SheetData kSheetData )
	{
		RowDataCache.RowConsecutiveData[] arrRowConsecutiveDatas = kRowSheetData.GetConsecutiveDatasToArray();
		if ( arrRowConsecutiveDatas == null || arrRowConsecutiveDatas.Length <= 0 )
		{
			return false;
		}

		// Index counts created DataUnits from 0 and is passed to the arrange-option setters, so it
		// equals the number of units created before the current one. A block whose unit cannot be
		// created does not advance it.
		int Index = -1;
		CollectionSheet.ArrangeOption[] arrArrangeOptions = kRowSheetData.kAttribute.GetArrangeOptionsToArray();

		foreach ( RowDataCache.RowConsecutiveData kConsecutiveData in arrRowConsecutiveDatas )
		{
			// A collection field spread over several columns appears as several elements with the
			// same name. This list makes each such field load only once per unit.
			List<string> ltIgnoreFieldNames	= new List<string>();
			RowDataContainer.SheetData.DataUnit kDataUnit = CodeGenerateUnit.CreateInstanceByType( kSheetData.GetType().GetNestedType( CodeConfiguration.strData_SegmentClassName ) ) as RowDataContainer.SheetData.DataUnit;
			if ( kDataUnit == null )
			{
				continue;
			}
			Index++;
			
			RowDataCache.RowDataElement[] arrRowDataElements = kConsecutiveData.GetDataElementsToArray();
			foreach ( RowDataCache.RowDataElement kRowDataElement in arrRowDataElements )
			{
				// A plain or localized-string column named by an arrange option's first platform
				// type calls the sheet's "Set" plus method setter with the raw value and the unit
				// index. For example, option method ById calls SetById(value, index).
				if ( kRowDataElement.kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_None || kRowDataElement.kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_LocalizeString ) // None, LocalizeString
				{
					foreach ( CollectionSheet.ArrangeOption kArrangeOption in arrArrangeOptions )
					{
						if ( kArrangeOption.kTypeDeclarations.ltPlatformTypes[0] == kRowDataElement.kTypeElement.strName && kRowDataElement.kValueElment != null )
						{
							kSheetData.SetFieldValuesByMethodName( "Set" + kArrangeOption.kTypeDeclarations.strMethod, CodeGenerateUnit.GetSystemTypeFromDeclarations( kRowDataElement.kTypeElement.ltPlatformTypes[0] ), kRowDataElement.kValueElment.ltValues[0], typeof( int ), Index.ToString() );
						}
					}
				}

				RowDataCache.RowTypeElement kRowTypeDeclaration = kRowDataElement.kTypeElement;
				if ( kRowTypeDeclaration == null )
				{
					continue;
				}

				if ( kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_None )
				{
					if ( kRowDataElement.kValueElment == null )
					{
						Debug.LogWarning( "TableData::LoadSheetValuesFromCache - kValueElmt Count is Zero.. TableName: " + kRowTableData.strTableName + " / SheetName: " + kRowSheetData.strSheetName + " / ColumnName: " + kRowTypeDeclaration.strName );
						continue;
					}

					// A plain column's field is set from the first raw string of its cell.
					kDataUnit.SetFieldValueByName( kRowTypeDeclaration.strName, kRowDataElement.kValueElment.ltValues[0] );
				}
				else if ( kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_LocalizeString )
				{ 
					// In an ordinary table, a localized column holds a key. The key is replaced by
					// the text from the cached localize table's sheet for strSelectedLocale, and
					// the key itself is used when no text is found. Without a localize table,
					// locale or matching sheet, the field is not set.
					if ( kRowTableData.kAttribute.enOptional != TypeDefinition.OptionalType.Type_Localize )
					{
						CacheTable kCacheTable = GetCacheTableByOptional( TypeDefinition.OptionalType.Type_Localize );
						if ( kCacheTable != null && kCacheTable.kTableData != null && !string.IsNullOrEmpty( strSelectedLocale ) )
						{
                            RowDataContainer.SheetData kCacheSheetData = kCacheTable.kTableData.GetSheetData(strSelectedLocale);
							if ( kCacheSheetData != null && kRowDataElement.kValueElment != null )
							{
								string strLocalString = kCacheSheetData.GetLocalizeString( Convert.ToString( kRowDataElement.kValueElment.ltValues[0] ) );
								if ( string.IsNullOrEmpty( strLocalString ) )
								{
									strLocalString = kRowDataElement.kValueElment.ltValues[0];
								}
								kDataUnit.SetFieldValueByName( kRowTypeDeclaration.strName, strLocalString );
							}
						}
					}
					else
					{
						// Inside the localize table itself, the key-tagged column registers a
						// key-to-text pair on the sheet through the localize setter. The text
						// comes from the first value-tagged column of the same block.
						RowDataCache.RowDataElement[] arrFindRowDataElements = FindDataElementsByMethodName( arrRowDataElements, RowConfiguration.strTag_LocalizeValue );
						if ( kRowDataElement.kValueElment == null || arrFindRowDataElements[0].kValueElment == null )
						{
							continue;
						}
						if ( kRowDataElement.kTypeElement.strMethod == RowConfiguration.strTag_LocalizeKey )
						{
							kSheetData.SetFieldValuesByMethodName( "Set" + CodeConfiguration.strLocalize_AccessMethod, typeof( string ), kRowDataElement.kValueElment.ltValues[0], typeof( string ), arrFindRowDataElements[0].kValueElment.ltValues[0] );
						}
					}
				}
				else
				{
					// Skips a collection field already loaded for this unit, because the loaders
					// read all same-named columns on the first hit.
					if ( !string.IsNullOrEmpty( ltIgnoreFieldNames.Find( delegate( string x ) { return x == kRowTypeDeclaration.strName; } ) ) )
					{
						continue;
					}
					ltIgnoreFieldNames.Add( kRowTypeDeclaration.strName );

					if ( (kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_Array) || (kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_ColumnArray) )
					{
						LoadArrayFieldValues( ref kDataUnit, kRowDataElement, arrRowDataElements );
					}
					else if ( (kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_List) || (kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_ColumnList) )
					{
						LoadListFieldValues( ref kDataUnit, kRowDataElement, arrRowDataElements );
					}
					else if ( (kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_Dictionary) || (kRowTypeDeclaration.enReserveType == TypeDefinition.ReserveType.Type_ColumnDictionary) )
					{
						LoadDictionaryFieldValues( ref kDataUnit, kRowDataElement, arrRowDataElements );
					}
				}
			}

			kSheetData.AddDataUnit( kDataUnit );
		}

        // Runs even if every block's unit was skipped, so the sheet is stored whenever at least
        // one block exists.
        kTableData.SetSheetData(kRowSheetData.strSheetName, kSheetData);

		return true;
	}
}
