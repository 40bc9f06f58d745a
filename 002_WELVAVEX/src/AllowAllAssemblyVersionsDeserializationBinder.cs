using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Binds serialized types by assembly name alone, so files written by another build (another
/// assembly version) still load.
/// </summary>
public sealed class AllowAllAssemblyVersionsDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		// A System.Type value is written as this record, which the runtime no longer reads back.
		if (typeName == "System.UnitySerializationHolder")
			return typeof(TypeRecord);

		Type kType = Type.GetType(typeName + ", " + new AssemblyName(assemblyName).Name);
		if (kType == null)
			kType = TypeDefinition.FindType(typeName);
		if (kType == null)
			throw new SerializationException("Type not found: " + typeName + ", " + assemblyName);

		return kType;
	}

	/// <summary>
	/// A System.Type value as written: its name and assembly, bound as the types of the file are.
	/// </summary>
	[Serializable]
	sealed class TypeRecord : ISerializable, IObjectReference
	{
		string strTypeName;
		string strAssemblyName;

		TypeRecord(SerializationInfo info, StreamingContext context)
		{
			strTypeName = info.GetString("Data");
			strAssemblyName = info.GetString("AssemblyName");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			throw new NotSupportedException();
		}

		public object GetRealObject(StreamingContext context)
		{
			return new AllowAllAssemblyVersionsDeserializationBinder().BindToType(strAssemblyName, strTypeName);
		}
	}
}
