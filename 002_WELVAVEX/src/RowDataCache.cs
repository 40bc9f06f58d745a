using System.Collections.Generic;
using System.Data;
using UnityEngine;

/// <summary>
/// The table sources as read for the editor tools: every table the management table lists, each
/// sheet as its column declarations and its value rows. The code generator and the asset builder
/// work from it.
/// </summary>
public class RowDataCache
{
	public class RowTypeElement
	{
		public string strName = string.Empty;
		public string strMethod = string.Empty;
		public TypeDefinition.ReserveType enReserveType = TypeDefinition.ReserveType.Type_None;
		public List<string> ltPlatformTypes = new List<string>();
	}

	public class RowValueElement
	{
		public List<string> ltValues = new List<string>();
	}

	/// <summary>
	/// One cell: its column's declaration and its value (null for an empty cell).
	/// </summary>
	public class RowDataElement
	{
		public RowTypeElement kTypeElement;
		public RowValueElement kValueElment;
	}

	/// <summary>
	/// One value row.
	/// </summary>
	public class RowConsecutiveData
	{
		public List<RowDataElement> ltDataElements = new List<RowDataElement>();

		public RowDataElement[] GetDataElementsToArray()
		{
			return ltDataElements.ToArray();
		}
	}

	public class RowSheetData
	{
		public string strSheetName = string.Empty;
		public CollectionSheet.ContentSheetAttribute kAttribute = null;
		public List<RowTypeElement> ltTypeElements = new List<RowTypeElement>();
		public List<RowConsecutiveData> ltConsecutiveDatas = new List<RowConsecutiveData>();

		public CollectionSheet.ContentSheetAttribute GetAttribute()
		{
			return kAttribute;
		}

		public RowConsecutiveData GetConsecutiveData(int iIndex)
		{
			return ltConsecutiveDatas[iIndex];
		}

		public int GetConsecutiveDataCount()
		{
			return ltConsecutiveDatas.Count;
		}

		public RowConsecutiveData[] GetConsecutiveDatasToArray()
		{
			return ltConsecutiveDatas.ToArray();
		}

		public RowTypeElement FindTypeDeclarationByName(string strName)
		{
			return ltTypeElements.Find(x => x != null && x.strName == strName);
		}
	}

	public class RowTableData
	{
		public string strTableName = string.Empty;
		public CollectionSheet.ContentTableAttribute kAttribute = null;
		public List<RowSheetData> ltRowSheetDatas = new List<RowSheetData>();

		public RowSheetData[] GetRowSheetDatasToArray()
		{
			return ltRowSheetDatas.ToArray();
		}

		public string[] GetRowSheetNamesToArray()
		{
			return ltRowSheetDatas.ConvertAll(x => x.strSheetName).ToArray();
		}
	}

	public List<RowTableData> ltRowTableDatas = new List<RowTableData>();

	public RowTableData GetRowTableData(string strTableName)
	{
		return ltRowTableDatas.Find(x => x.strTableName == strTableName);
	}

	public RowTableData[] GetRowTableDatasToArray()
	{
		return ltRowTableDatas.ToArray();
	}

	public string[] GetRowTableNamesToArray()
	{
		return ltRowTableDatas.ConvertAll(x => x.strTableName).ToArray();
	}

	/// <summary>
	/// Reads the management table, then every table and sheet its Collection lists, in that order,
	/// from strRepositoryPath: workbooks &lt;Table&gt;.xlsx or folders &lt;Table&gt;/ of CSV sheets.
	/// The Exception groups 0 to 4 leave out tables, sheets, column types, column names and rows
	/// whose first cell contains one of their strings.
	/// </summary>
	public bool LoadFromRepository(string strRepositoryPath, RowStreamManager.StreamType enSourceType)
	{
		ltRowTableDatas.Clear();

		string strExtension = enSourceType == RowStreamManager.StreamType.Type_RowStreamExcel ? RowConfiguration.strExcelExtension : string.Empty;
		RowStream kEssentialStream = RowStreamManager.GetStream(enSourceType);
		EssentialTable kEssentialTable = new EssentialTable();
		if (kEssentialStream == null || !kEssentialStream.Load(RowDataParser.AppendPath(strRepositoryPath, RowConfiguration.strEssentialTable) + strExtension) || !kEssentialTable.LoadFromStream(kEssentialStream))
		{
			Debug.LogError("RowDataCache::LoadFromRepository - Failed to load " + RowConfiguration.strEssentialTable + " from " + strRepositoryPath);
			return false;
		}

		CollectionSheet kCollection = kEssentialTable.GetSheetData(RowConfiguration.strEssentialSheet_Collection) as CollectionSheet;
		foreach (CollectionSheet.ContentTable kContentTable in kCollection.GetContentTablesToArray())
		{
			if (ExceptionSheet.ValidateExceptionString(RowConfiguration.iEssential_Exception_TableColumn, kContentTable.strTableName))
				continue;

			RowStreamExcel kTableStream = RowStreamManager.GetStream(enSourceType) as RowStreamExcel;
			if (!kTableStream.Load(RowDataParser.AppendPath(strRepositoryPath, kContentTable.strTableName) + strExtension))
			{
				Debug.LogError("RowDataCache::LoadFromRepository - Failed to load table " + kContentTable.strTableName);
				return false;
			}

			RowTableData kRowTableData = new RowTableData();
			kRowTableData.strTableName = kContentTable.strTableName;
			kRowTableData.kAttribute = kContentTable.kAttribute;

			foreach (CollectionSheet.ContentSheet kContentSheet in kContentTable.GetContentSheetsToArray())
			{
				if (ExceptionSheet.ValidateExceptionString(RowConfiguration.iEssential_Exception_SheetColumn, kContentSheet.strSheetName))
					continue;

				DataTable kDataTable = kTableStream.FindDataTable(kContentSheet.strSheetName);
				if (kDataTable == null)
				{
					Debug.LogError("RowDataCache::LoadFromRepository - Sheet not found: " + kContentTable.strTableName + "::" + kContentSheet.strSheetName);
					return false;
				}
				kRowTableData.ltRowSheetDatas.Add(CreateRowSheetData(kContentSheet, kDataTable));
			}

			kTableStream.Close();
			ltRowTableDatas.Add(kRowTableData);
		}
		return true;
	}

	protected static RowSheetData CreateRowSheetData(CollectionSheet.ContentSheet kContentSheet, DataTable kDataTable)
	{
		RowSheetData kRowSheetData = new RowSheetData();
		kRowSheetData.strSheetName = kContentSheet.strSheetName;
		kRowSheetData.kAttribute = kContentSheet.kAttribute;

		if (kDataTable.Rows.Count <= RowConfiguration.iTable_DataTypeRow)
			return kRowSheetData;

		for (int iColumn = 0; iColumn < kDataTable.Columns.Count; iColumn++)
		{
			string strName = kDataTable.Rows[RowConfiguration.iTable_DataNameRow][iColumn].ToString().Trim();
			string strType = kDataTable.Rows[RowConfiguration.iTable_DataTypeRow][iColumn].ToString().Trim();
			bool bExcepted = ExceptionSheet.ValidateExceptionString(RowConfiguration.iEssential_Exception_NameColumn, strName) || ExceptionSheet.ValidateExceptionString(RowConfiguration.iEssential_Exception_TypeColumn, strType);

			kRowSheetData.ltTypeElements.Add((string.IsNullOrEmpty(strName) || string.IsNullOrEmpty(strType) || bExcepted) ? null : RowDataParser.CreateTypeElement(strName, strType));
		}

		for (int iRow = RowConfiguration.iTable_DataValueRow; iRow < kDataTable.Rows.Count; iRow++)
		{
			DataRow kRow = kDataTable.Rows[iRow];
			string strFirstCell = kRow[0].ToString();
			if (ExceptionSheet.ValidateExceptionString(RowConfiguration.iEssential_Exception_ValueColumn, strFirstCell))
				continue;

			RowConsecutiveData kConsecutiveData = new RowConsecutiveData();
			bool bEmptyRow = true;
			for (int iColumn = 0; iColumn < kRowSheetData.ltTypeElements.Count; iColumn++)
			{
				RowTypeElement kTypeElement = kRowSheetData.ltTypeElements[iColumn];
				if (kTypeElement == null)
					continue;

				RowDataElement kDataElement = new RowDataElement();
				kDataElement.kTypeElement = kTypeElement;

				// A list, array or dictionary cell holds its values split by the delimiter (none when
				// empty); any other cell holds one value, or none at all when empty.
				string strCell = kRow[iColumn].ToString();
				bool bSplitCell = kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_Array || kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_List || kTypeElement.enReserveType == TypeDefinition.ReserveType.Type_Dictionary;
				if (!string.IsNullOrEmpty(strCell) || bSplitCell)
					kDataElement.kValueElment = new RowValueElement();
				if (!string.IsNullOrEmpty(strCell))
				{
					bEmptyRow = false;
					if (bSplitCell)
						kDataElement.kValueElment.ltValues.AddRange(strCell.Split(RowDataParser.ConvSeperateToChar(RowConfiguration.strTag_ListValue_Delimiter)));
					else
						kDataElement.kValueElment.ltValues.Add(strCell);
				}
				kConsecutiveData.ltDataElements.Add(kDataElement);
			}

			if (!bEmptyRow)
				kRowSheetData.ltConsecutiveDatas.Add(kConsecutiveData);
		}
		return kRowSheetData;
	}
}
