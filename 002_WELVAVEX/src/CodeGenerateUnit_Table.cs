/*
 * Generates, through CodeDom, one class per data table that derives from
 * RowDataContainer.TableData. CreateGraphFromCache reads the table's sheet names from the
 * RowDataCache, declares them as a nested enum, and adds a public method that turns an enum value
 * back into a sheet name and looks it up through GetSheetData. GenerateMetaInformation adds a
 * separate static method that runs each included sheet class's meta initializer and registers the
 * class's protobuf inheritance. Its body exists only under a preprocessor condition.
 */
using System.CodeDom;

using System.Reflection;
using System;

using UnityEngine;

//-------------------------------------------------------------------------------------
public class CodeGenerateUnit_Table : CodeGenerateUnit
{
	//---------------------------------------------------------------------------------
	public CodeGenerateUnit_Table()
	{
		// nope...
	}

	//---------------------------------------------------------------------------------
	public override void RegisterNamespaces()
	{
		ltUsingNamespaces.Add("UnityEngine");


		base.RegisterNamespaces();
	}

	//---------------------------------------------------------------------------------
	public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
	{
		// create a table class.
		CodeTypeDeclaration kTableClass = GenerateClassDeclaration(kCodeNamespace, strTableName, TypeAttributes.Public, typeof(RowDataContainer.TableData).ToString(), true);
		// A null declaration means the class could not be generated, so the method stops before
		// adding the enum or the sheet getter and reports failure.
		if (kTableClass == null)
			return false;

		// create a sheet enumeration.
		GenerateEnumDeclaration(kTableClass, 
			CodeConfiguration.strSheetEnumName,
			kRowDataCache.GetRowTableData(strTableName).GetRowSheetNamesToArray(),
			CodeConfiguration.strSheetEnumDeclarePrefix,
			MemberAttributes.Public);

		// [GetSheet(ename SheetType)] 함수를 생성한다.
		MethodContentDeclaration kContents = new MethodContentDeclaration();
		// The prefix is also handed to GenerateEnumDeclaration above, so the emitted body strips
		// it from the enum member name before the lookup; with prefix "S_", member S_Items becomes
		// "Items".
		if (!string.IsNullOrEmpty(CodeConfiguration.strSheetEnumDeclarePrefix)) {
			kContents.AddContentLine("            string strSheetName = Enum.GetName(typeof(SheetType), enSheetType);");
			kContents.AddContentLine("            " + "if (!string.IsNullOrEmpty(" + "\"" + CodeConfiguration.strSheetEnumDeclarePrefix + "\"))");
			// string.Replace removes every occurrence of the prefix, not only a leading one.
			kContents.AddContentLine("                " + "strSheetName = strSheetName.Replace(" + "\"" + CodeConfiguration.strSheetEnumDeclarePrefix + "\"" + ", " + "\"" + "\"" + ");");
			kContents.AddContentLine(string.Empty);
			kContents.AddContentLine("            return GetSheetData(strSheetName);");
		}
		else
			kContents.AddContentLine("            return GetSheetData(Enum.GetName(typeof(SheetType), enSheetType));");
		// The emitted body refers to SheetType and enSheetType literally, so the configured enum
		// name and parameter name must match those words for the generated code to compile.
		this.GenerateMethodDeclaration(kTableClass,
			CodeConfiguration.strGetSheetMethodName,
			typeof(RowDataContainer.SheetData),
			0,
			MemberAttributes.Public,
			kContents,
			new MethodParamDeclaration(CodeConfiguration.strSheetEnumName, CodeConfiguration.strGetSheetMethodParameterName));

		return true;
	}

	//---------------------------------------------------------------------------------
	public virtual void GenerateMetaInformation(CodeTypeDeclaration kClassDeclaration, string strClassName, string[] arrInclusionSheetNames)
	{		
		// allocation class's type information to parent.
		Type hClass = TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + "." + strClassName);

		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// Everything between this line and the #endif is compiled into the generated class only
		// when USE_PROTOBUF is defined and USE_PBCUSTOMSERIALIZER is not.
		kMethodContents.AddContentLine("#" + "if (USE_PROTOBUF && !USE_PBCUSTOMSERIALIZER)");
		// Each included sheet class's own initializer is emitted ahead of the table's registration
		// line, in the order of arrInclusionSheetNames.
		foreach (string strInnerClass in arrInclusionSheetNames) {
			kMethodContents.AddContentLine("                " + strInnerClass + "." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
		}
		kMethodContents.AddContentLine(string.Empty);
		// hClass must already resolve to a compiled type in the container namespace; a null result
		// from GetAssemblyType throws here, before any method is declared.
		kMethodContents.AddContentLine("                TableData.SetPBMetaInformations(typeof(" + hClass.BaseType.Name + "), typeof(" + hClass.Name + "), " + CodeConfiguration.iProtoBuf_InheritanceStartTags + ");");
		kMethodContents.AddContentLine("#" + "endif");

		GenerateMethodDeclaration(kClassDeclaration, 
			CodeConfiguration.strRepositoryMethod_InitializeStructureMetas, 
			typeof(void),
			0,
			MemberAttributes.Public | MemberAttributes.Static,
			kMethodContents
			);
	}
}
