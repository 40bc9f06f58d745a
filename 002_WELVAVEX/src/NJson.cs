// The game's JSON coder: public instance fields by their C# name (properties and non-public
// fields are left out), unknown members ignored, missing ones left at their defaults.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

public static class NJson
{
	static readonly JsonSerializerOptions kOptions = CreateOptions();

	static JsonSerializerOptions CreateOptions()
	{
		DefaultJsonTypeInfoResolver kResolver = new DefaultJsonTypeInfoResolver();
		kResolver.Modifiers.Add(KeepFieldsOnly);
		JsonSerializerOptions kNewOptions = new JsonSerializerOptions();
		kNewOptions.IncludeFields = true;
		kNewOptions.NumberHandling = JsonNumberHandling.AllowReadingFromString;
		kNewOptions.TypeInfoResolver = kResolver;
		return kNewOptions;
	}

	static void KeepFieldsOnly(JsonTypeInfo kInfo)
	{
		if (kInfo.Kind != JsonTypeInfoKind.Object)
		{
			return;
		}
		for (int i = kInfo.Properties.Count - 1; i >= 0; --i)
		{
			if (!(kInfo.Properties[i].AttributeProvider is FieldInfo))
			{
				kInfo.Properties.RemoveAt(i);
			}
		}
	}

	public static string Encode(object kValue)
	{
		if (kValue == null)
		{
			return "null";
		}
		return JsonSerializer.Serialize(kValue, kValue.GetType(), kOptions);
	}

	/// <summary>
	/// An empty text (e.g. an unset PlayerPrefs key) gives the type's default.
	/// </summary>
	public static T Decode<T>(this string strJson)
	{
		if (string.IsNullOrEmpty(strJson))
		{
			return default(T);
		}
		return JsonSerializer.Deserialize<T>(strJson, kOptions);
	}

	/// <summary>
	/// Coroutine: waits one frame, decodes and hands the result to the callback.
	/// </summary>
	public static IEnumerator LateDecode<T>(string strJson, Action<T> kCallback)
	{
		yield return null;
		T kValue = Decode<T>(strJson);
		if (kCallback != null)
		{
			kCallback(kValue);
		}
	}
}
