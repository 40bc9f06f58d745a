using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;

/// <summary>
/// The serializer half: the precompiled serializer cannot be built on this runtime, so each call
/// goes to a runtime model made from the same types, whose ProtoInclude/ProtoMember numbering is
/// read from the attributes of the table classes. Types outside knownTypes are not served.
/// </summary>
public sealed partial class AOTNativeSerializer : TypeModel
{
	static readonly Dictionary<Type, int> knownTypes;

	static readonly RuntimeTypeModel kRuntimeModel = CreateRuntimeModel();

	static readonly Func<Type, int> kRuntimeGetKey = (Func<Type, int>)CreateRuntimeDelegate(typeof(Func<Type, int>), "GetKeyImpl");
	static readonly Action<int, object, ProtoWriter> kRuntimeSerialize = (Action<int, object, ProtoWriter>)CreateRuntimeDelegate(typeof(Action<int, object, ProtoWriter>), "Serialize");
	static readonly Func<int, object, ProtoReader, object> kRuntimeDeserialize = (Func<int, object, ProtoReader, object>)CreateRuntimeDelegate(typeof(Func<int, object, ProtoReader, object>), "Deserialize");

	static RuntimeTypeModel CreateRuntimeModel()
	{
		RuntimeTypeModel kModel = TypeModel.Create();
		kModel.AllowParseableTypes = true;
		kModel.AutoAddMissingTypes = true;
		return kModel;
	}

	static Delegate CreateRuntimeDelegate(Type kDelegateType, string strMethodName)
	{
		Type[] arrParameters = Array.ConvertAll(kDelegateType.GetMethod("Invoke").GetParameters(), x => x.ParameterType);
		MethodInfo kMethod = typeof(RuntimeTypeModel).GetMethod(strMethodName, BindingFlags.Instance | BindingFlags.NonPublic, null, arrParameters, null);
		return Delegate.CreateDelegate(kDelegateType, kRuntimeModel, kMethod);
	}

	protected override int GetKeyImpl(Type key)
	{
		if (!knownTypes.ContainsKey(key))
			return -1;

		lock (kRuntimeModel)
		{
			if (!kRuntimeModel.IsDefined(key))
				kRuntimeModel.Add(key, true);
		}
		return kRuntimeGetKey(key);
	}

	protected override void Serialize(int key, object value, ProtoWriter dest)
	{
		kRuntimeSerialize(key, value, dest);
	}

	protected override object Deserialize(int key, object value, ProtoReader source)
	{
		return kRuntimeDeserialize(key, value, source);
	}
}
