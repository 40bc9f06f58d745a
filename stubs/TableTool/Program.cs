// Stands in for the Unity editor menu of the table tools: runs the game's own table generator and
// table asset builder on a folder of table sources.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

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

		// Tables are written as <Table>.dsf with the manifest DataContents.dcf (name, hash, size),
		// serialized as EncryptionUtility.WriteObjectToFile does and hashed as its MD5 file hash.
		SerializeAssetBuilder.strSelectedLocale = args.Length > 3 ? args[3] : string.Empty;
		DataContent kDataContent = new DataContent();
		foreach (RowDataCache.RowTableData kRowTableData in kCache.GetRowTableDatasToArray())
		{
			if (!SerializeAssetBuilder.BuildTableAsset(kRowTableData, args[2], RowStreamManager.GetStream(RowConfiguration.enUseStreamType)))
				continue;

			byte[] arrTable = File.ReadAllBytes(RowDataParser.AppendPath(args[2], kRowTableData.strTableName + RowConfiguration.strDataStorageExtension));
			kDataContent.AddContentUnit(new DataContent.ContentsUnit(kRowTableData.strTableName, Convert.ToBase64String(MD5.HashData(arrTable)).TrimEnd('='), arrTable.Length), true);
		}
		using (FileStream kStream = File.Create(RowDataParser.AppendPath(args[2], RowConfiguration.strDataContentName)))
			new BinaryFormatter().Serialize(kStream, kDataContent);
		Console.WriteLine(kDataContent.GetContentUnitCount() + " tables written to " + args[2]);
		return 0;
	}
}
