/*
 * Emits the base container types that generated table code builds on: ResultDataChunk, a list
 * holder of sheet data units; SheetData with its nested abstract DataUnit; and TableData, a
 * name-keyed dictionary of sheets. CreateGraphFromCache builds them in that order. Each generator
 * method hands method bodies over as string lines through one MethodContentDeclaration, which is
 * cleared and refilled between methods. SheetData, DataUnit and TableData get ProtoInclude
 * attributes from GenerateProtobufNestAttributes, one per table, sheet or data segment type in the
 * cache, so protobuf-net can serialize the concrete subclasses through these base types. The
 * generator refers to RowDataContainer types through typeof, so those container types must already
 * be compiled into it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

/// <summary>
/// 기본 구조체들 생성자
/// </summary>
public class CodeGenerateUnit_BaseStructures : CodeGenerateUnit
{
    /// <summary>
    /// Nest 어트리뷰트
    /// </summary>
    public enum NestAttributesKind
    {
        /// <summary>
        /// Selects which level of the cache GenerateProtobufNestAttributes walks: tables for
        /// TableData, sheets for SheetData, and each sheet's segment class for DataUnit.
        /// </summary>
        NestType_Table,
        NestType_Sheet,
        NestType_DataSegment,
    }

    /// <summary>
    /// 생성자
    /// </summary>
    public CodeGenerateUnit_BaseStructures()
    { }

    /// <summary>
    /// using 목록을 초기화한다.
    /// </summary>
    public override void RegisterNamespaces()
    {
        // UnityEngine is added ahead of the base namespaces; the generated TableData.SetSheetData
        // calls Debug.LogError from it. Unlike the serializer unit, the list is not cleared here.
        ltUsingNamespaces.Add("UnityEngine");

        // 기본 사용 네임스페이스를 선언해 준다.
        base.RegisterNamespaces();
    }

    /// <summary>
    /// 캐시 데이터로 부터 그래프를 생성한다.
    /// </summary>
    public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
    {
        // Sheet classes are generated before table classes, and TableData's dictionary and
        // accessors are declared in terms of SheetData.
        kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

        // 청크 클래스들을 생성한다.
        GenerateResultChunkClasses(kCodeNamespace, "ResultDataChunk");

        // 시트 클래스들을 생성한다.
        GenerateSheetClasses(kCodeNamespace, kRowDataCache, "SheetData");

        // 테이블 클래스들을 생성한다.
        GenerateTableClasses(kCodeNamespace, kRowDataCache, "TableData");

        return true;
    }

    /// <summary>
    /// 청크 클래스들을 생성한다.
    /// </summary>
    public virtual bool GenerateResultChunkClasses(CodeNamespace kCodeNamespace, string strClassName)
    {
        CodeTypeDeclaration kClassDeclaration = GenerateClassDeclaration(kCodeNamespace, strClassName, TypeAttributes.Public, string.Empty);
        if (kClassDeclaration == null)
            return false;

        // 테이블의 리스트 필드를 정의해 준다.
        GenerateListField(kClassDeclaration, "ltDataUnit", typeof(RowDataContainer.SheetData.DataUnit), MemberAttributes.Private);

        #region 테이블 서브 함수들을 정의해 준다.
        // One content object is reused for every method below; ClearContents before each refill
        // keeps the previous method's body lines out of the next one.
        MethodContentDeclaration kContentDeclaration = new MethodContentDeclaration();
        kContentDeclaration.AddContentLine("            ltDataUnit.Add(kDataUnit);");

        GenerateMethodDeclaration(kClassDeclaration, "AddDataUnit", typeof(void), 0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration("SheetData.DataUnit", "kDataUnit", 0)
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            return ltDataUnit[iDataIndex];");

        // The index goes straight to the list indexer, so an index outside 0 to Count-1 throws
        // ArgumentOutOfRangeException.
        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnit", typeof(RowDataContainer.SheetData.DataUnit), 0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration(typeof(int).ToString(), "iDataIndex", 0)
        );

        kContentDeclaration.ClearContents();
        // ToArray returns a new array, so callers cannot change ltDataUnit through the returned
        // value.
        kContentDeclaration.AddContentLine("            return ltDataUnit.ToArray();");

        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnitsToArray", typeof(RowDataContainer.SheetData.DataUnit), 1, MemberAttributes.Public, kContentDeclaration
        );

        // The package carries both the int index parameter and the type parameter T, so the
        // generated method is GetDataUnitByType<T>(int iDataIndex).
        MethodParamDeclarationPackage paramPackage = new MethodParamDeclarationPackage();
        paramPackage.AddParameter(typeof(int).ToString(), "iDataIndex", 0);
        paramPackage.AddTypeParameter("T");

        kContentDeclaration.ClearContents();
        // Casting through object is needed because C# rejects a direct cast from a class type to
        // an unconstrained T; if the unit is not a T, the cast throws InvalidCastException at run
        // time.
        kContentDeclaration.AddContentLine("            return (T)(object)ltDataUnit[iDataIndex];");

        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnitByType", "T", 0, MemberAttributes.Public, kContentDeclaration, paramPackage
        );

        kContentDeclaration.ClearContents();
        // Every unit is cast, so a single unit of another type makes the whole call throw rather
        // than be skipped; the loop runs over a ToArray snapshot of the list.
        kContentDeclaration.AddContentLine("            List<T> ltTypeDataUnits = new List<T>();");
        kContentDeclaration.AddContentLine("            foreach (SheetData.DataUnit kDataUnit in ltDataUnit.ToArray())");
        kContentDeclaration.AddContentLine("                ltTypeDataUnits.Add((T)(object)kDataUnit);");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            return ltTypeDataUnits.ToArray();");

        GenerateMethodDeclarationWithTypeParams(kClassDeclaration, "GetDataUnitsToArrayByType", "T", 1, MemberAttributes.Public, kContentDeclaration
            , new MethodTypeParamDeclaration("T")
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            return ltDataUnit.Count;");

        GenerateMethodDeclarationWithTypeParams(kClassDeclaration, "GetDataUnitCount", typeof(int),
            0, MemberAttributes.Public, kContentDeclaration
        );
        #endregion

        return true;
    }

    /// <summary>
    /// 프로토 버퍼를 위한 Nest 어트리뷰트를 생성해 준다.
    /// </summary>
    public virtual ClassAttributeDeclaration[] GenerateProtobufNestAttributes(NestAttributesKind enNestType, RowDataCache kRowDataCache, int iStartMetaIndex)
    {
        // Tags start at iStartMetaIndex and rise by one per emitted include across all tables, so
        // every include on one base type gets a distinct number. With start 100, table A holding
        // sheets S1 and S2 and table B holding S3: the Table kind gives A 100 and B 101; the Sheet
        // kind gives S1 100, S2 101 and S3 102; the DataSegment kind gives each sheet's segment
        // class those same numbers.
        int iMetaIndex = iStartMetaIndex;

        List<ClassAttributeDeclaration> ltAttributeDeclaration = new List<ClassAttributeDeclaration>();
        foreach (RowDataCache.RowTableData kTableData in kRowDataCache.GetRowTableDatasToArray())
        {
            // The Table kind emits one include per table without visiting its sheets; the other
            // two kinds walk every sheet of every table.
            if (enNestType == NestAttributesKind.NestType_Table)
                ltAttributeDeclaration.Add(new ClassAttributeDeclaration("ProtoInclude", iMetaIndex++.ToString() + ", typeof(" + CodeConfiguration.strContainerNamespace + "." + kTableData.strTableName + ")"));
            else
            {
                foreach (RowDataCache.RowSheetData kSheetData in kTableData.GetRowSheetDatasToArray())
                {
                    if (enNestType == NestAttributesKind.NestType_Sheet)
                        ltAttributeDeclaration.Add(new ClassAttributeDeclaration("ProtoInclude", iMetaIndex++.ToString() + ", typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheetData.strSheetName + ")"));
                    else if (enNestType == NestAttributesKind.NestType_DataSegment)
                        ltAttributeDeclaration.Add(new ClassAttributeDeclaration("ProtoInclude", iMetaIndex++.ToString() + ", typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheetData.strSheetName + "." + CodeConfiguration.strData_SegmentClassName + ")"));
                }
            }
        }

        // An empty cache yields an empty array, so the class is declared with no ProtoInclude
        // attributes.
        return ltAttributeDeclaration.ToArray();
    }

    /// <summary>
    /// 시트 클래스들을 생성한다.
    /// </summary>
    public virtual bool GenerateSheetClasses(CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strClassName)
    {
        // 시트 클래스를 생성한다.
        CodeTypeDeclaration kClassDeclaration = GenerateClassDeclaration(kCodeNamespace, strClassName, TypeAttributes.Public, string.Empty, true, GenerateProtobufNestAttributes(NestAttributesKind.NestType_Sheet, kRowDataCache, CodeConfiguration.iProtoBuf_InheritanceStartTags));
        // SheetData and its nested DataUnit both number their includes from the same start; in
        // protobuf-net subtype tags are per base type, so the same numbers on the two classes do
        // not collide.
        if (kClassDeclaration == null)
            return false;

        // 데이터 유닛 클래스를 생성한다.
        CodeTypeDeclaration kDataUnitClassDeclaration = GenerateClassDeclaration(kClassDeclaration, "DataUnit", TypeAttributes.Public | TypeAttributes.Abstract,
            string.Empty, true, GenerateProtobufNestAttributes(NestAttributesKind.NestType_DataSegment, kRowDataCache, CodeConfiguration.iProtoBuf_InheritanceStartTags));
        // DataUnit is abstract and nested in SheetData, and its ProtoInclude list names each
        // sheet's segment class; if its declaration comes back null, only SetFieldValueByName is
        // skipped and SheetData is still built.
        if (kDataUnitClassDeclaration != null)
        {
            GenerateMethodDeclaration(kDataUnitClassDeclaration, "SetFieldValueByName", typeof(void), 0, MemberAttributes.Public, null,
                new MethodParamDeclaration(typeof(string).ToString(), "strName", 0),
                new MethodParamDeclaration(typeof(object).ToString(), "kValue", 0)
            );
        }

        // 시트 명칭과 데이터 유닛 필드를 정의해 준다.
        GenerateDataField(kClassDeclaration, "strSheetName", typeof(string), MemberAttributes.Public, string.Empty);
        // Here the list is public, unlike in ResultDataChunk, so a sheet's units are reachable
        // directly as well as through the accessors below.
        GenerateListField(kClassDeclaration, "ltDataUnit", typeof(RowDataContainer.SheetData.DataUnit), MemberAttributes.Public);

        // 메소드 이름을 통해 필드들의 값을 일괄 설정하는 메소드를 생성한다.
        GenerateMethodDeclaration(kClassDeclaration, "SetFieldValuesByMethodName", typeof(void), 0, MemberAttributes.Public, null,
            new MethodParamDeclaration(typeof(string).ToString(), "strMethodName", 0),
            new MethodParamDeclaration(typeof(Type).ToString(), "kTypeKey", 0),
            new MethodParamDeclaration(typeof(string).ToString(), "strKey", 0),
            new MethodParamDeclaration(typeof(Type).ToString(), "kTypeValue", 0),
            new MethodParamDeclaration(typeof(string).ToString(), "strValue", 0)
        );

        #region 시트 서브 함수들을 정의해 준다.
        MethodContentDeclaration kContentDeclaration = new MethodContentDeclaration();
        kContentDeclaration.AddContentLine("            ltDataUnit.Add(kDataUnit);");

        GenerateMethodDeclaration(kClassDeclaration, "AddDataUnit", typeof(void), 0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration(typeof(RowDataContainer.SheetData.DataUnit).ToString(), "kDataUnit", 0)
        );

        kContentDeclaration.ClearContents();
        // Returns null instead of throwing when the list is missing or iDataIndex is at or past
        // Count; with Count 3, index 3 gives null and index 2 gives the last unit.
        kContentDeclaration.AddContentLine("            if (ltDataUnit == null || ltDataUnit.Count <= iDataIndex)");
        kContentDeclaration.AddContentLine("                return null;");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            return ltDataUnit[iDataIndex];");

        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnit", typeof(RowDataContainer.SheetData.DataUnit), 0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration(typeof(int).ToString(), "iDataIndex", 0)
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            return ltDataUnit.ToArray();");

        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnitsToArray", typeof(RowDataContainer.SheetData.DataUnit),
            1, MemberAttributes.Public, kContentDeclaration
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            return ltDataUnit.Count;");

        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnitCount", typeof(int), 0, MemberAttributes.Public, kContentDeclaration
        );

        MethodParamDeclarationPackage paramPackage = new MethodParamDeclarationPackage();
        paramPackage.AddParameter(typeof(int).ToString(), "iDataIndex", 0);
        paramPackage.AddTypeParameter("T");

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            return (T)(object)ltDataUnit[iDataIndex];");

        GenerateMethodDeclaration(kClassDeclaration, "GetDataUnitByType", "T", 0, MemberAttributes.Public, kContentDeclaration, paramPackage
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            List<T> ltTypeDataUnits = new List<T>();");
        kContentDeclaration.AddContentLine("            foreach (SheetData.DataUnit kDataUnit in ltDataUnit.ToArray())");
        kContentDeclaration.AddContentLine("                ltTypeDataUnits.Add((T)(object)kDataUnit);");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            return ltTypeDataUnits.ToArray();");

        GenerateMethodDeclarationWithTypeParams(kClassDeclaration, "GetDataUnitsToArrayByType", "T", 1, MemberAttributes.Public, kContentDeclaration
            , new MethodTypeParamDeclaration("T")
        );

        kContentDeclaration.ClearContents();
        // The generated body returns an empty string for every key.
        kContentDeclaration.AddContentLine("            return string.Empty;");

        GenerateMethodDeclaration(kClassDeclaration, "GetLocalizeString", typeof(string),
            0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration(typeof(string).ToString(), "strLocalizeKey", 0)
        );

        kContentDeclaration.ClearContents();
        // Booleans are decided by text: any value whose ToString is not exactly "0" is true, so
        // "0" gives false and "1" or "" give true. Every other type goes through
        // Convert.ChangeType; for example "12" with typeof(int) gives 12, and a value that cannot
        // be converted throws.
        kContentDeclaration.AddContentLine("            return (kFieldType == typeof(System.Boolean)) ? ((kFieldValue.ToString() != " + '"' + "0" + '"' + ") ? true : false) : Convert.ChangeType(kFieldValue, kFieldType);");

        // Static plus Final makes the generated method a non-virtual static, callable as
        // SheetData.ConvToSystemTypeObject without an instance.
        GenerateMethodDeclaration(kClassDeclaration, "ConvToSystemTypeObject", typeof(object),
            0, (MemberAttributes)((int)(MemberAttributes.Static | MemberAttributes.Final) | (int)(MemberAttributes.Public)), kContentDeclaration,
            new MethodParamDeclaration(typeof(System.Type).ToString(), "kFieldType", 0),
            new MethodParamDeclaration(typeof(object).ToString(), "kFieldValue", 0)
        );
        #endregion

        return true;
    }

    /// <summary>
    /// 테이블 클래스들을 생성한다.
    /// </summary>
    public virtual bool GenerateTableClasses(CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strClassName)
    {
        // TableData gets one ProtoInclude per table type in the cache, tagged upward from
        // iProtoBuf_InheritanceStartTags.
        CodeTypeDeclaration kClassDeclaration = GenerateClassDeclaration(kCodeNamespace, strClassName, TypeAttributes.Public, string.Empty, true, GenerateProtobufNestAttributes(NestAttributesKind.NestType_Table, kRowDataCache, CodeConfiguration.iProtoBuf_InheritanceStartTags));
        if (kClassDeclaration == null)
            return false;

        // 테이블의 시트 딕셔너리를 정의해 준다.
        GenerateDictionaryField(kClassDeclaration, "dicSheetDatas", typeof(string), typeof(RowDataContainer.SheetData), MemberAttributes.Public);

        // 테이블 명과 해시 값을 정의해 준다.
        GenerateDataField(kClassDeclaration, "strTableName", typeof(string), MemberAttributes.Public, string.Empty);
        // strTableName and strTableHash start as empty strings, and none of the generated
        // TableData members assign them.
        GenerateDataField(kClassDeclaration, "strTableHash", typeof(string), MemberAttributes.Public, string.Empty);

        #region 테이블 서브 함수들을 정의해 준다.
        MethodContentDeclaration kContentDeclaration = new MethodContentDeclaration();

        // The body sits between preprocessor lines, so in builds without USE_PROTOBUF, or with
        // USE_PBCUSTOMSERIALIZER defined, the generated method compiles with an empty body.
        kContentDeclaration.AddContentLine("#if (USE_PROTOBUF && !USE_PBCUSTOMSERIALIZER)");
        kContentDeclaration.AddContentLine("            MetaType kMetaType = RuntimeTypeModel.Default.Add(kBaseType, true);");
        kContentDeclaration.AddContentLine("            List<SubType> ltSubTypes = new List<SubType>(kMetaType.GetSubtypes());");
        // kExtendType is registered as a subtype of kBaseType on the default model only when it is
        // not one already, so repeated calls add nothing. The new tag is the starting number plus
        // the count of existing subtypes; start 100 with two subtypes gives 102.
        kContentDeclaration.AddContentLine("            if (ltSubTypes.Find(x => x.DerivedType.Type == kExtendType) == null)");
        kContentDeclaration.AddContentLine("                kMetaType.AddSubType(iFieldStartingNumber + ltSubTypes.Count, kExtendType);");
        kContentDeclaration.AddContentLine("#endif");

        GenerateMethodDeclaration(kClassDeclaration, "SetPBMetaInformations", typeof(void), 0, (MemberAttributes)((int)(MemberAttributes.Final | MemberAttributes.Static) | (int)(MemberAttributes.Public)), kContentDeclaration,
            new MethodParamDeclaration(typeof(Type).ToString(), "kBaseType", 0),
            new MethodParamDeclaration(typeof(Type).ToString(), "kExtendType", 0),
            new MethodParamDeclaration(typeof(int).ToString(), "iFieldStartingNumber", 0)
        );

        kContentDeclaration.ClearContents();
        // Names come out in the dictionary's enumeration order, which is not guaranteed to match
        // insertion order.
        kContentDeclaration.AddContentLine("            List<string> ltSheetNames = new List<string>();");
        kContentDeclaration.AddContentLine("            foreach (KeyValuePair<string, SheetData> kPair in dicSheetDatas)");
        kContentDeclaration.AddContentLine("                ltSheetNames.Add(kPair.Key);");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            return ltSheetNames.ToArray();");

        GenerateMethodDeclaration(kClassDeclaration, "GetSheetNamesToArray", typeof(string), 1, MemberAttributes.Public, kContentDeclaration
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            SheetData kSheetData = null;");
        // TryGetValue lets an unknown name return null rather than throwing KeyNotFoundException
        // as the dictionary indexer would.
        kContentDeclaration.AddContentLine("            if (!dicSheetDatas.TryGetValue(strSheetName, out kSheetData))");
        kContentDeclaration.AddContentLine("                return null;");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            return kSheetData;");

        GenerateMethodDeclaration(kClassDeclaration, "GetSheetData", typeof(RowDataContainer.SheetData), 0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration(typeof(string).ToString(), "strSheetName", 0)
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            List<SheetData> ltSheetDatas = new List<SheetData>();");
        kContentDeclaration.AddContentLine("            foreach (KeyValuePair<string, SheetData> kPair in dicSheetDatas)");
        kContentDeclaration.AddContentLine("                ltSheetDatas.Add(kPair.Value);");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            return ltSheetDatas.ToArray();");

        GenerateMethodDeclaration(kClassDeclaration, "GetSheetDatasToArray", typeof(RowDataContainer.SheetData), 1, MemberAttributes.Public, kContentDeclaration
        );

        kContentDeclaration.ClearContents();
        kContentDeclaration.AddContentLine("            return dicSheetDatas.Count;");

        GenerateMethodDeclaration(kClassDeclaration, "GetSheetCount", typeof(int), 0, MemberAttributes.Public, kContentDeclaration
        );

        kContentDeclaration.ClearContents();
        // A duplicate name is logged and rejected, returning false and leaving the stored sheet in
        // place. Otherwise the sheet's own strSheetName is overwritten with the key before
        // insertion, so a sheet added here always carries its dictionary key as its name.
        kContentDeclaration.AddContentLine("            if (dicSheetDatas.ContainsKey(strSheetName)){");
        kContentDeclaration.AddContentLine("                Debug.LogError(" + '"' + "TableData::SetSheetData - SheetName was Conflict.." + '"' + ");");
        kContentDeclaration.AddContentLine("                return false;");
        kContentDeclaration.AddContentLine("            }");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("            kSheetData.strSheetName = strSheetName;");
        kContentDeclaration.AddContentLine("            dicSheetDatas.Add(strSheetName, kSheetData);");
        kContentDeclaration.AddContentLine("            return true;");

        GenerateMethodDeclaration(kClassDeclaration, "SetSheetData", typeof(bool), 0, MemberAttributes.Public, kContentDeclaration,
            new MethodParamDeclaration(typeof(string).ToString(), "strSheetName", 0),
            new MethodParamDeclaration(typeof(RowDataContainer.SheetData).ToString(), "kSheetData", 0)
        );
        #endregion

        return true;
    }
}
