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
		Type kType = Type.GetType(typeName + ", " + new AssemblyName(assemblyName).Name);
		if (kType == null)
			kType = TypeDefinition.FindType(typeName);
		if (kType == null)
			throw new SerializationException("Type not found: " + typeName + ", " + assemblyName);

		return kType;
	}
}
