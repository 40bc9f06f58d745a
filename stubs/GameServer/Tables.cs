// Stands in for the game server: reads the game's table sources (Data/Tables/<Table>/<Sheet>.csv:
// a line of column names, a line of types, then the rows) where an answer depends on design data.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	public partial class Tables
	{
		string strDir;
		Dictionary<string, List<Dictionary<string, string>>> dicSheets = new Dictionary<string, List<Dictionary<string, string>>>();

		// The tables the server loaded last, for the reward grant, which is handed none.
		public static Tables kLoaded;

		public Tables(string strRoot)
		{
			strDir = Path.Combine(strRoot, "Data", "Tables");
			kLoaded = this;
		}

		// The rows of a sheet, empty when the sheet is not shipped.
		public List<Dictionary<string, string>> Rows(string strTable, string strSheet)
		{
			string strKey = strTable + "/" + strSheet;
			List<Dictionary<string, string>> ltRows;
			if (dicSheets.TryGetValue(strKey, out ltRows))
			{
				return ltRows;
			}
			ltRows = new List<Dictionary<string, string>>();
			string strFile = Path.Combine(strDir, strTable, strSheet + ".csv");
			if (File.Exists(strFile))
			{
				string[] ltLines = File.ReadAllLines(strFile);
				List<string> ltNames = Split(ltLines[0]);
				for (int i = 2; i < ltLines.Length; ++i)
				{
					if (ltLines[i].Length == 0)
					{
						continue;
					}
					List<string> ltValues = Split(ltLines[i]);
					Dictionary<string, string> dicRow = new Dictionary<string, string>();
					for (int j = 0; j < ltNames.Count && j < ltValues.Count; ++j)
					{
						dicRow[ltNames[j]] = ltValues[j];
					}
					ltRows.Add(dicRow);
				}
			}
			dicSheets.Add(strKey, ltRows);
			return ltRows;
		}

		public Dictionary<string, string> Find(string strTable, string strSheet, string strColumn, string strValue)
		{
			foreach (Dictionary<string, string> dicRow in Rows(strTable, strSheet))
			{
				string strFound;
				if (dicRow.TryGetValue(strColumn, out strFound) && strFound == strValue)
				{
					return dicRow;
				}
			}
			return null;
		}

		// Comma-separated values; a value in double quotes may hold commas and doubled quotes.
		static List<string> Split(string strLine)
		{
			List<string> ltValues = new List<string>();
			StringBuilder kValue = new StringBuilder();
			bool bQuoted = false;
			for (int i = 0; i < strLine.Length; ++i)
			{
				char c = strLine[i];
				if (bQuoted)
				{
					if (c == '"' && i + 1 < strLine.Length && strLine[i + 1] == '"')
					{
						kValue.Append('"');
						++i;
					}
					else if (c == '"')
					{
						bQuoted = false;
					}
					else
					{
						kValue.Append(c);
					}
				}
				else if (c == '"')
				{
					bQuoted = true;
				}
				else if (c == ',')
				{
					ltValues.Add(kValue.ToString());
					kValue.Clear();
				}
				else
				{
					kValue.Append(c);
				}
			}
			ltValues.Add(kValue.ToString());
			return ltValues;
		}
	}
}
