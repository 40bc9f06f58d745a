using System;
using System.Collections.Generic;

/// <summary>
/// Parses the declarations written in the table sources. A declaration has the subject form
/// Subject&lt;Argument,Argument&gt;:Method (RowConfiguration tags), e.g. "int",
/// "Dictionary&lt;long,int&gt;:Pair" in a type row, "Localization&lt;Localize&gt;" as a table name or
/// "Dictionary&lt;ItemID&gt;:ItemListByID" as an arrange option.
/// </summary>
public class RowDataParser
{
	public static string AppendPath(string strPath, string strName)
	{
		if (string.IsNullOrEmpty(strPath))
			return strName;

		return strPath.TrimEnd('/', '\\') + "/" + strName;
	}

	public static char[] ConvSeperateToChar(string strSeperate)
	{
		return strSeperate.ToCharArray();
	}

	/// <summary>
	/// The subject first, then its arguments: "Dictionary&lt;long,int&gt;:Pair" gives
	/// { "Dictionary", "long", "int" }.
	/// </summary>
	public static string[] ParseSubjectArguments(string strSubject)
	{
		List<string> ltParsed = new List<string>();
		string strDeclaration = strSubject.Trim();
		int iIn = strDeclaration.IndexOf(RowConfiguration.strTag_Subject_In);
		int iOut = strDeclaration.LastIndexOf(RowConfiguration.strTag_Subject_Out);

		if (iIn < 0 || iOut < iIn)
		{
			ltParsed.Add(strDeclaration.Split(ConvSeperateToChar(RowConfiguration.strTag_Subject_Method))[0].Trim());
			return ltParsed.ToArray();
		}

		ltParsed.Add(strDeclaration.Substring(0, iIn).Trim());
		foreach (string strArgument in strDeclaration.Substring(iIn + 1, iOut - iIn - 1).Split(ConvSeperateToChar(RowConfiguration.strTag_Subject_Argumnet)))
			ltParsed.Add(strArgument.Trim());

		return ltParsed.ToArray();
	}

	/// <summary>
	/// The text after the method tag, or empty.
	/// </summary>
	public static string ParseSubjectMethod(string strSubject)
	{
		string strDeclaration = strSubject.Trim();
		int iOut = strDeclaration.LastIndexOf(RowConfiguration.strTag_Subject_Out);
		int iMethod = strDeclaration.IndexOf(RowConfiguration.strTag_Subject_Method, iOut < 0 ? 0 : iOut);

		return iMethod < 0 ? string.Empty : strDeclaration.Substring(iMethod + 1).Trim();
	}

	/// <summary>
	/// The first argument that names an optional type ("Cache", "Localize").
	/// </summary>
	public static TypeDefinition.OptionalType ParseOptionalType(string strSubject)
	{
		string[] arrArguments = ParseSubjectArguments(strSubject);
		string[] arrOptionalTypes = TypeDefinition.GetOptionalTypesToArray();

		for (int i = 1; i < arrArguments.Length; i++)
		{
			int iOptional = Array.IndexOf(arrOptionalTypes, arrArguments[i]);
			if (iOptional >= 0)
				return EnumUtility.GetEnumTypeByIndex<TypeDefinition.OptionalType>(iOptional);
		}
		return TypeDefinition.OptionalType.Type_None;
	}

	/// <summary>
	/// A subject that names a reserve type ("List&lt;int&gt;") declares that type over its arguments;
	/// any other subject ("int") is a plain field of that type.
	/// </summary>
	public static RowDataCache.RowTypeElement CreateTypeElement(string strName, string strDeclaration)
	{
		string[] arrArguments = ParseSubjectArguments(strDeclaration);
		int iReserve = Array.IndexOf(TypeDefinition.GetReserveTypesToArray(), arrArguments[0]);

		RowDataCache.RowTypeElement kTypeElement = new RowDataCache.RowTypeElement();
		kTypeElement.strName = strName;
		kTypeElement.strMethod = ParseSubjectMethod(strDeclaration);
		kTypeElement.enReserveType = iReserve < 0 ? TypeDefinition.ReserveType.Type_None : EnumUtility.GetEnumTypeByIndex<TypeDefinition.ReserveType>(iReserve);

		for (int i = (iReserve < 0 ? 0 : 1); i < arrArguments.Length; i++)
			kTypeElement.ltPlatformTypes.Add(arrArguments[i]);

		return kTypeElement;
	}

	/// <summary>
	/// Options are separated by the arrange delimiter; each is "Dictionary&lt;Column&gt;:Method" and
	/// gives the sheet Get&lt;Method&gt;(key) / Set&lt;Method&gt;(key, row).
	/// </summary>
	public static CollectionSheet.ArrangeOption[] CreateArrangeOptionByKeyword(string strKeyword)
	{
		List<CollectionSheet.ArrangeOption> ltArrangeOptions = new List<CollectionSheet.ArrangeOption>();
		if (string.IsNullOrEmpty(strKeyword))
			return ltArrangeOptions.ToArray();

		foreach (string strOption in strKeyword.Split(ConvSeperateToChar(RowConfiguration.strTag_ArrangeOption_Delimiter)))
		{
			if (string.IsNullOrEmpty(strOption.Trim()))
				continue;

			RowDataCache.RowTypeElement kTypeElement = CreateTypeElement(ParseSubjectMethod(strOption), strOption);
			if (kTypeElement.ltPlatformTypes.Count > 0 && !string.IsNullOrEmpty(kTypeElement.strMethod))
				ltArrangeOptions.Add(new CollectionSheet.ArrangeOption(kTypeElement));
		}
		return ltArrangeOptions.ToArray();
	}
}
