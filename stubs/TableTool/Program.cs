// Stands in for the Unity editor menu of the table tools: runs the game's own table generator and
// table asset builder on a folder of table sources.
using System;
using System.IO;

public static class TableTool
{
	public static int Main(string[] args)
	{
		if (args.Length < 3 || (args[0] != "code" && args[0] != "build"))
		{
			Console.Error.WriteLine("usage: TableTool code <sources> <code folder>\n       TableTool build <sources> <table folder> [locale]");
			return 2;
		}

		RowDataCache kCache = new RowDataCache();
		if (!kCache.LoadFromRepository(args[1], File.Exists(RowDataParser.AppendPath(args[1], RowConfiguration.strEssentialTable + RowConfiguration.strExcelExtension)) ? RowStreamManager.StreamType.Type_RowStreamExcel : RowStreamManager.StreamType.Type_RowStreamCSV))
			return 1;

		if (args[0] == "code")
		{
			// The repository class is kept as the project holds it.
			CodeGenerateProvider kProvider = new CodeGenerateProvider();
			kProvider.Initialize(args[2], args[2]);
			kProvider.dicCompileDeclarations.Remove(CodeGenerateProvider.CompileDeclarationType.Type_Repository);
			kProvider.BuildCodeFromCache(kCache);
			return 0;
		}

		// Tables are written as <Table>.dsf with the manifest DataContents.dcf (name, MD5 hash, size).
		SerializeAssetBuilder.strSelectedLocale = args.Length > 3 ? args[3] : string.Empty;
		DataContent kDataContent = new DataContent();
		foreach (RowDataCache.RowTableData kRowTableData in kCache.GetRowTableDatasToArray())
		{
			if (!SerializeAssetBuilder.BuildTableAsset(kRowTableData, args[2], RowStreamManager.GetStream(RowConfiguration.enUseStreamType)))
				continue;

			string strFilePath = RowDataParser.AppendPath(args[2], kRowTableData.strTableName + RowConfiguration.strDataStorageExtension);
			kDataContent.AddContentUnit(new DataContent.ContentsUnit(kRowTableData.strTableName, EncryptionUtility.CreateEncryptionHashByFile(EncryptionUtility.EncryptType.Type_MD5, strFilePath), (int)EncryptionUtility.GetFileSize(strFilePath)), true);
		}
		EncryptionUtility.WriteObjectToFile(kDataContent, RowDataParser.AppendPath(args[2], RowConfiguration.strDataContentName));
		Console.WriteLine(kDataContent.GetContentUnitCount() + " tables written to " + args[2]);
		return 0;
	}
}
