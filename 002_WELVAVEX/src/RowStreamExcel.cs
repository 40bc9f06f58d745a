using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using ExcelDataReader;

/// <summary>
/// A table source read as one DataTable per sheet, every cell as text, row 0 of the sheet being
/// row 0 of the DataTable (the RowConfiguration rows count from there).
/// </summary>
public class RowStreamExcel : RowStream
{
	/// <summary>
	/// Reads a workbook (.xlsx).
	/// </summary>
	public override bool Load(string strFilePath, Type kStorageType = null)
	{
		if (!File.Exists(strFilePath))
			return false;

		// The reader asks for the legacy code pages, which this runtime registers only on demand.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

		DataSet kDataSet = new DataSet();
		using (FileStream kStream = File.OpenRead(strFilePath))
		using (IExcelDataReader kReader = ExcelReaderFactory.CreateReader(kStream))
		{
			do
			{
				List<string[]> ltRows = new List<string[]>();
				while (kReader.Read())
				{
					string[] arrCells = new string[kReader.FieldCount];
					for (int i = 0; i < arrCells.Length; i++)
						arrCells[i] = Convert.ToString(kReader.GetValue(i), CultureInfo.InvariantCulture);
					ltRows.Add(arrCells);
				}
				kDataSet.Tables.Add(CreateDataTable(kReader.Name, ltRows));
			}
			while (kReader.NextResult());
		}

		kReadStorage = kDataSet;
		return true;
	}

	public DataTable FindDataTable(string strSheetName)
	{
		DataSet kDataSet = kReadStorage as DataSet;
		if (kDataSet == null || !kDataSet.Tables.Contains(strSheetName))
			return null;

		return kDataSet.Tables[strSheetName];
	}

	protected static DataTable CreateDataTable(string strSheetName, List<string[]> ltRows)
	{
		DataTable kDataTable = new DataTable(strSheetName);
		int iColumnCount = 0;
		foreach (string[] arrCells in ltRows)
			iColumnCount = Math.Max(iColumnCount, arrCells.Length);

		for (int i = 0; i < iColumnCount; i++)
			kDataTable.Columns.Add("Column" + i, typeof(string));

		foreach (string[] arrCells in ltRows)
		{
			DataRow kRow = kDataTable.NewRow();
			for (int i = 0; i < arrCells.Length; i++)
				kRow[i] = arrCells[i] ?? string.Empty;
			kDataTable.Rows.Add(kRow);
		}
		return kDataTable;
	}
}

/// <summary>
/// A table source kept as text: a folder named after the table holding one <Sheet>.csv per sheet
/// (UTF-8, comma separated, "..." quoting). A row whose first cell is the end-of-data tag ends the
/// sheet.
/// </summary>
public class RowStreamCSV : RowStreamExcel
{
	public override bool Load(string strFilePath, Type kStorageType = null)
	{
		if (!Directory.Exists(strFilePath))
			return false;

		DataSet kDataSet = new DataSet();
		foreach (string strSheetPath in Directory.GetFiles(strFilePath, "*.csv"))
		{
			List<string[]> ltRows = new List<string[]>();
			foreach (string[] arrCells in ParseLines(File.ReadAllText(strSheetPath, Encoding.UTF8)))
			{
				if (arrCells.Length > 0 && arrCells[0] == RowConfiguration.strTag_EndofData)
					break;
				ltRows.Add(arrCells);
			}
			kDataSet.Tables.Add(CreateDataTable(Path.GetFileNameWithoutExtension(strSheetPath), ltRows));
		}

		kReadStorage = kDataSet;
		return true;
	}

	protected static List<string[]> ParseLines(string strText)
	{
		List<string[]> ltRows = new List<string[]>();
		List<string> ltCells = new List<string>();
		StringBuilder kCell = new StringBuilder();
		bool bQuoted = false;

		for (int i = 0; i < strText.Length; i++)
		{
			char c = strText[i];
			if (bQuoted)
			{
				if (c != '"')
					kCell.Append(c);
				else if (i + 1 < strText.Length && strText[i + 1] == '"')
					kCell.Append(strText[++i]);
				else
					bQuoted = false;
			}
			else if (c == '"')
				bQuoted = true;
			else if (c == ',')
			{
				ltCells.Add(kCell.ToString());
				kCell.Clear();
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < strText.Length && strText[i + 1] == '\n')
					i++;
				ltCells.Add(kCell.ToString());
				kCell.Clear();
				ltRows.Add(ltCells.ToArray());
				ltCells.Clear();
			}
			else
				kCell.Append(c);
		}

		if (kCell.Length > 0 || ltCells.Count > 0)
		{
			ltCells.Add(kCell.ToString());
			ltRows.Add(ltCells.ToArray());
		}
		return ltRows;
	}
}
