//  파일 포맷은 Excel을 기준으로 하지만 읽어들이는 과정은 중간단계에서 IRowStream 을 상속한 상속 클래스를 활용한다..
//  파일 로더는 파일 경로 또는 MemoryStream 으로부터 로드하려는 파일 데이터를 받아도록 하고, IRowStream 에 상속받은 상속 객체만 다른 타입으로 바꿔주면 테이블화 과정은 바뀌지 않도록 한다..

public class RowConfiguration
{
    public static RowStreamManager.StreamType enUseStreamType = RowStreamManager.StreamType.Type_RowStreamPB;

    /// <summary>
    /// Zero-based row indices for data tables; values start at row 4, leaving rows 2 and 3 between
    /// type and values.
    /// </summary>
    public static int iTable_DataNameRow = 0;
    public static int iTable_DataTypeRow = 1;
    public static int iTable_DataValueRow = 4;
    
    /// <summary>
    /// Row 0 of each management sheet is its header, so values start at row 1.
    /// </summary>
    public static int iEssential_Collection_ValueRow = 1;
    public static int iEssential_Collection_TableColumn = 0;
    public static int iEssential_Collection_SheetColumn = 1;
    public static int iEssential_Collection_ArrangeOptionColumn = 2;

    public static int iEssential_Definition_ValueRow = 1;
    public static int iEssential_Definition_TypeColumn = 0;
    public static int iEssential_Definition_KeywordColumn = 1;

    public static int iEssential_Exception_ValueRow = 1;
    public static int iEssential_Exception_TableColumn = 0;
    public static int iEssential_Exception_SheetColumn = 1;
    public static int iEssential_Exception_TypeColumn = 2;
    public static int iEssential_Exception_NameColumn = 3;
    public static int iEssential_Exception_ValueColumn = 4;

    /// <summary>
    /// A table name in the Collection sheet may carry a subject form using these tags; only its
    /// first parsed argument is used as the table key.
    /// </summary>
    public static string strTag_Subject_In = "<";
    public static string strTag_Subject_Out = ">";
    public static string strTag_Subject_Method = ":";
    public static string strTag_Subject_Argumnet = ",";
    /// <summary>
    /// Several separators share ";", so a value containing ";" cannot appear inside a list, array,
    /// dictionary pair or arrange option.
    /// </summary>
    public static string strTag_ArrangeOption_Delimiter = ";";
    public static string strTag_DictionaryKey_Delimiter = ":";
    public static string strTag_DictionaryPair_Delimiter = ";";
    public static string strTag_ListValue_Delimiter = ";";
    public static string strTag_ArrayValue_Delimiter = ";";

    //  RowStreamCSV의 테이블 파일의 마지막 데이터.
    public static string strTag_EndofData = "EOF";

    //  데이터 딕셔너리의 Key/Value 구성방식과 Localize Key/Value 구조를 비교해보면 알 수 있듯이, List 나 배열 방식과는 달리 이 방식은 과도하게 테이블을 오염시키긴 한다..
    //  이 방식의 문제점은 딕셔너리 전용의 키와 밸류의 키워드가 입력되어야 하고, 또 Dictionary로 사용되는 Pair의 Element마다 별도의 데이터 순서가 있어야 확장이 가능하나 이전 데이터의 버전 호환 가능성이 하락한다는 점이다..
    public static string strTag_DictionaryKey = "Key";
    public static string strTag_DictionaryValue = "Value";
    public static string strTag_DictionaryPair = "Pair";

    public static string strTag_LocalizeKey = "Key";
    public static string strTag_LocalizeValue = "Value";
    
    //  TableManager는 Table들의 관리를 위한 정보를 담고 있는 테이블.. 
    //  아직 특별한 용도를 사용하지는 않는다.. 
    public static string strEssentialTable = "TableManagement";

    public static string strExcelExtension = ".xlsx";
    public static string strDataStorageExtension = ".dsf";
    /// <summary>
    /// Also the name WriteCachedContents writes to, so the download URL should end with this name
    /// for the cache to be found again.
    /// </summary>
    public static string strDataContentName = "DataContents.dcf";
    
    public static string strEssentialSheet_Collection = "Collection";
    public static string strEssentialSheet_Declaration = "Declaration";
    public static string strEssentialSheet_Exception = "Exception";

    public static string strTableRepositoryPath = "D:/Projects/KOR/ProjectLD/Table";
    public static string strTableGenerateCodePath_Nest = "Assets/AssistSolution/TableGenerator/Scripts";
    public static string strTableGenerateCodePath_Impl = "Assets/Scripts/DataTables";
    public static string strTableGenerateAssetPath = "Assets/Resources/Propertys";
    
    public static string strUploadTableRepository = RowConfiguration.strTableGenerateAssetPath;

    public static string strExportProject_ProjectName = "AOTNativeSerializer";
    public static string strExportProject_MetaLibraryName = "ASMetaLibrary";
    public static string strExportProject_MetaSerializerName = "ASMetaSerializer";
    public static string strExportProject_ProjectPath = RowConfiguration.strExportProject_ProjectName;
    public static string strExportProject_MetaLibraryPath = RowConfiguration.strExportProject_ProjectName + "/" + RowConfiguration.strExportProject_MetaLibraryName;
    public static string strExportProject_MetaSerializerPath = RowConfiguration.strExportProject_ProjectName + "/" + RowConfiguration.strExportProject_MetaSerializerName;
    public static string strExportProject_ProjectResourcePath = "Assets/AssistSolution/TableGenerator/" + RowConfiguration.strExportProject_ProjectName;
    public static string strExportProject_ProjectResourceName = RowConfiguration.strExportProject_ProjectName + ".zip";
}
