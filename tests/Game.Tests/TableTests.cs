using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RowDataContainer;
using UnityEngine;
using Xunit;

public class TableTests
{
	static readonly string strRoot = SocialServer.strRoot;

	static void WriteSheet(string strSources, string strTable, string strSheet, params string[] arrLines)
	{
		Directory.CreateDirectory(Path.Combine(strSources, strTable));
		File.WriteAllLines(Path.Combine(strSources, strTable, strSheet + ".csv"), arrLines);
	}

	[Fact]
	public void SheetSourceBuildsIntoTableFileThatLoadsWithItsIndex()
	{
		string strSources = SocialServer.NewFolder(), strOut = SocialServer.NewFolder();
		WriteSheet(strSources, "TableManagement", "Collection", "Table,Sheet,ArrangeOption", "Table_General,UI,Dictionary<Code>:ParseUICodeByCode", ",LDColor,Dictionary<ID>:LDColorByID");
		WriteSheet(strSources, "TableManagement", "Declaration", "TypeName,Keyword", "System.Int32,int", "System.String,string");
		WriteSheet(strSources, "TableManagement", "Exception", "Table,Sheet,Type,Name,Value", ",,,Note,#");
		WriteSheet(strSources, "Table_General", "UI", "Code,String,Note", "string,string,string", "", "", "Hello,\"Hi, there\",x", "#Skipped,No,x", "Bye,See you", "EOF", "After,End");
		WriteSheet(strSources, "Table_General", "LDColor", "ID,Red,Green,Blue", "int,int,int,int", "", "", "7,1,2,3");

		RowDataCache kCache = new RowDataCache();
		Assert.True(kCache.LoadFromRepository(strSources, RowStreamManager.StreamType.Type_RowStreamCSV));
		Assert.True(SerializeAssetBuilder.BuildTableAsset(kCache.GetRowTableData("Table_General"), strOut, RowStreamManager.GetStream(RowConfiguration.enUseStreamType)));

		Repository kRepository = new Repository();
		Assert.True(kRepository.LoadTableFromPath(strOut, "Table_General"));
		UI kUI = kRepository.GetSheetData(Repository.TableType.Table_General, "UI") as UI;
		Assert.Equal(2, kUI.GetDataUnitCount());
		Assert.Equal("Hi, there", kUI.GetParseUICodeByCode("Hello").GetDataUnitByType<UI.DataSegment>(0).String);
		Assert.Equal("See you", kUI.GetParseUICodeByCode("Bye").GetDataUnitByType<UI.DataSegment>(0).String);
		Assert.Null(kUI.GetParseUICodeByCode("After"));
		Assert.Equal(3, (kRepository.GetSheetData(Repository.TableType.Table_General, "LDColor") as LDColor).GetLDColorByID(7).GetDataUnitByType<LDColor.DataSegment>(0).Blue);
	}

	[Fact]
	public void ShippedSourcesBuildEveryTableWithManifest()
	{
		string strOut = SocialServer.NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), strOut, "KOR" }));

		// The manifest lists every table the game asks for (the localization table stays in the
		// builder's cache), each with the hash and size of its file.
		DataContent kContent = DataContentLoader.LoadContentFromFile(Path.Combine(strOut, RowConfiguration.strDataContentName));
		Repository kRepository = new Repository();
		Assert.Equal(kRepository.GetTableNamesToArray().Select(x => Path.GetFileNameWithoutExtension(x)).OrderBy(x => x), kContent.GetContentUnitNamesToArray().OrderBy(x => x));
		foreach (DataContent.ContentsUnit kUnit in kContent.GetContentUnitsToArray())
		{
			string strFile = Path.Combine(strOut, kUnit.strName + RowConfiguration.strDataStorageExtension);
			Assert.Equal(EncryptionUtility.CreateEncryptionHashByFile(EncryptionUtility.EncryptType.Type_MD5, strFile), kUnit.strHash);
			Assert.Equal(new FileInfo(strFile).Length, kUnit.iSize);
			Assert.True(kRepository.LoadTableFromPath(strOut, kUnit.strName));
			TableData kTable = kRepository.GetTableData(kUnit.strName);
			Type kSheetType = kTable.GetType().GetNestedType("SheetType");
			foreach (string strSheet in Enum.GetNames(kSheetType))
				Assert.True(kTable.GetSheetData(strSheet).GetDataUnitCount() > 0, kUnit.strName + "::" + strSheet);
		}
	}

	[Fact]
	public void GeneratorWritesTheCommittedTableClassesFromTheShippedSources()
	{
		string strOut = SocialServer.NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "code", Path.Combine(strRoot, "Data", "Tables"), strOut }));

		string strCommitted = Path.Combine(strRoot, "002_WELVAVEX", "src", "RowDataContainer");
		foreach (string strFile in Directory.GetFiles(strOut))
			Assert.Equal(File.ReadAllText(Path.Combine(strCommitted, Path.GetFileName(strFile))), File.ReadAllText(strFile));
		Assert.Equal(20, Directory.GetFiles(strOut).Length);
	}

	[Fact]
	public void RepositoryDownloadsTheBuiltTablesIntoItsCacheAndLoadsThem()
	{
		string strOut = SocialServer.NewFolder(), strPersistent = SocialServer.NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), strOut, "KOR" }));
		UnityHost.Init(strRoot, strPersistent);

		Repository kRepository = new Repository();
		bool bLoaded = false;
		string strError = null;
		kRepository.LoadTableFromURL(new Uri(strOut).AbsoluteUri, true, () => bLoaded = true, null, x => strError = x);
		for (int i = 0; i < 200 && !bLoaded && strError == null; i++)
			UnityHost.RunFrame();

		Assert.Null(strError);
		Assert.True(bLoaded);
		Assert.Equal("OK", (kRepository.GetSheetData(Repository.TableType.Table_General, "UI") as UI).GetParseUICodeByCode("OK_String_01").GetDataUnitByType<UI.DataSegment>(0).String);
		Assert.True(File.Exists(Path.Combine(strPersistent, RowConfiguration.strDataContentName)));
		Assert.Equal(kRepository.GetTableNamesToArray().OrderBy(x => x), Directory.GetFiles(Repository.GetContentCachePath()).Select(x => Path.GetFileName(x)).OrderBy(x => x));
	}

	// A manifest cut short in the cache (the app stopped while writing it) is downloaded again.
	[Fact]
	public void UnreadableCachedManifestIsDownloadedAgain()
	{
		string strOut = SocialServer.NewFolder(), strPersistent = SocialServer.NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), strOut, "KOR" }));
		byte[] arrManifest = File.ReadAllBytes(Path.Combine(strOut, RowConfiguration.strDataContentName));
		File.WriteAllBytes(Path.Combine(strPersistent, RowConfiguration.strDataContentName), arrManifest.Take(arrManifest.Length / 2).ToArray());
		UnityHost.Init(strRoot, strPersistent);

		DataContent kContent = null;
		DataContentLoader.LoadDataContent(new Uri(Path.Combine(strOut, RowConfiguration.strDataContentName)).AbsoluteUri, x => kContent = x);
		for (int i = 0; i < 200 && kContent == null; i++)
			UnityHost.RunFrame();

		Assert.NotNull(kContent);
		Assert.Equal(arrManifest, File.ReadAllBytes(Path.Combine(strPersistent, RowConfiguration.strDataContentName)));
	}

	[Fact]
	public void ShippedTablesHoldARowForEveryKeyTheCodeAndThePlaceholdersName()
	{
		string strOut = SocialServer.NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), strOut, "KOR" }));
		Repository kRepository = new Repository();
		Assert.True(kRepository.LoadTableFromPath(strOut, "Table_General"));
		UI kUI = kRepository.GetSheetData(Repository.TableType.Table_General, "UI") as UI;
		RowDataContainer.Message kMessage = kRepository.GetSheetData(Repository.TableType.Table_General, "Message") as RowDataContainer.Message;

		// UI codes passed as literals and the key-like texts of the placeholders' labels (BasePanel
		// parses every label); message codes passed as literals and those of StringDefine.
		string strCode = string.Concat(new[] { "001_part", "002_WELVAVEX" }.SelectMany(x => Directory.GetFiles(Path.Combine(strRoot, x, "src"), "*.cs", SearchOption.AllDirectories)).Select(File.ReadAllText));
		string strPlaceholders = string.Concat(Directory.GetFiles(Path.Combine(strRoot, "Resources"), "*.prefab", SearchOption.AllDirectories).Select(File.ReadAllText));
		var ltUICodes = Regex.Matches(strCode, "ParseUICode\\s*\\(\\s*\"([^\"]*)\"\\s*[,)]").Concat(Regex.Matches(strPlaceholders, @"\.mText = ([A-Za-z]+(_[A-Za-z0-9]+)+)\r?$", RegexOptions.Multiline)).Select(x => x.Groups[1].Value);
		var ltMessageCodes = Regex.Matches(strCode, "(ShowMessageByCode|ShowBuyMessageByCode|GetMessageByCode)\\s*\\(\\s*\"([^\"]*)\"").Select(x => x.Groups[2].Value).Concat(typeof(StringDefine).GetFields().Select(x => (string)x.GetRawConstantValue()));
		Assert.Empty(ltUICodes.Distinct().Where(x => kUI.GetParseUICodeByCode(x) == null).ToArray());
		Assert.Empty(ltMessageCodes.Distinct().Where(x => kMessage.GetMessageByCode(x) == null).ToArray());
		// A message's text is a sentence, not its key spelled out.
		Assert.Empty(kMessage.dicMessageByCodeRegistry.Keys.Select(x => (RowDataContainer.Message.DataSegment)kMessage.GetMessageByCode(x).GetDataUnit(0))
			.Where(x => string.Equals(x.Message.Trim(), x.Code.Replace('_', ' ').Trim(), StringComparison.OrdinalIgnoreCase)).Select(x => x.Code).ToArray());
	}

	[Fact]
	public void ShippedUITableHoldsARowForEveryStatCodeTheScreensShow()
	{
		string strOut = SocialServer.NewFolder();
		Assert.Equal(0, TableTool.Main(new[] { "build", Path.Combine(strRoot, "Data", "Tables"), strOut, "KOR" }));
		Repository kRepository = new Repository();
		foreach (string strTable in new[] { "Table_General", "Table_Item", "Table_Jewel", "Table_Spirit", "Table_Character" })
			Assert.True(kRepository.LoadTableFromPath(strOut, strTable));
		UI kUI = kRepository.GetSheetData(Repository.TableType.Table_General, "UI") as UI;

		// Util.GetStatValueString passes its code to ParseUICode: the codes the sources give it (literals
		// and Equipment.Property.Effect's), and those of the table columns the stat lists give it.
		string strCode = string.Concat(new[] { "001_part", "002_WELVAVEX" }.SelectMany(x => Directory.GetFiles(Path.Combine(strRoot, x, "src"), "*.cs", SearchOption.AllDirectories)).Select(File.ReadAllText));
		var ltStatCodes = Regex.Matches(strCode, @"GetStatValueString\(\s*(""(\w+)""|WELVAVEX\.Equipment\.Property\.Effect\.(\w+))").Select(x => x.Groups[2].Success ? x.Groups[2].Value : (string)typeof(WELVAVEX.Equipment.Property.Effect).GetField(x.Groups[3].Value).GetRawConstantValue()).ToList();
		foreach ((string strTable, string strSheet, string strColumn) in new[] { ("Table_Item", "Equipment_Parts", "StatC"), ("Table_Jewel", "JewelStatus", "Main_Status"), ("Table_Jewel", "JewelStatus", "Ability"),
			("Table_Spirit", "Spirit", "Main_Status"), ("Table_Spirit", "Spirit", "Sub_Status"), ("Table_Spirit", "SpiritAwakenAbility", "Awaken_Ability"), ("Table_Character", "CharacterCostume", "Costume_stat") })
		{
			SheetData kSheet = kRepository.GetTableData(strTable).GetSheetData(strSheet);
			for (int i = 0; i < kSheet.GetDataUnitCount(); i++)
			{
				object kValue = kSheet.GetDataUnit(i).GetType().GetField(strColumn).GetValue(kSheet.GetDataUnit(i));
				ltStatCodes.AddRange(kValue is System.Collections.Generic.Dictionary<string, float> dicStats ? dicStats.Keys : new[] { (string)kValue });
			}
		}
		Assert.Contains("ATKSPD", ltStatCodes);
		Assert.Empty(ltStatCodes.Distinct().Where(x => kUI.GetParseUICodeByCode(x) == null).ToArray());
	}
}
