using ProtoBuf.Meta;

public class RowStreamManager
{
	/// <summary>
	/// Type_RowStreamPB is the table storage the game reads; the Excel and CSV streams read the
	/// table sources for the editor tools.
	/// </summary>
	public enum StreamType
	{
		Type_RowStreamPB,
		Type_RowStreamExcel,
		Type_RowStreamCSV,
	}

	public static TypeModel kSerializeModel = null;

	public static RowStream GetStream(StreamType enStreamType)
	{
		switch (enStreamType)
		{
			case StreamType.Type_RowStreamPB:
				return new RowStreamPB();
			case StreamType.Type_RowStreamExcel:
				return new RowStreamExcel();
			case StreamType.Type_RowStreamCSV:
				return new RowStreamCSV();
		}
		return null;
	}

	/// <summary>
	/// The precompiled serializer stands for the table model; it is created once.
	/// </summary>
	public static void InitializeSerializeOption()
	{
		if (kSerializeModel == null)
			kSerializeModel = new AOTNativeSerializer();
	}
}
