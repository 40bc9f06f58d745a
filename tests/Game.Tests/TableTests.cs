using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using RowDataContainer;
using Xunit;

public class TableTests
{
	static readonly string strRoot = FindRoot();

	static string FindRoot()
	{
		string strDirectory = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(strDirectory, "Game.sln")))
			strDirectory = Path.GetDirectoryName(strDirectory);
		return strDirectory;
	}

	static string NewFolder()
	{
		string strFolder = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strFolder);
		return strFolder;
	}

	static void WriteSheet(string strSources, string strTable, string strSheet, params string[] arrLines)
	{
		Directory.CreateDirectory(Path.Combine(strSources, strTable));
		File.WriteAllLines(Path.Combine(strSources, strTable, strSheet + ".csv"), arrLines);
	}

	static TableData LoadTable(string strFolder, string strTable)
	{
		RowStream kStream = RowStreamManager.GetStream(RowConfiguration.enUseStreamType);
		Assert.True(kStream.Load(RowDataParser.AppendPath(strFolder, strTable + RowConfiguration.strDataStorageExtension), TypeDefinition.GetAssemblyType("RowDataContainer." + strTable)));
		TableData kTable = kStream.ConvReadStreamTo<TableData>();
		kStream.Close();
		return kTable;
	}

	[Fact]
	public void SheetSourceBuildsIntoTableFileThatLoadsWithItsIndex()
	{
		string strSources = NewFolder(), strOut = NewFolder();
		WriteSheet(strSources, "TableManagement", "Collection", "Table,Sheet,ArrangeOption", "Table_General,UI,Dictionary<Code>:ParseUICodeByCode", ",LDColor,Dictionary<ID>:LDColorByID");
		WriteSheet(strSources, "TableManagement", "Declaration", "TypeName,Keyword", "System.Int32,int", "System.String,string");
		WriteSheet(strSources, "TableManagement", "Exception", "Table,Sheet,Type,Name,Value", ",,,Note,#");
		WriteSheet(strSources, "Table_General", "UI", "Code,String,Note", "string,string,string", "", "", "Hello,\"Hi, there\",x", "#Skipped,No,x", "Bye,See you", "EOF", "After,End");
		WriteSheet(strSources, "Table_General", "LDColor", "ID,Red,Green,Blue", "int,int,int,int", "", "", "7,1,2,3");

		RowDataCache kCache = new RowDataCache();
		Assert.True(kCache.LoadFromRepository(strSources, RowStreamManager.StreamType.Type_RowStreamCSV));
		Assert.True(SerializeAssetBuilder.BuildTableAsset(kCache.GetRowTableData("Table_General"), strOut, RowStreamManager.GetStream(RowConfiguration.enUseStreamType)));

		TableData kTable = LoadTable(strOut, "Table_General");
		Assert.Equal("Table_General", kTable.strTableName);
		UI kUI = kTable.GetSheetData("UI") as UI;
		Assert.Equal(2, kUI.GetDataUnitCount());
		Assert.Equal("Hi, there", kUI.GetParseUICodeByCode("Hello").GetDataUnitByType<UI.DataSegment>(0).String);
		Assert.Equal("See you", kUI.GetParseUICodeByCode("Bye").GetDataUnitByType<UI.DataSegment>(0).String);
		Assert.Null(kUI.GetParseUICodeByCode("After"));
		Assert.Equal(3, (kTable.GetSheetData("LDColor") as LDColor).GetLDColorByID(7).GetDataUnitByType<LDColor.DataSegment>(0).Blue);
	}

	[Fact]
	public void ShippedSourcesBuildEveryTableWithManifest()
	{
		string strOut = NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), strOut, "KOR" }));

		DataContent kContent;
		using (FileStream kStream = File.OpenRead(Path.Combine(strOut, RowConfiguration.strDataContentName)))
			kContent = (DataContent)new BinaryFormatter { Binder = new AllowAllAssemblyVersionsDeserializationBinder() }.Deserialize(kStream);
		// The localization table stays in the builder's cache and is not written.
		Assert.Equal(18, kContent.GetContentUnitCount());
		Assert.DoesNotContain("Localization", kContent.GetContentUnitNamesToArray());
		foreach (DataContent.ContentsUnit kUnit in kContent.GetContentUnitsToArray())
		{
			TableData kTable = LoadTable(strOut, kUnit.strName);
			Assert.Equal(new FileInfo(Path.Combine(strOut, kUnit.strName + ".dsf")).Length, kUnit.iSize);
			Type kSheetType = kTable.GetType().GetNestedType("SheetType");
			foreach (string strSheet in Enum.GetNames(kSheetType))
				Assert.True(kTable.GetSheetData(strSheet).GetDataUnitCount() > 0, kUnit.strName + "::" + strSheet);
		}
	}

	[Fact]
	public void GeneratorWritesTheCommittedTableClassesFromTheShippedSources()
	{
		string strOut = NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "code", Path.Combine(strRoot, "Data", "Tables"), strOut }));

		string strCommitted = Path.Combine(strRoot, "002_WELVAVEX", "src", "RowDataContainer");
		foreach (string strFile in Directory.GetFiles(strOut))
			Assert.Equal(File.ReadAllText(Path.Combine(strCommitted, Path.GetFileName(strFile))), File.ReadAllText(strFile));
		Assert.Equal(20, Directory.GetFiles(strOut).Length);
	}
}
