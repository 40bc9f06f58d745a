/*
 * Writes values into an object by reflection, converting strings or objects to the member's type
 * through SheetData.ConvToSystemTypeObject, either into a named public field or as a key/value
 * argument pair to a named method.
 */
using System;

using System.Reflection;

//--------------------------------------------------------------------------
public class DataConfirmation
{
	//---------------------------------------------------------------------------------
	public static void CommitFieldValue(Type kClasses, object PropertyTarget, string strName, object kValue)
	{
		FieldInfo kFieldInfo = kClasses.GetField(strName);
		// A missing field or a null value is skipped silently, so the target keeps its previous
		// value.
		if (kFieldInfo != null && kValue != null) {
			kFieldInfo.SetValue(PropertyTarget, RowDataContainer.SheetData.ConvToSystemTypeObject(kFieldInfo.FieldType, kValue));
		}
	}

	//---------------------------------------------------------------------------------
	public static void CommitFieldValuesByMethod(Type kClasses, object PropertyTarget, string strMethodName, Type TypeKey, string strKey, Type TypeValue, string strValue)
	{
		MethodInfo kMethodInfo = kClasses.GetMethod(strMethodName);
		if (kMethodInfo != null) {
			// The method must take exactly two parameters, key then value; Type.GetMethod throws
			// AmbiguousMatchException when the name is overloaded.
			kMethodInfo.Invoke(PropertyTarget, new object[] { RowDataContainer.SheetData.ConvToSystemTypeObject(TypeKey, strKey), RowDataContainer.SheetData.ConvToSystemTypeObject(TypeValue, strValue) });
		}
	}
}
