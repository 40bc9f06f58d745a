/*
 * Emits the source of a console class, ASMetaSerializer, that builds a protobuf-net
 * RuntimeTypeModel for every generated table, sheet and data segment type. That class compiles the
 * model into a serializer DLL and then copies two DLLs into a Unity Assets/Plugins folder.
 * CreateGraphFromCache drives the generation: it adds the class, a static Main whose body comes
 * from MakeRuntimeMetaInfomation, two private static name fields, PostBuildOperations and
 * CopyLibraryTo. At run time the generated Main ends by calling PostBuildOperations, which calls
 * CopyLibraryTo with the name fields, so all of these members must be emitted into the same class.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

/// <summary>
/// ASMetaSerializer 생성기.
/// </summary>
public class CodeGenerateUnit_ASSerializer : CodeGenerateUnit
{
    /// <summary>
    /// 생성자
    /// </summary>
    public CodeGenerateUnit_ASSerializer()
    { }

    /// <summary>
    /// using 목록을 초기화한다.
    /// </summary>
    public override void RegisterNamespaces()
    {
        // 사용하는 네임스페이스를 선언해 준다.
        ltUsingNamespaces.Clear();
        // The list is cleared first so the generated file carries exactly these four usings,
        // whatever was registered before; ProtoBuf.Meta supplies the RuntimeTypeModel and
        // TypeModel used in the generated Main.
        ltUsingNamespaces.Add("System");
        ltUsingNamespaces.Add("System.IO");
        ltUsingNamespaces.Add("ProtoBuf.Meta");
        ltUsingNamespaces.Add("RowDataContainer");
    }

    /// <summary>
    /// 캐시 데이터로 부터 그래프를 생성한다.
    /// </summary>
    public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
    {
        // The namespace is attached to the compile unit before the class is built, so it is
        // already in the unit even when this method returns false.
        kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

        // ASMetaSerializer 클래스를 생성한다.
        CodeTypeDeclaration kClassDeclaration = GenerateClassDeclaration(kCodeNamespace, "ASMetaSerializer", TypeAttributes.Public, string.Empty);
        if (kClassDeclaration == null)
            return false;

        // 유틸 함수를 정의해 준다.
        GenerateMethodDeclaration(kClassDeclaration,
            "Main", typeof(void), 0, MemberAttributes.Static,
            MakeRuntimeMetaInfomation(kRowDataCache),
            new MethodParamDeclaration(typeof(string).ToString(), "args", 1)
        );

        // 필드를 정의해 준다.
        GenerateDataField(kClassDeclaration, "strMetaLibraryName", typeof(string), (MemberAttributes)((int)(MemberAttributes.Static) | (int)(MemberAttributes.Private)), '"' + RowConfiguration.strExportProject_MetaLibraryName + '"');
        // Each value is wrapped in double quotes so it lands in the generated source as a string
        // literal; strMetaSerializerName is the project name, the same name Main passes to
        // Compile, so PostBuildOperations copies the freshly compiled serializer.
        GenerateDataField(kClassDeclaration, "strMetaSerializerName", typeof(string), (MemberAttributes)((int)(MemberAttributes.Static) | (int)(MemberAttributes.Private)), '"' + RowConfiguration.strExportProject_ProjectName + '"');

        // 포스트 빌드 메소드를 생성한다.
        GeneratePostOperationMethod(kClassDeclaration);

        // 파일을 복사하는 메소드를 만들어 준다.
        GenerateCopyLibraryMethod(kClassDeclaration);

        return true;
    }

    /// <summary>
    /// 런타임에 조립된 메타 정보를 생성한다.
    /// </summary>
    public virtual MethodContentDeclaration MakeRuntimeMetaInfomation(RowDataCache kRowDataCache)
    {
        MethodContentDeclaration kContentDeclaration = new MethodContentDeclaration();

        // Main starts from a new model from TypeModel.Create, so the compiled serializer covers
        // the types added below plus those that AutoAddMissingTypes pulls in.
        kContentDeclaration.AddContentLine("            RuntimeTypeModel kRuntimeModel = TypeModel.Create();");

        // protobuf의 상속 관계가 복잡한 서브타입일 때, 컴파일된 시리얼라이저에 제대로 타입이 등록되지 않으므로 일일이 등록해 주어야 한다.
        foreach (RowDataCache.RowTableData kTableData in kRowDataCache.GetRowTableDatasToArray())
        {
            // Each table emits one Add for the table type and two per sheet, then a blank line; a
            // table Item with sheets Weapon and Armor gives five Add lines. The true argument
            // applies protobuf-net's default behaviour, so the types' attributes are read.
            kContentDeclaration.AddContentLine("            kRuntimeModel.Add(typeof(" + CodeConfiguration.strContainerNamespace + "." + kTableData.strTableName + "), true);");
            foreach (RowDataCache.RowSheetData kSheetData in kTableData.GetRowSheetDatasToArray())
            {
                kContentDeclaration.AddContentLine("            kRuntimeModel.Add(typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheetData.strSheetName + "), true);");
                kContentDeclaration.AddContentLine("            kRuntimeModel.Add(typeof(" + CodeConfiguration.strContainerNamespace + "." + kSheetData.strSheetName + ".DataSegment), true);");
            }
            kContentDeclaration.AddContentLine(string.Empty);
        }

        // 이 옵션을 설정해 주어야 비빌트인 타입들도 시리얼라이즈 코드에 컴파일 되어 들어간다.
        kContentDeclaration.AddContentLine("            kRuntimeModel.AllowParseableTypes = true;");
        kContentDeclaration.AddContentLine("            kRuntimeModel.AutoAddMissingTypes = true;");
        kContentDeclaration.AddContentLine(string.Empty);

        // Compile writes the assembly as <project>.dll into the working directory, which is where
        // PostBuildOperations reads it from, so the copy call has to follow this line.
        kContentDeclaration.AddContentLine("            kRuntimeModel.Compile(" + '"' + RowConfiguration.strExportProject_ProjectName + '"' + ", " + '"' + RowConfiguration.strExportProject_ProjectName + ".dll" + '"' + ");");
        kContentDeclaration.AddContentLine("            PostBuildOperations();");

        return kContentDeclaration;
    }

    /// <summary>
    /// 라이브러리를 복사하는 메소드를 생성한다.
    /// </summary>
    public virtual void GenerateCopyLibraryMethod(CodeTypeDeclaration kClassDeclaration)
    {
        MethodContentDeclaration kContentDeclaration = new MethodContentDeclaration();

        kContentDeclaration.AddContentLine("            FileInfo kFileInfo = new FileInfo(strFromPath);");
        kContentDeclaration.AddContentLine("            if (kFileInfo != null){");
        // FileInfo.CopyTo without an overwrite flag throws when the target exists, so an existing
        // target is deleted first; a missing source file makes CopyTo throw.
        kContentDeclaration.AddContentLine("                if (File.Exists(strToPath))");
        kContentDeclaration.AddContentLine("                    File.Delete(strToPath);");
        kContentDeclaration.AddContentLine(string.Empty);
        kContentDeclaration.AddContentLine("                kFileInfo.CopyTo(strToPath);");
        kContentDeclaration.AddContentLine("            }");

        GenerateMethodDeclaration(kClassDeclaration,
            "CopyLibraryTo", typeof(void), 0, (MemberAttributes)((int)(MemberAttributes.Static) | (int)(MemberAttributes.Private)),
            kContentDeclaration,
            new MethodParamDeclaration(typeof(string).ToString(), "strFromPath", 0),
            new MethodParamDeclaration(typeof(string).ToString(), "strToPath", 0)
        );
    }

    /// <summary>
    /// 포스트 액션 주요 메소드를 생성한다.
    /// </summary>
    public virtual void GeneratePostOperationMethod(CodeTypeDeclaration kClassDeclaration)
    {
        MethodContentDeclaration kContentDeclaration = new MethodContentDeclaration();

        kContentDeclaration.AddContentLine("            string strDirectory = Directory.GetCurrentDirectory();");
        kContentDeclaration.AddContentLine(string.Empty);
        // Both paths are built from the working directory at run time: the DLL is read from it and
        // written four levels up under Assets/Plugins, so from X/a/b/c/d the target is
        // X/Assets/Plugins/<name>.dll.
        kContentDeclaration.AddContentLine("            CopyLibraryTo(strDirectory + " + '"' + "/" + '"' + " + strMetaLibraryName + " + '"' + ".dll" + '"' + ", strDirectory + " + '"' + "/../../../../Assets/Plugins/" + '"' + " + strMetaLibraryName + " + '"' + ".dll" + '"' + ");");
        kContentDeclaration.AddContentLine("            CopyLibraryTo(strDirectory + " + '"' + "/" + '"' + " + strMetaSerializerName + " + '"' + ".dll" + '"' + ", strDirectory + " + '"' + "/../../../../Assets/Plugins/" + '"' + " + strMetaSerializerName + " + '"' + ".dll" + '"' + ");");

        GenerateMethodDeclaration(kClassDeclaration,
            "PostBuildOperations", typeof(void), 0, (MemberAttributes)((int)(MemberAttributes.Static) | (int)(MemberAttributes.Private)), kContentDeclaration);
    }
}
