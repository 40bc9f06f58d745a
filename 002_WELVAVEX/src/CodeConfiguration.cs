/*
 * Holds, as public static fields, the identifiers and file extensions that the code generator
 * writes into generated source, such as namespace, class, enum, method and field names. The fields
 * are not readonly, so any assignment before generation changes every file generated afterwards.
 * Generated code that other scripts reference by name must be changed together with these values.
 */
using System.CodeDom;

public	class	CodeConfiguration
{
	public static string	strData_SegmentClassName							= "DataSegment";

	/// <summary>
	/// Names of the generated sheet enum and of the lookup method, with its parameter, key and
	/// value names.
	/// </summary>
	public static string	strSheetEnumName									= "SheetType";
	public static string	strGetSheetMethodName								= "GetSheetDataByType";
	public static string	strGetSheetMethodParameterName						= "enSheetType";
	public static string	strGetDictionaryKeyName								= "FindKey";
	public static string	strGetDictionaryValueName							= "iDataIndex";


	public static string	strSegmentCommitValueMethodName						= "SetFieldValueByName";
	public static string	strSegmentCommitValuesByMethodName					= "SetFieldValuesByMethodName";

	/// <summary>
	/// Empty by default, so these prefixes add nothing to generated names unless they are assigned.
	/// </summary>
	public static string	strTableClassNamePrefix								= string.Empty;
	public static string	strSheetClassNamePrefix								= string.Empty;
	public static string	strSheetEnumDeclarePrefix							= string.Empty;
	/// <summary>
	/// Prepended to the table name for per-table output files; left empty, a table named Item is
	/// written as Item.cs with the default extension.
	/// </summary>
	public static string	strGenerateCodeNamePrefix							= string.Empty;

	/// <summary>
	/// Namespace wrapping all generated types; with strRepository_ClassName it forms
	/// RowDataContainer.Repository, the type the demo scripts instantiate, so renaming either one
	/// breaks them.
	/// </summary>
	public static string	strContainerNamespace								= "RowDataContainer";
	public static string	strGenerateCodeExtension							= ".cs";
	public static string	strGenerateHashExtension							= ".hash";

    #region Localize Access Method Properties..

    /// <summary>
    /// Names for the generated localization registry and its access method; the value stands as
    /// written, and code that refers to the generated container must use the same text.
    /// </summary>
    public	static	string	strLocalize_ContainerName							= "dicLocalizeReigstry";
    public	static	string	strLocalize_AccessMethod							= "LocalizeString";

    #endregion

    #region Repository Class Properties..

    public	static	string	strRepository_ClassName								= "Repository";
	/// <summary>
	/// Holds the text Application.persistentDataPath itself, not a resolved directory.
	/// </summary>
	public	static	string	strRepository_TableCachePath						= "Application.persistentDataPath";
	public	static	string	strRepository_TableCacheDirectory					= "Tables";

	public	static	string	strRepository_TableEnumName							= "TableType";
	public	static	string	strRepository_TableEnumName_Prefix					= string.Empty;

	public	static	string	strRepositoryVariable_LatestLoadedPath				= "strLoadedDataPath";
	public	static	string	strRepositoryVariable_DownloadRetryCount			= "iRetryCount";
	public	static	string	strRepositoryVariable_DownloadRetryInterval			= "fRetryInterval";

	/// <summary>
	/// Field names emitted into the generated repository for its table, hash and check-list
	/// collections.
	/// </summary>
	public	static	string	strRepositoryVariable_TableDictionary				= "dicTableRegistry";
	public	static	string	strRepositoryVariable_TableHashDictionary			= "dicTableHashRegistry";
	public	static	string	strRepositoryVariable_TableValidCheckList			= "ltValidCheckTableRegistry";

	/// <summary>
	/// Method names emitted into the generated repository; the demo scripts call LoadTableFromURL
	/// and LoadAllTablesFromPath by these names.
	/// </summary>
	public	static	string	strRepositoryMethod_LoadAllTablesFromPath			= "LoadAllTablesFromPath";
	public	static	string	strRepositoryMethod_LoadTableFromPath				= "LoadTableFromPath";
	public	static	string	strRepositoryMethod_MemoryMemory					= "LoadTableFromMemory";
	public	static	string	strRepositoryMethod_GetTable						= "GetTableData";
	public	static	string	strRepositoryMethod_GetTableByType					= "GetTableDataByType";
	public	static	string	strRepositoryMethod_GetSheet						= "GetSheetData";
	public	static	string	strRepositoryMethod_GetDataUnit						= "GetDataUnit";
	public	static	string	strRepositoryMethod_SetTable						= "SetTableData";
	public	static	string	strRepositoryMethod_GetTableCount					= "GetTableDataCount";
	public	static	string	strRepositoryMethod_Initialize						= "Initialize";
	public	static	string	strRepositoryMethod_LoadTableFromURL				= "LoadTableFromURL";
	public	static	string	strRepositoryMethod_GetContentCachePath				= "GetContentCachePath";
	public	static	string	strRepositoryMethod_RemoveContentsFromCache			= "RemoveContentsFromCache";
	public	static	string	strRepositoryMethod_CompareHash						= "CheckValidateHash";
	public	static	string	strRepositoryMethod_GetTableNames					= "GetTableNamesToArray";
	public	static	string	strRepositoryMethod_CoroutineVerification			= "Coroutine_ContentVerification";
	public	static	string	strRepositoryMethod_LoadDataFromContentCache		= "LoadDataFromContentCache";
	public	static	string	strRepositoryMethod_AddTableHashKey					= "AddTableHashKey";
	public	static	string	strRepositoryMethod_InitializeStructureMetas		= "InitializeStructureMetas";

	#endregion

	public	static	int		iProtoBuf_InheritanceStartTags						= 100;
}
