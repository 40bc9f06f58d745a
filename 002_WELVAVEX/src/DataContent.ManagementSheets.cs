/*
 * Builds table-management metadata from the three essential sheets of an Excel-format row stream.
 * EssentialTable.LoadFromStream passes the Declaration, Exception and Collection sheets to one
 * parser each, in that order. Declarations (a type name per keyword) and exception strings
 * (grouped by column) go into static dictionaries on DeclarationSheet and ExceptionSheet. Those
 * dictionaries are shared process-wide, and each parse clears its dictionary before refilling it.
 * The collection parse instead builds a fresh CollectionSheet instance that maps each table to its
 * listed sheets and their arrange options, and stores it through SetSheetData under the Collection
 * sheet name. Lookups report a miss with null, or with an empty string in
 * GetContentTableNameByIndex.
 */
using UnityEngine;

//  Table을 일일이 컴파일하지 않는다..
//  Table은 Contents 로 패킹해서 서버로 스트리밍한다.
//  보여지는 리소스가 아닌, 테이블과 같은 데이터성 리소스는 일정 단위로 묶어서 서비스해야 한다..
//  DataContentLoader 는 씬 최초 진입시 DataContent 요구 통신을 하고,
//  DataContent 를 받으면 DataContent::ImportTables 를 통해 Contents 로부터 Table 을 임포트하도록 한다..
//  Contents 에 포함된 각 테이블은 암호화를 하여 전송하되, 로컬 단말 기기에는 암호화된 상태로 보관 후, 로드시 램상에서 암호를 풀어서 로드하는 방식을 추구한다..
//  로드한 Table 은 DataTableManager에 등록하고, Table을 사용하는 개체는 DataTableManager를 통해 테이블을 소비한다.
//  DataTableManager 는 DataContentLoader 로부터 DataContent 를 전달 받으면, DataTableIndexTables 에 포함된 TBaseContent를 로드하여 테이블을 업데이트 하도록 한다..
public class ExceptionSheet : RowDataContainer.SheetData
{
    /// <summary>
    /// Strings of one exception group, kept in insertion order; AddString drops repeats.
    /// </summary>
    public class ExceptionSet
    {
        public System.Collections.Generic.List<string> ltExceptionString = new System.Collections.Generic.List<string>();

        public void AddString(string strString)
        {
            // List.Find returns null when nothing matches, so the string is appended only when no
            // equal entry is stored yet; adding "A" twice leaves one entry.
            if(string.IsNullOrEmpty(ltExceptionString.Find(x => { return x == strString;  })))
                ltExceptionString.Add(strString);
        }

        public string[] GetStringsToArray()
        {
            return ltExceptionString.ToArray();
        }

        /// <summary>
        /// Matches by substring, not by equality: with the set {"Temp"}, both "TempItem" and
        /// "ItemTemp" return true while "Item" returns false. It iterates a copy of the list.
        /// </summary>
        public bool CheckContain(string strCheckString)
        {
            foreach(string iter in ltExceptionString.ToArray())
            {
                if(strCheckString.Contains(iter))
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Static and keyed by group number, so every caller shares the same groups; ParseException
    /// fills it using the column index as the group.
    /// </summary>
    public static System.Collections.Generic.Dictionary<int, ExceptionSet> dicExcetionSets = new System.Collections.Generic.Dictionary<int, ExceptionSet>();

    /// <summary>
    /// Creates the group's set on first use, then adds through AddString, so duplicates within a
    /// group are ignored.
    /// </summary>
    public static void AddExceptionString(int iExceptGroup, string strExceptString)
    {
        ExceptionSet kExceptionSet = null;
        if(dicExcetionSets.TryGetValue(iExceptGroup, out kExceptionSet) == false)
        {
            kExceptionSet = new ExceptionSet();
            dicExcetionSets.Add(iExceptGroup, kExceptionSet);
        }

        kExceptionSet.AddString(strExceptString);
    }

    public static ExceptionSet GetExceptionSet(int iExceptGroup)
    {
        ExceptionSet kExceptionSet = null;
        if(dicExcetionSets.TryGetValue(iExceptGroup, out kExceptionSet) == false)
            return null;

        return kExceptionSet;
    }

    /// <summary>
    /// Returns false for an unknown group or a null or empty check string; otherwise returns true
    /// when any string of the group occurs inside strCheckString.
    /// </summary>
    public static bool ValidateExceptionString(int iExceptGroup, string strCheckString)
    {
        ExceptionSet kExceptionSet = GetExceptionSet(iExceptGroup);

        if (kExceptionSet == null || string.IsNullOrEmpty(strCheckString))
            return false;

        return kExceptionSet.CheckContain(strCheckString);
    }

    /// <summary>
    /// ParseException calls this before refilling, so a reload does not merge with groups from an
    /// earlier sheet.
    /// </summary>
    public static void ClearExceptionSets()
    {
        dicExcetionSets.Clear();
    }
}

public class DeclarationSheet : RowDataContainer.SheetData
{
    public class DeclarationSet
    {
        public string strTypeName = string.Empty;
        public string strTypeKeyword = string.Empty;

        public DeclarationSet(string _strTypeName, string _strTypeKeyword)
        {
            strTypeName = _strTypeName;
            strTypeKeyword = _strTypeKeyword;
        }
    }

    /// <summary>
    /// Static map keyed by keyword, not by type name, so one type name may appear under several
    /// keywords.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, DeclarationSet> dicDeclarationSets = new System.Collections.Generic.Dictionary<string, DeclarationSet>();

    public static bool AddDeclaration(string strTypeName, string strTypeKeyword)
    {
        // A keyword already present is logged and rejected, so the first declaration of a keyword
        // wins and later rows with it are dropped.
        if(dicDeclarationSets.ContainsKey(strTypeKeyword))
        {
            Debug.LogError("DeclarationSheet::SetDeclaration - Conflict Declaration Type.. strTypeName: " + strTypeName + " / strTypeKeyword: " + strTypeKeyword);
            return false;
        }

        // Empty names are rejected without a log, unlike a repeated keyword.
        if (string.IsNullOrEmpty(strTypeName) || string.IsNullOrEmpty(strTypeKeyword))
            return false;

        dicDeclarationSets.Add(strTypeKeyword, new DeclarationSet(strTypeName, strTypeKeyword));
        return true;
    }

    public static DeclarationSet GetDeclarationByKeyword(string strTypeKeyword)
    {
        DeclarationSet kDeclaration = null;

        if (dicDeclarationSets.TryGetValue(strTypeKeyword, out kDeclaration) == false)
            return null;

        return kDeclaration;
    }

    /// <summary>
    /// Linear scan over a snapshot of all declarations; returns the first one with a matching type
    /// name in dictionary enumeration order, or null when none matches.
    /// </summary>
    public static DeclarationSet GetDeclarationByTypeName(string strTypeName)
    {
        System.Collections.Generic.List<DeclarationSet> ltDeclarationSet = new System.Collections.Generic.List<DeclarationSet>(GetDeclarationsToArray());

        if (ltDeclarationSet.Count <= 0)
            return null;

        return ltDeclarationSet.Find(x => { return x.strTypeName == strTypeName; });
    }

    /// <summary>
    /// Copies the values into a new array through the non-generic enumerator; the as-cast skips any
    /// value that is null.
    /// </summary>
    public static DeclarationSet[] GetDeclarationsToArray()
    {
        System.Collections.Generic.List<DeclarationSet> ltContainer = new System.Collections.Generic.List<DeclarationSet>();
        System.Collections.IDictionaryEnumerator kEnumerator = (System.Collections.IDictionaryEnumerator)dicDeclarationSets.GetEnumerator();

        while (kEnumerator.MoveNext())
        {
            DeclarationSet kDeclarationSet = kEnumerator.Value as DeclarationSet;

            if (kDeclarationSet == null)
                continue;

            ltContainer.Add(kDeclarationSet);
        }

        return ltContainer.ToArray();
    }

    public static void ClearDeclarations()
    {
        dicDeclarationSets.Clear();
    }
}

public class CollectionSheet : RowDataContainer.SheetData
{
    /// <summary>
    /// Wraps one RowDataCache.RowTypeElement; ParseCollection receives arrays of these from
    /// RowDataParser.CreateArrangeOptionByKeyword.
    /// </summary>
    public class ArrangeOption
    {
        public RowDataCache.RowTypeElement kTypeDeclarations;

        public ArrangeOption(RowDataCache.RowTypeElement _kTypeDeclarations)
        {
            kTypeDeclarations = _kTypeDeclarations;
        }
    }

    /// <summary>
    /// Ordered arrange options for one sheet; the list stays empty when the sheet's option cell
    /// yields no options.
    /// </summary>
    public class ContentSheetAttribute
    {
        public System.Collections.Generic.List<ArrangeOption> ltArrangeOptions = new System.Collections.Generic.List<ArrangeOption>();

        public void AddArrangeOption(ArrangeOption kArrangeOption)
        {
            ltArrangeOptions.Add(kArrangeOption);
        }

        public int GetArrangeOptionsCount()
        {
            return ltArrangeOptions.Count;
        }

        public ArrangeOption[] GetArrangeOptionsToArray()
        {
            return ltArrangeOptions.ToArray();
        }
    }

    /// <summary>
    /// The optional type is set once, when AddContentSheet first creates the table; both editor
    /// flags start as true.
    /// </summary>
    public class ContentTableAttribute
    {
        public TypeDefinition.OptionalType enOptional = TypeDefinition.OptionalType.Type_None;
        public bool bFoldOutOnEditor = true;
        public bool bCheckedOnEditor = true;
    }

    public class ContentSheet
    {
        public ContentSheetAttribute kAttribute = null;
        public string strSheetName = string.Empty;

        public void Initialize(string _strSheetName, ContentSheetAttribute _kAttribute)
        {
            strSheetName = _strSheetName;
            kAttribute = _kAttribute;
        }
    }

    public class ContentTable
    {
        public ContentTableAttribute kAttribute = null;
        public string strTableName = string.Empty;

        /// <summary>
        /// Sheets in the order AddContentSheet appended them; names are not checked for uniqueness,
        /// so GetContentSheet returns the first match.
        /// </summary>
        public System.Collections.Generic.List<ContentSheet> ltContentSheets = new System.Collections.Generic.List<ContentSheet>();

        public int GetcontentSheetCount()
        {
            return ltContentSheets.Count;
        }
        
        public ContentSheet GetContentSheet(string strSheetName)
        {
            return ltContentSheets.Find(x => { return x.strSheetName == strSheetName; });
        }

        public ContentSheet[] GetContentSheetsToArray()
        {
            return ltContentSheets.ToArray();
        }

        /// <summary>
        /// Names come back in the same order as ltContentSheets.
        /// </summary>
        public string[] GetContentSheetNamesToArray()
        {
            System.Collections.Generic.List<string> ltContainer = new System.Collections.Generic.List<string>();
            ContentSheet[] arrContentSheet = GetContentSheetsToArray();

            foreach (var iter in arrContentSheet)
                ltContainer.Add(iter.strSheetName);

            return ltContainer.ToArray();
        }
    }

    /// <summary>
    /// Per instance, unlike the static declaration and exception maps; ParseCollection fills a new
    /// CollectionSheet on each call.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, ContentTable> dicContentTables = new System.Collections.Generic.Dictionary<string, ContentTable>();
    
    public void AddContentSheet(string strContentTableName, ContentSheet kContentSheet)
    {
        // The key is the first element that RowDataParser.ParseSubjectArguments returns for the
        // raw name, so raw names yielding the same first element share one ContentTable.
        string strSubjectTableName = RowDataParser.ParseSubjectArguments(strContentTableName)[0];

        ContentTable kContentTable = null;
        if (dicContentTables.TryGetValue(strSubjectTableName, out kContentTable) == false)
        {
            kContentTable = new ContentTable();
            kContentTable.strTableName = strSubjectTableName;
            kContentTable.kAttribute = new ContentTableAttribute();
            // Parsed from the raw name of the sheet that creates the table; later raw names
            // mapping to the same key do not change it.
            kContentTable.kAttribute.enOptional = RowDataParser.ParseOptionalType(strContentTableName);
            dicContentTables.Add(strSubjectTableName, kContentTable);
        }

        // Appended with no duplicate check, whether the table is new or already exists.
        kContentTable.ltContentSheets.Add(kContentSheet);
    }

    public ContentTable GetContentTable(string strTableName)
    {
        ContentTable kContentTable = null;
        if (dicContentTables.TryGetValue(strTableName, out kContentTable) == false)
            return null;

        return kContentTable;
    }

    public ContentTable[] GetContentTablesToArray()
    {
        System.Collections.Generic.List<ContentTable> ltContainer = new System.Collections.Generic.List<ContentTable>();
        System.Collections.IDictionaryEnumerator kEnumerator = dicContentTables.GetEnumerator();
        while(kEnumerator.MoveNext())
            ltContainer.Add(kEnumerator.Value as ContentTable);

        return ltContainer.ToArray();
    }

    public string[] GetContentTableNamesToArray()
    {
        System.Collections.Generic.List<string> ltContainer = new System.Collections.Generic.List<string>();
        ContentTable[] arrContentTable = GetContentTablesToArray();

        foreach (var iter in arrContentTable)
            ltContainer.Add(iter.strTableName);

        return ltContainer.ToArray();
    }

    /// <summary>
    /// The index follows the dictionary's enumeration order. With three tables, index 3 returns an
    /// empty string instead of reading past the name array.
    /// </summary>
    public string GetContentTableNameByIndex(int iContentIndex)
    {
        if (iContentIndex >= dicContentTables.Count)
            return string.Empty;

        return GetContentTableNamesToArray()[iContentIndex];
    }

    /// <summary>
    /// Returns the first table whose optional type matches, or null when there are no tables or
    /// none matches.
    /// </summary>
    public ContentTable GetContentTableByOptional(TypeDefinition.OptionalType enOptional)
    {
        System.Collections.Generic.List<ContentTable> ltContentTables = new System.Collections.Generic.List<ContentTable>(GetContentTablesToArray());

        if (ltContentTables.Count <= 0)
            return null;

        return ltContentTables.Find(x => { return x.kAttribute.enOptional == enOptional; });
    }

    public ContentSheet GetContentSheet(string strTableName, string strSheetName)
    {
        ContentTable kContentTable = null;
        if (dicContentTables.TryGetValue(strTableName, out kContentTable) == false)
            return null;

        return kContentTable.ltContentSheets.Find(x => { return x.strSheetName == strSheetName; });
    }

    /// <summary>
    /// Returns null rather than an empty array when the table is unknown, so callers must check
    /// before iterating.
    /// </summary>
    public ContentSheet[] GetContentSheetsToArray(string strTableName)
    {
        ContentTable kContentTable = null;
        if (dicContentTables.TryGetValue(strTableName, out kContentTable) == false)
            return null;

        return kContentTable.ltContentSheets.ToArray();
    }
}

public class EssentialTable : RowDataContainer.TableData
{
    /// <summary>
    /// Accepts only an Excel stream; any other RowStream logs and returns false. Each parser logs
    /// and skips its own missing sheet, and the method still returns true.
    /// </summary>
    public virtual bool LoadFromStream(RowStream kRowStream)
    {
        // The table name is assigned before the stream type is checked, so it is set even when
        // loading fails.
        strTableName = RowConfiguration.strEssentialTable;

        RowStreamExcel kRowStreamExcel = kRowStream as RowStreamExcel;

        if (kRowStreamExcel == null)
        {
            Debug.LogError("TableCollection::LoadExcelFormat - RowStreamExcel is null..");
            return false;
        }

        ParseDeclaration(kRowStreamExcel.FindDataTable(RowConfiguration.strEssentialSheet_Declaration));
        ParseException(kRowStreamExcel.FindDataTable(RowConfiguration.strEssentialSheet_Exception));
        ParseCollection(kRowStreamExcel.FindDataTable(RowConfiguration.strEssentialSheet_Collection));

        return true;
    }

    //  TableCollection::Initalize에서 호출해 주는 함수..
    //  DataTable을 활용하여 테이블 관리 정보 Table을 인식하고 테이블에 속해있는 각 시트별로 로드 함수를 호출해준다..
    //  각 Sheet별로 RowElement의 종류와 구조를 파악해주어서, Row 단위의 역직렬화 과정을 호출해도록 해준다..
    //  Sheet 자체의 구조는 동일하나 각 Row에 표시된 RowElement의 구문이 다를 수 있으므로, Row/Column 별로 역직렬화 함수는 각각 호출되어야 할 수 있다.
    public virtual void ParseDeclaration(System.Data.DataTable kDataTable)
    {
        if(kDataTable == null)
        {
            Debug.LogError("EssentialTable::ParseDeclaration - FindDataTable was Failed.. SheetName: " + RowConfiguration.strEssentialSheet_Declaration);
            return;
        }

        // Clearing first makes each parse a full replacement of the static declarations rather
        // than a merge.
        DeclarationSheet.ClearDeclarations();

        //  시작 Row 는 System.Data.DataTable 검색시 2로 해줘야.....
        for (int iter_row = RowConfiguration.iEssential_Collection_ValueRow; iter_row < kDataTable.Rows.Count; iter_row++)
        {
            System.Data.DataRow kRow = kDataTable.Rows[iter_row];

            if (kRow == null)   // For Skipping Row..
                continue;

            // An empty cell value such as DBNull turns into an empty string through ToString, so
            // blank rows reach the skip below.
            string strProcessedTypeName = kRow[kDataTable.Columns[RowConfiguration.iEssential_Definition_TypeColumn].ColumnName].ToString();
            string strProcessedKeywordName = kRow[kDataTable.Columns[RowConfiguration.iEssential_Definition_KeywordColumn].ColumnName].ToString();

            if (string.IsNullOrEmpty(strProcessedTypeName) || string.IsNullOrEmpty(strProcessedKeywordName))
                continue;

            // The result is ignored; a repeated keyword is logged inside AddDeclaration and that
            // row is dropped.
            DeclarationSheet.AddDeclaration(strProcessedTypeName, strProcessedKeywordName);
        }
    }

    public virtual void ParseException(System.Data.DataTable kDataTable)
    {
        if(kDataTable == null)
        {
            Debug.LogError("EssentialTable::ParseException - FindDataTable was Failed.. SheetName: " + RowConfiguration.strEssentialSheet_Exception);
            return;
        }

        // All groups are cleared first, so only strings from this sheet remain.
        ExceptionSheet.ClearExceptionSets();

        // Reads exactly five columns, 0 to 4, one column at a time; each column index becomes the
        // group key, matching the values 0 to 4 of the iEssential_Exception column constants in
        // RowConfiguration.
        for(int iColumn = 0; iColumn < 5; iColumn++)
        {
            for(int iRow = RowConfiguration.iEssential_Exception_ValueRow; iRow < kDataTable.Rows.Count; iRow++)
            {
                System.Data.DataRow kRow = kDataTable.Rows[iRow];

                if (kRow == null)   // For Skipping Row..
                    continue;

                string strString = kRow[kDataTable.Columns[iColumn].ColumnName].ToString();

                if (string.IsNullOrEmpty(strString))
                    continue;

                // A string repeated in the same column is stored once; the same string in two
                // columns lands in two groups.
                ExceptionSheet.AddExceptionString(iColumn, strString);
            }
        }
    }

    public virtual void ParseCollection(System.Data.DataTable kDataTable)
    {
        if(kDataTable == null)
        {
            Debug.LogError("EssentialTable::ParseCollection - FindDataTable was Failed.. SheetName: " + RowConfiguration.strEssentialSheet_Collection);
            return;
        }

        // A new container on every call, so a re-parse never appends to an earlier CollectionSheet
        // object.
        CollectionSheet kCollectionSheet = new CollectionSheet();

        string strCachedTableName = string.Empty;

        //  시작 Row 는 System.Data.DataTable 검색시 2로 해줘야.....
        for (int iter_row = RowConfiguration.iEssential_Collection_ValueRow; iter_row < kDataTable.Rows.Count; iter_row++)
        {
            System.Data.DataRow kRow = kDataTable.Rows[iter_row];

            if (kRow == null)   // For Skipping Row..
                continue;

            string strTableName = kRow[kDataTable.Columns[RowConfiguration.iEssential_Collection_TableColumn].ColumnName].ToString();

            // A blank table cell inherits the previous row's table name, so one table name covers
            // the rows beneath it. For example, rows ("Item", "Weapon") then ("", "Armor") put
            // both sheets under Item.
            if(string.IsNullOrEmpty(strTableName))
                strTableName = strCachedTableName;

            // The cached name is updated before the sheet-name check, so a row skipped for a
            // missing sheet name still passes its table name down.
            strCachedTableName = strTableName;

            string strSheetName = kRow[kDataTable.Columns[RowConfiguration.iEssential_Collection_SheetColumn].ColumnName].ToString();

            //  SheetName 이 비었을 수도 있다..
            if(string.IsNullOrEmpty(strSheetName))
            {
                Debug.LogWarning("EssentialTable::ParseCollection - Failed To GetSheetName.. Table: " + strCachedTableName + " / TableColumnName: " + kDataTable.Columns[RowConfiguration.iEssential_Collection_SheetColumn].ColumnName + " / RowIndex: " + RowConfiguration.iEssential_Collection_SheetColumn);
                continue;
            }

            string strArrangeOption = kRow[kDataTable.Columns[RowConfiguration.iEssential_Collection_ArrangeOptionColumn].ColumnName].ToString();

            CollectionSheet.ContentSheet kContentSheet = new CollectionSheet.ContentSheet();

            if (kContentSheet == null)
                continue;

            //  테이블에 기록된 각 시트단위의 기준 데이터를 구성하는 파트..
            //  나중에 테이블을 로드할 때 로드되는 시트의 구조를 참고하기 위한 부분..
            CollectionSheet.ContentSheetAttribute kAttribute = new CollectionSheet.ContentSheetAttribute();
            // A null result leaves the attribute with no options, but the sheet is still
            // registered.
            CollectionSheet.ArrangeOption[] arrProcessedArrangeOptions = RowDataParser.CreateArrangeOptionByKeyword(strArrangeOption);

            if (kAttribute != null && arrProcessedArrangeOptions != null)
            {
                //  Column Element 의 배열이 들어있는 RowElement 를 기준 속성으로 부여한다..
                foreach (var iter in arrProcessedArrangeOptions)
                    kAttribute.AddArrangeOption(iter);
            }

            kContentSheet.Initialize(strSheetName, kAttribute);
            // The raw table cell is passed rather than a parsed key, so AddContentSheet derives
            // both the table key and the optional type from it.
            kCollectionSheet.AddContentSheet(strTableName, kContentSheet);
        }

        // Stored under the Collection sheet name, the same name used to find the source sheet in
        // LoadFromStream.
        SetSheetData(RowConfiguration.strEssentialSheet_Collection, kCollectionSheet);
    }
}
