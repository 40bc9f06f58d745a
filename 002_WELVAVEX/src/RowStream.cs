using System;
using System.IO;

/// <summary>
/// One table file in one storage format. Readers fill the read storage with Load, writers save
/// kWriteStorage; RowStreamManager hands out the kind RowConfiguration names.
/// </summary>
public class RowStream
{
	public object kWriteStorage = null;

	protected object kReadStorage = null;

	public virtual bool Load(string strFilePath, Type kStorageType = null)
	{
		return false;
	}

	public virtual bool Save(string strDirectory, string strFileName)
	{
		return false;
	}

	public virtual T ConvReadStreamTo<T>() where T : class
	{
		return kReadStorage as T;
	}

	public virtual void Close()
	{
		kReadStorage = null;
		kWriteStorage = null;
	}
}

/// <summary>
/// The table storage (.dsf): one TableData subclass serialized with protobuf-net through the
/// serializer model RowStreamManager sets up.
/// </summary>
public class RowStreamPB : RowStream
{
	public override bool Load(string strFilePath, Type kStorageType = null)
	{
		if (kStorageType == null || !File.Exists(strFilePath))
			return false;

		RowStreamManager.InitializeSerializeOption();
		using (FileStream kStream = File.OpenRead(strFilePath))
			kReadStorage = RowStreamManager.kSerializeModel.Deserialize(kStream, null, kStorageType);

		return kReadStorage != null;
	}

	public override bool Save(string strDirectory, string strFileName)
	{
		if (kWriteStorage == null)
			return false;

		RowStreamManager.InitializeSerializeOption();
		using (FileStream kStream = File.Create(RowDataParser.AppendPath(strDirectory, strFileName)))
			RowStreamManager.kSerializeModel.Serialize(kStream, kWriteStorage);

		return true;
	}
}
