using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Excel;
using UnityEngine;

/// <summary>
/// @see CodeGenerateUnit.cs
/// 소스 코드 생성을 위한 CSharpCodeProvider Helper
/// </summary>
public abstract class CodeGenerateUnit
{
    // using namespace 리스팅
    protected List<string> ltUsingNamespaces = new List<string>();
    protected string strSerializeKeyword = string.Empty;

    protected CodeGenerateUnit()
    { }

    /// <summary>
    /// 네임스페이스 선언. 선언시 using System 등 으로 선언된 네임스페이스사용이 가능해 진다.
    /// </summary>
    /// <param name="kCodeNamespace"></param>
    /// <returns></returns>
    public virtual bool Initialize(CodeNamespace kCodeNamespace)
    {
        // 네임스페이스 등록
        RegisterNamespaces();
        // Must run before any class is generated, because GenerateClassDeclaration and
        // CheckSerializeClasses read strSerializeKeyword. Until then it is empty, and an empty
        // Contains test matches every attribute.
        RegisterSerializeKeyword();

        // 초기화 하는과정에서 네임스페이스 초기화
        foreach (string kNamespace in ltUsingNamespaces.ToArray())
        {
            // Imports are added once per call, so calling Initialize twice on the same unit adds
            // each namespace again, since RegisterNamespaces appends to the list without clearing
            // it.
            kCodeNamespace.Imports.Add(new CodeNamespaceImport(kNamespace));
        }

        return true;
    }

    /// <summary>
    /// 직렬화 엔진별 직렬화 속성구문 등록
    /// </summary>
    public virtual void RegisterSerializeKeyword()
    {
        // The same stream type check is repeated wherever ProtoMember numbering or enum attributes
        // are emitted, so the keyword and the per-field attributes always follow one setting.
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB)
        {
            strSerializeKeyword = "ProtoContract";
        }
        else
        {
            strSerializeKeyword = "System.Serializable";
        }
    }

    /// <summary>
    /// 네임스페이스 선언
    /// 되도록 using System 을 포함 한 Namespace
    /// </summary>
    public virtual void RegisterNamespaces()
    {
        ltUsingNamespaces.Add("System");
        ltUsingNamespaces.Add("System.Collections");
        ltUsingNamespaces.Add("System.Collections.Generic");
        ltUsingNamespaces.Add("System.Reflection");

        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB)
        {
            // Needed only for the protobuf stream type, because the generated source then uses
            // ProtoContract and ProtoMember without a namespace prefix.
            ltUsingNamespaces.Add("ProtoBuf");
            ltUsingNamespaces.Add("ProtoBuf.Meta");
        }
    }

    /// <summary>
    /// 클래스 string으로 클래스 인스턴스 생성
    /// </summary>
    /// <param name="strClasses"></param>
    public static object CreateInstanceByType(string strClasses)
    {
        // If the name does not resolve, what happens depends on what GetAssemblyType returns. A
        // null type makes Activator throw, and the catch below turns that into a warning and a
        // null result.
        return CreateInstanceByType(TypeDefinition.GetAssemblyType(strClasses));
    }
    /// <summary>
    /// 클래스로 인스턴스 생성
    /// </summary>
    /// <param name="kClasses"></param>
    public static object CreateInstanceByType(Type kClasses)
    {
        try
        {
            // Needs a public parameterless constructor. Otherwise this throws, and the caller gets
            // null after a logged warning rather than an exception.
            return Activator.CreateInstance(kClasses);
        }
        catch (Exception kException)
        {
            Debug.LogWarning("CreateInstanceByType::Activator was Failed.. kClasses: " + kClasses + " / kException: " + kException);
        }

        return null;
    }

    /// <summary>
    /// 테이블 필드 스트링변수와 대응되는 Declarations(스사) 키워드 Reference 검색
    /// </summary>
    /// <param name="strFieldType"></param>
    public static System.Type GetSystemTypeFromDeclarations(string strFieldType)
    {
        try
        {
            // The keyword lookup is tried first and the type name lookup second, so a keyword wins
            // when a string matches both. Null is returned when neither lookup finds a
            // declaration.
            DeclarationSheet.DeclarationSet kDeclaration = DeclarationSheet.GetDeclarationByKeyword(strFieldType);
            if (kDeclaration == null)
            {
                kDeclaration = DeclarationSheet.GetDeclarationByTypeName(strFieldType);
                if (kDeclaration == null) return null;
            }

            return TypeDefinition.GetAssemblyType(kDeclaration.strTypeName);
        }
        catch (Exception kException)
        {
            Debug.LogWarning("ConvToSystemType::Convert was failed.. To SystemType.. strFieldType: " + strFieldType + " / kException: " + kException);
        }

        return null;
    }

    /// <summary>
    /// CodeGenerateUnit 초기화 정의. 네임스페이스 초기화는 Initialize를 통해 이루어짐.
    /// </summary>
    /// <returns></returns>
    public abstract bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName);

    /// <summary>
    /// 코드 생성 시 클래스 커스텀 속성
    /// </summary>
    public class ClassAttributeDeclaration
    {
        public List<string> ltAttributes = new List<string>();

        public ClassAttributeDeclaration(params string[] argsAttributes)
        {
            foreach (string kString in argsAttributes)
            {
                ltAttributes.Add(kString);
            }
        }

        public string[] GetAttributesToArray()
        {
            return ltAttributes.ToArray();
        }

        public int GetAttributesCount()
        {
            return ltAttributes.Count;
        }
    }

    /// <summary>
    /// 코드 생성 시 메서드 타입 파라미터
    /// </summary>
    public class MethodTypeParamDeclaration
    {
        public string strParamType;
        public MethodTypeParamDeclaration(string _strParamType)
        {
            strParamType = _strParamType;
        }
    }

    /// <summary>
    /// 코드 생성 시 메서드 파라미터
    /// </summary>
    public class MethodParamDeclaration
    {
        public string strParamType;
        public string strParamName;
        public int iArrayRank;

        public MethodParamDeclaration(string _strParamType, string _strParamName, int _iArrayRank = 0)
        {
            strParamType = _strParamType;
            strParamName = _strParamName;
            iArrayRank = _iArrayRank;
        }
    }

    /// <summary>
    /// 코드 생성 시 메서드 파라미터 확장형 패키지
    /// </summary>
    public class MethodParamDeclarationPackage
    {
        protected List<MethodParamDeclaration> ltParamDeclarations = new List<MethodParamDeclaration>();
        protected List<MethodTypeParamDeclaration> ltTypeParamDeclarations = new List<MethodTypeParamDeclaration>();

        public MethodParamDeclarationPackage()
        { }

        public virtual void AddParameter(string _strParamType, string _strParamName, int _iArrayRank = 0)
        {
            AddParameter(new MethodParamDeclaration(_strParamType, _strParamName, _iArrayRank));
        }

        public virtual void AddParameter(MethodParamDeclaration kParamDeclaration)
        {
            ltParamDeclarations.Add(kParamDeclaration);
        }

        public virtual void AddTypeParameter(string _strParamType)
        {
            AddTypeParameter(new MethodTypeParamDeclaration(_strParamType));
        }

        public virtual void AddTypeParameter(MethodTypeParamDeclaration kTypeParamDeclaration)
        {
            ltTypeParamDeclarations.Add(kTypeParamDeclaration);
        }

        public virtual void ClearContents()
        {
            ltParamDeclarations.Clear();
            ltTypeParamDeclarations.Clear();
        }

        public virtual MethodParamDeclaration[] GetParamsToArray()
        {
            return ltParamDeclarations.ToArray();
        }

        public virtual MethodTypeParamDeclaration[] GetTypeParamsToArray()
        {
            return ltTypeParamDeclarations.ToArray();
        }
    }

    /// <summary>
    /// 코드 생성 시 메서드 내부 내용
    /// </summary>
    public class MethodContentDeclaration
    {
        public List<string> ltContents = new List<string>();

        public MethodContentDeclaration()
        { }

        public void AddContentLine(string strContent)
        {
            ltContents.Add(strContent);
        }

        public string[] GetContentLinesToArray()
        {
            return ltContents.ToArray();
        }

        public int GetContentLineCount()
        {
            return ltContents.Count;
        }

        public void ClearContents()
        {
            ltContents.Clear();
        }
    }

    /// <summary>
    /// 필드 멤버 수
    /// </summary>
    public static int GetFieldMemberCount(CodeTypeDeclaration kBaseTypeDeclaration)
    {
        int iCount = 0;
        // Counts every member that is not static, not a method and not a nested type, which is
        // what makes it usable as the next ProtoMember number. Constructors count as methods here
        // because CodeConstructor derives from CodeMemberMethod.
        foreach (CodeTypeMember kTypeMember in kBaseTypeDeclaration.Members)
        {
            // Static fields are skipped so that adding a static field never shifts the numbers of
            // the serialized instance fields that follow it.
            if ((kTypeMember.Attributes & MemberAttributes.Static) > 0 ||
                kTypeMember is CodeMemberMethod ||
                kTypeMember is CodeTypeDeclaration)
            {
                continue;
            }
            iCount++;
        }
        return iCount;
    }

    /// <summary>
    /// 함수 멤버 수
    /// </summary>
    public static int GetMethodMemberCount(CodeTypeDeclaration kBaseTypeDeclaration)
    {
        int iCount = 0;
        foreach (CodeTypeMember kTypeMember in kBaseTypeDeclaration.Members)
        {
            // Constructors are CodeMemberMethod too, so they are included in this count. Delegates
            // and nested types are not.
            if (!(kTypeMember is CodeMemberMethod))
            {
                continue;
            }
            iCount++;
        }
        return iCount;
    }

    /// <summary>
    /// 직렬화에 필요한 클래스는 따로 attribute를 구성
    /// </summary>
    public bool CheckSerializeClasses(CodeTypeDeclaration kTypeDeclaration)
    {
        for (int i = 0; i < kTypeDeclaration.CustomAttributes.Count; ++i)
        {
            // This is a substring match on the attribute name, so with the protobuf stream type
            // any attribute whose name contains "ProtoContract" makes the class count as
            // serialized. The keyword must already be set by RegisterSerializeKeyword, so
            // Initialize has to run first.
            if (kTypeDeclaration.CustomAttributes[i].Name.Contains(strSerializeKeyword)) return true;
        }

        return false;
    }

    /// <summary>
    /// 클래스를 생성
    /// </summary>
    /// <param name="kCodeNamespace">클래스를 생성할 네임스페이스</param>
    /// <param name="strClassName">생성 될 클래스 이름</param>
    /// <param name="enAttributes">클래스를 생성할때 지정할 속성</param>
    /// <param name="strBaseClasses">베이스가 될 클래스 명</param>
    /// <param name="bSerializeAttribute">직렬화에 필요한 속성 지정</param>
    /// <param name="argsCustomAttributes">클래스 커스텀 속성</param>
    /// <returns></returns>
    public virtual CodeTypeDeclaration GenerateClassDeclaration(CodeNamespace kCodeNamespace, string strClassName, TypeAttributes enAttributes = TypeAttributes.Public, string strBaseClasses = "", bool bSerializeAttribute = true, params ClassAttributeDeclaration[] argsCustomAttributes)
    {
        // Passing a null namespace here makes the shared overload attach the class to the
        // namespace's type list instead of a parent class.
        return GenerateClassDeclaration(kCodeNamespace, null, strClassName, enAttributes, strBaseClasses, bSerializeAttribute, argsCustomAttributes);
    }

    /// <summary>
    /// 클래스를 생성
    /// </summary>
    /// <param name="kBaseTypeDeclaration">클래스를 생성할 클래스</param>
    /// <param name="strClassName">생성 될 클래스 이름</param>
    /// <param name="enAttributes">클래스를 생성할때 지정할 속성</param>
    /// <param name="strBaseClasses">베이스가 될 클래스 명</param>
    /// <param name="bSerializeAttribute">직렬화에 필요한 속성 지정</param>
    /// <param name="argsCustomAttributes">클래스 커스텀 속성</param>
    /// <returns></returns>
    public virtual CodeTypeDeclaration GenerateClassDeclaration(CodeTypeDeclaration kBaseTypeDeclaration, string strClassName, TypeAttributes enAttributes = TypeAttributes.Public, string strBaseClasses = "", bool bSerializeAttribute = true, params ClassAttributeDeclaration[] argsCustomAttributes)
    {
        return GenerateClassDeclaration(null, kBaseTypeDeclaration, strClassName, enAttributes, strBaseClasses, bSerializeAttribute, argsCustomAttributes);
    }

    /// <summary>
    /// 클래스를 생성
    /// </summary>
    /// <param name="kCodeNamespace">클래스를 생성할 네임스페이스</param>
    /// <param name="kBaseTypeDeclaration">클래스를 생성할 클래스</param>
    /// <param name="strClassName">생성 될 클래스 이름</param>
    /// <param name="enAttributes">클래스를 생성할때 지정할 속성</param>
    /// <param name="strBaseClasses">베이스가 될 클래스 명</param>
    /// <param name="bSerializeAttribute">직렬화에 필요한 속성 지정</param>
    /// <param name="argsCustomAttributes">클래스 커스텀 속성</param>
    /// <returns></returns>
    protected virtual CodeTypeDeclaration GenerateClassDeclaration(CodeNamespace kCodeNamespace, CodeTypeDeclaration kBaseTypeDeclaration, string strClassName, TypeAttributes enAttributes = TypeAttributes.Public, string strBaseClasses = "", bool bSerializeAttribute = true, params ClassAttributeDeclaration[] argsCustomAttributes)
    {
        // 클래스 생성
        CodeTypeDeclaration kClassDeclaration = new CodeTypeDeclaration(strClassName);
        kClassDeclaration.IsClass = true;
        kClassDeclaration.TypeAttributes = enAttributes;
        // Only one base type can be given. An empty string means no base class.
        if (!string.IsNullOrEmpty(strBaseClasses)) kClassDeclaration.BaseTypes.Add(strBaseClasses);

        // 직렬화 금지 클래스가 아닐 때
        if (bSerializeAttribute == true)
        {
            // With bSerializeAttribute false, this class is not treated as serialized, so its
            // fields get no ProtoMember numbers and its enums get no ProtoContract.
            kClassDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(strSerializeKeyword));
        }

        // 그외 커스텀 속성 코드정의
        if (argsCustomAttributes != null)
        {
            foreach (ClassAttributeDeclaration kAttributeDeclaration in argsCustomAttributes)
            {
                string[] arrAttributes = kAttributeDeclaration.GetAttributesToArray();
                // Each entry is a name with at most one snippet argument. Entries with zero or
                // more than two strings add nothing. For example ("DefaultMember", "\"Item\"")
                // becomes [DefaultMember("Item")].
                if (arrAttributes.Length == 1)
                {
                    kClassDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(arrAttributes[0]));
                }
                else if (arrAttributes.Length == 2)
                {
                    kClassDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(arrAttributes[0], new CodeAttributeArgument(new CodeSnippetExpression(arrAttributes[1]))));
                }
            }
        }

        // CodeNamespace의 멤버 형(Type) 컬렉션 에 대상 클래스 추가
        if (kCodeNamespace != null)
        {
            kCodeNamespace.Types.Add(kClassDeclaration);
        }
        // 어떤 클래스로부터 분기된 클래스면 베이스클래스의 Member에 추가
        else if (kBaseTypeDeclaration != null)
        {
            kBaseTypeDeclaration.Members.Add(kClassDeclaration);
        }

        return kClassDeclaration;
    }

    /// <summary>
    /// 생성자 메서드 코드 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="enMemberAttribute">속성</param>
    /// <param name="kContentCode">생성자내 코드 정의</param>
    /// <param name="argsParams">생성자 선언 파라미터</param>
    public virtual void GenerateConstructorMethodDeclaration(
    CodeTypeDeclaration kClassDeclaration, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode,
    params MethodParamDeclaration[] argsParams)
    {
        CodeConstructor kConstructorDeclaration = new CodeConstructor();
        kConstructorDeclaration.Attributes = enMemberAttribute;

        // 나머지 파라미터
        foreach (MethodParamDeclaration kParam in argsParams)
        {
            kConstructorDeclaration.Parameters.Add(new CodeParameterDeclarationExpression(kParam.strParamType, kParam.strParamName));
        }

        // 구현부
        string[] arrConstructorContents = kContentCode.GetContentLinesToArray();
        foreach (string kContentString in arrConstructorContents)
        {
            // Each line is inserted as raw source with no checks, so each one must be a complete
            // statement that compiles on its own.
            kConstructorDeclaration.Statements.Add(new CodeSnippetStatement(kContentString));
        }

        // 생성된 메서드 클래스에 추가
        kClassDeclaration.Members.Add(kConstructorDeclaration);
    }

    /// <summary>
    /// 메서드 코드 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strMethodName">메서드 이름</param>
    /// <param name="kReturnType">반환형 타입</param>
    /// <param name="iReturnChipers">반환형 타입 배열제곱수</param>
    /// <param name="enMemberAttribute">속성</param>
    /// <param name="kContentCode">메서드내 코드 정의</param>
    /// <param name="argsParams">메서드 선언 파라미터</param>
    public virtual void GenerateMethodDeclaration(
        CodeTypeDeclaration kClassDeclaration, string strMethodName, Type kReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode,
        params MethodParamDeclaration[] argsParams)
    {
        // 메서드 반환 형식에 대한 CodeDom 생성
        GenerateMethodDeclaration(kClassDeclaration, strMethodName, kReturnType.ToString(), iReturnChipers, enMemberAttribute, kContentCode, argsParams);
    }

    /// <summary>
    /// 메서드 코드 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strMethodName">메서드 이름</param>
    /// <param name="strReturnType">반환형 타입</param>
    /// <param name="iReturnChipers">반환형 타입 배열제곱수</param>
    /// <param name="enMemberAttribute">속성</param>
    /// <param name="kContentCode">메서드내 코드 정의</param>
    /// <param name="argsParams">메서드 선언 파라미터</param>
    public virtual void GenerateMethodDeclaration(
        CodeTypeDeclaration kClassDeclaration, string strMethodName, string strReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode,
        params MethodParamDeclaration[] argsParams)
    {
        // 전달받은 파라미터 데이터를 패키지로 수정 처리
        MethodParamDeclarationPackage kParamDeclarationPackage = new MethodParamDeclarationPackage();
        foreach (MethodParamDeclaration kParamDeclaration in argsParams)
        {
            kParamDeclarationPackage.AddParameter(kParamDeclaration.strParamType, kParamDeclaration.strParamName, kParamDeclaration.iArrayRank);
        }

        // 변경된 패키지 데이터를 전달
        GenerateMethodDeclaration(kClassDeclaration, strMethodName, strReturnType, iReturnChipers, enMemberAttribute, kContentCode, kParamDeclarationPackage);
    }

    /// <summary>
    /// 메서드 코드 생성 (Generic 타입 파라미터)
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strMethodName">메서드 이름</param>
    /// <param name="kReturnType">반환형 타입</param>
    /// <param name="iReturnChipers">반환형 타입 배열제곱수</param>
    /// <param name="enMemberAttribute">속성</param>
    /// <param name="kContentCode">메서드내 코드 정의</param>
    /// <param name="argsTypeParams">메서드 선언 TypeParam 파라미터(Generic 파라미터)</param>
    public virtual void GenerateMethodDeclarationWithTypeParams(
        CodeTypeDeclaration kClassDeclaration, string strMethodName, Type kReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode,
        params MethodTypeParamDeclaration[] argsTypeParams)
    {
        // 메서드 반환 형식에 대한 CodeDom 생성
        GenerateMethodDeclarationWithTypeParams(kClassDeclaration, strMethodName, kReturnType.ToString(), iReturnChipers, enMemberAttribute, kContentCode, argsTypeParams);
    }

    /// <summary>
    /// 메서드 코드 생성 (Generic 타입 파라미터)
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strMethodName">메서드 이름</param>
    /// <param name="strReturnType">반활형 타입</param>
    /// <param name="iReturnChipers">반환형 타입 배열제곱수</param>
    /// <param name="enMemberAttribute">속성</param>
    /// <param name="kContentCode">메서드내 코드 정의</param>
    /// <param name="argsTypeParams">메서드 선언 TypeParam 파라미터(Generic 파라미터)</param>
    public virtual void GenerateMethodDeclarationWithTypeParams(
        CodeTypeDeclaration kClassDeclaration, string strMethodName, string strReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode,
        params MethodTypeParamDeclaration[] argsTypeParams)
    {
        // 전달받은 파라미터 데이터를 패키지로 수정 처리
        MethodParamDeclarationPackage kParamDeclarationPackage = new MethodParamDeclarationPackage();
        foreach (MethodTypeParamDeclaration kTypeParamDeclaration in argsTypeParams)
        {
            kParamDeclarationPackage.AddTypeParameter(kTypeParamDeclaration.strParamType);
        }

        // 변경된 패키지 데이터를 전달
        GenerateMethodDeclaration(kClassDeclaration, strMethodName, strReturnType, iReturnChipers, enMemberAttribute, kContentCode, kParamDeclarationPackage);
    }

    /// <summary>
    /// 메서드 코드 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strMethodName">메서드 이름</param>
    /// <param name="strReturnType">반환형 타입</param>
    /// <param name="iReturnChipers">반환형 타입 배열제곱수</param>
    /// <param name="enMemberAttribute">속성</param>
    /// <param name="kContentCode">메서드내 코드 정의</param>
    /// <param name="kParamDeclarationPackage">메서드 선언 파라미터 패키지</param>
    public virtual void GenerateMethodDeclaration(
        CodeTypeDeclaration kClassDeclaration, string strMethodName, string strReturnType, int iReturnChipers, MemberAttributes enMemberAttribute, MethodContentDeclaration kContentCode,
        MethodParamDeclarationPackage kParamDeclarationPackage)
    {
        CodeMemberMethod kMethodDeclaration = new CodeMemberMethod();
        kMethodDeclaration.Name = strMethodName;
        kMethodDeclaration.Attributes = enMemberAttribute;

        // 리턴 파라미터
        if (iReturnChipers != 0)
        {
            // A nonzero rank wraps the return type in an array of that rank. For example, rank 2
            // with "int" gives int[,], not int[][].
            kMethodDeclaration.ReturnType = new CodeTypeReference(new CodeTypeReference(strReturnType), iReturnChipers);
        }
        else
        {
            kMethodDeclaration.ReturnType = new CodeTypeReference(strReturnType);
        }

        // 메서드 파라미터 코드정의
        MethodParamDeclaration[] arrParams = kParamDeclarationPackage.GetParamsToArray();
        foreach (MethodParamDeclaration kParamDeclaration in arrParams)
        {
            // A rank of 0 leaves the parameter as a plain type. Unlike the constructor and
            // delegate builders, this one honours iArrayRank.
            kMethodDeclaration.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(kParamDeclaration.strParamType, kParamDeclaration.iArrayRank), kParamDeclaration.strParamName));
        }

        // 메서드 TypeParam(Generic 파라미터) 코드정의
        MethodTypeParamDeclaration[] arrTypeParams = kParamDeclarationPackage.GetTypeParamsToArray();
        foreach (MethodTypeParamDeclaration kTypeParamDeclaration in arrTypeParams)
        {
            kMethodDeclaration.TypeParameters.Add(new CodeTypeParameter(kTypeParamDeclaration.strParamType));
        }

        // 메서드 구현부(Body) 코드정의
        if (kContentCode != null)
        {
            string[] arrMethodContents = kContentCode.GetContentLinesToArray();

            // 메서드 구현부 코드적용
            foreach (string kContentString in arrMethodContents)
            {
                kMethodDeclaration.Statements.Add(new CodeSnippetStatement(kContentString));
            }
        }

        // 생성된 메서드 클래스에 추가
        kClassDeclaration.Members.Add(kMethodDeclaration);
    }

    /// <summary>
    /// 데리게이트 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strFieldName">필드명</param>
    /// <param name="kReturnType">반환형 타입</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    /// <param name="argsParams">데리게이트 선언 파라미터</param>
    public virtual void GenerateDelegateDeclaration(
        CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kReturnType, MemberAttributes enMemberAttribute = MemberAttributes.Public,
        params MethodParamDeclaration[] argsParams)
    {
        CodeTypeDelegate kDelegateDeclaration = new CodeTypeDelegate(strFieldName);
        kDelegateDeclaration.Attributes = enMemberAttribute;
        kDelegateDeclaration.ReturnType = new CodeTypeReference(kReturnType);

        foreach (MethodParamDeclaration kParam in argsParams)
        {
            // The parameters here are plain types, and iArrayRank is not applied.
            kDelegateDeclaration.Parameters.Add(new CodeParameterDeclarationExpression(kParam.strParamType, kParam.strParamName));
        }

        kClassDeclaration.Members.Add(kDelegateDeclaration);
    }

    /// <summary>
    /// 열거형(enum) 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strDataName">필드명</param>
    /// <param name="arrEnumValues">열거형 값</param>
    /// <param name="strPrefix">열거형 값 접두어</param>
    public virtual void GenerateEnumDeclaration(CodeTypeDeclaration kClassDeclaration, string strDataName, string[] arrEnumValues, string strPrefix, MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        // enum 클래스 생성
        CodeTypeDeclaration kEnumTypeDeclaration = new CodeTypeDeclaration(strDataName);
        kEnumTypeDeclaration.IsEnum = true;

        // enum이 외의 상위에 ProtoContract 속성이 있다면 enum클래스에도 적용
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true)
        {
            kEnumTypeDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(strSerializeKeyword));
        }

        // enum 클래스 속성 필드 적용
        foreach (string kFieldName in arrEnumValues)
        {
            // The enum's own name is passed as the field type. Every value name is the prefix plus
            // the table string, so the strings must be valid identifiers once prefixed. Values get
            // no explicit numbers and so follow declaration order from 0.
            kEnumTypeDeclaration.Members.Add(new CodeMemberField(strDataName, strPrefix + kFieldName));
        }

        // 방어막 클래스에 추가
        kClassDeclaration.Members.Add(kEnumTypeDeclaration);
    }

    /// <summary>
    /// 데이타 하나만 넣을 필드 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strDataName">필드명</param>
    /// <param name="kDataType">타입</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    public virtual void GenerateDataField(CodeTypeDeclaration kClassDeclaration, string strDataName, Type kDataType, MemberAttributes enMemberAttribute = MemberAttributes.Public,
        string strInitExpression = "")
    {
        CodeMemberField kDataMember = new CodeMemberField();
        kDataMember.Attributes = enMemberAttribute;
        kDataMember.Type = new CodeTypeReference(kDataType);
        kDataMember.Name = strDataName;

        // The expression is emitted verbatim as a reference with no target object, so it must be
        // source that compiles in the field initializer, such as a constant name.
        if (!string.IsNullOrEmpty(strInitExpression)) kDataMember.InitExpression = new CodeFieldReferenceExpression(null, strInitExpression);

        // 직렬화 데이타에 멤버 속성 순번부여 처리
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            // The tag number is this field's position among the class's instance fields, counted
            // before the field is added, so the first gets 1, the second 2. Static members,
            // methods and nested types are not counted. Because numbering depends on insertion
            // order, reordering the generate calls changes the wire numbers of already serialized
            // data.
            kDataMember.CustomAttributes.Add(new CodeAttributeDeclaration(
                "ProtoMember",
                new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }

        kClassDeclaration.Members.Add(kDataMember);
    }
    /// <summary>
    /// Dictionary 제너릭 필드 생성<TKey, TValue>
    /// </summary>
    /// <typeparam name="TKey">Dictionary Key</typeparam>
    /// <typeparam name="TValue">Dictionary Value</typeparam>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strFieldName">필드명</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    public virtual void GenerateDictionaryField<TKey, TValue>(CodeTypeDeclaration kClassDeclaration, string strFieldName, MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        CodeMemberField kDataMember = new CodeMemberField(typeof(Dictionary<TKey, TValue>), strFieldName);
        kDataMember.Attributes = enMemberAttribute;

        // Type.ToString writes nested types with '+', as in Outer+Inner, and C# source needs
        // Outer.Inner.
        string strKey = (typeof(TKey).ToString().Contains("+") ? typeof(TKey).ToString().Replace('+', '.') : typeof(TKey).ToString());
        string strValue = (typeof(TValue).ToString().Contains("+") ? typeof(TValue).ToString().Replace('+', '.') : typeof(TValue).ToString());

        // 초기화 코드를 생성
        kDataMember.InitExpression = new CodeSnippetExpression(string.Concat("new System.Collections.Generic.Dictionary<", strKey, ",", strValue, ">()"));

        // 직렬화 데이타에 멤버 속성 순번부여 처리
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kDataMember.CustomAttributes.Add(new CodeAttributeDeclaration(
                "ProtoMember",
                new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }
        kClassDeclaration.Members.Add(kDataMember);
    }

    /// <summary>
    /// Dictionary 제너릭 필드 생성<Type, Type>
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strFieldName">필드명</param>
    /// <param name="kTypeKey">Dictionary Key</param>
    /// <param name="kTypeValue">Dictionary Value</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    public virtual void GenerateDictionaryField(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kTypeKey, Type kTypeValue, MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        Type kKeyType = typeof(Dictionary<,>);
        Type[] aTypeParam = { kTypeKey, kTypeValue };

        CodeMemberField kDataMember = new CodeMemberField(kKeyType.MakeGenericType(aTypeParam), strFieldName);
        // The field's access is always set to Public here, while enMemberAttribute still decides
        // whether a ProtoMember number is added.
        kDataMember.Attributes = MemberAttributes.Public;

        string strKey = (kTypeKey.ToString().Contains("+") ? kTypeKey.ToString().Replace('+', '.') : kTypeKey.ToString());
        string strValue = (kTypeValue.ToString().Contains("+") ? kTypeValue.ToString().Replace('+', '.') : kTypeValue.ToString());

        kDataMember.InitExpression = new CodeSnippetExpression(string.Concat("new System.Collections.Generic.Dictionary<", strKey, ",", strValue, ">()"));

        CodeTypeReference kTypeReference = new CodeTypeReference(kTypeValue);
        string strValueTypeRef = kTypeReference.BaseType.ToString();

        // 배열형 처리
        if (!string.IsNullOrEmpty(strValueTypeRef))
        {
            // This decision uses the value type's BaseType string, such as the backtick-arity name
            // System.Collections.Generic.List`1, so it is a name match. Only a List value gets a
            // rewritten initializer, and only its first type argument is used.
            if (strValueTypeRef.Contains("Dictionary") || strValueTypeRef.Contains("List") || strValueTypeRef.Contains("Array"))
            {
                List<string> ltInnerTypeParams = new List<string>();
                IEnumerator kEnumerator = kTypeReference.TypeArguments.GetEnumerator();
                while (kEnumerator.MoveNext())
                {
                    CodeTypeReference kInnerTypeRef = kEnumerator.Current as CodeTypeReference;
                    if (kInnerTypeRef == null) continue;

                    ltInnerTypeParams.Add(kInnerTypeRef.BaseType.ToString());
                }

                if (strValueTypeRef.Contains("Array"))
                {
                }
                else if (strValueTypeRef.Contains("List"))
                {
                    // The key is written through kTypeKey's ToString, so a nested key type keeps
                    // its '+'. Unlike strKey above, it is not converted to '.'.
                    kDataMember.InitExpression = new CodeSnippetExpression(string.Concat("new System.Collections.Generic.Dictionary<", kTypeKey, ",System.Collections.Generic.List<", ltInnerTypeParams[0], ">>()"));
                }
            }
        }

        // 직렬화 데이타에 멤버 속성 순번부여 처리
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kDataMember.CustomAttributes.Add(new CodeAttributeDeclaration(
                "ProtoMember",
                new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }
        kClassDeclaration.Members.Add(kDataMember);
    }

    /// <summary>
    /// 리스트 제너릭 필드 생성<TValue>
    /// </summary>
    /// <typeparam name="TValue">List Value</typeparam>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strFieldName">필드명</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    public virtual void GenerateListField<TValue>(CodeTypeDeclaration kClassDeclaration, string strFieldName, MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        CodeMemberField kDataMember = new CodeMemberField(typeof(List<TValue>), strFieldName);
        kDataMember.Attributes = enMemberAttribute;

        string strValue = (typeof(TValue).ToString().Contains("+") ? typeof(TValue).ToString().Replace('+', '.') : typeof(TValue).ToString());

        kDataMember.InitExpression = new CodeSnippetExpression(string.Concat("new System.Collections.Generic.List<", strValue, ">()"));

        // 직렬화 데이타에 멤버 속성 순번부여 처리
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kDataMember.CustomAttributes.Add(new CodeAttributeDeclaration(
                "ProtoMember",
                new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }
        kClassDeclaration.Members.Add(kDataMember);
    }

    /// <summary>
    /// 리스트 제너릭 필드 생성 <Type>
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strFieldName">필드명</param>
    /// <param name="kTypeValue">List Value</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    public virtual void GenerateListField(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kTypeValue, MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        Type kListType = typeof(List<>);
        Type[] aTypeParam = { kTypeValue };

        CodeMemberField kDataMember = new CodeMemberField(kListType.MakeGenericType(aTypeParam), strFieldName);
        // As in the Dictionary overload, the access is always Public whatever enMemberAttribute
        // is.
        kDataMember.Attributes = MemberAttributes.Public;

        string strValue = (kTypeValue.ToString().Contains("+") ? kTypeValue.ToString().Replace('+', '.') : kTypeValue.ToString());

        kDataMember.InitExpression = new CodeSnippetExpression(string.Concat("new System.Collections.Generic.List<", strValue, ">()"));

        // 직렬화 데이타에 멤버 속성 순번부여 처리
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kDataMember.CustomAttributes.Add(new CodeAttributeDeclaration(
                "ProtoMember",
                new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }
        kClassDeclaration.Members.Add(kDataMember);
    }

    /// <summary>
    /// Array 필드 생성
    /// </summary>
    /// <param name="kClassDeclaration">방어막 클래스</param>
    /// <param name="strFieldName">필드명</param>
    /// <param name="kTypeValue">Array Value</param>
    /// <param name="iChipers">Array 차수(1차원, 2차원, 3차원 ... N차원 배열)</param>
    /// <param name="enMemberAttribute">멤버속성</param>
    public virtual void GenerateArrayField(CodeTypeDeclaration kClassDeclaration, string strFieldName, Type kTypeValue, int iChipers = 1, MemberAttributes enMemberAttribute = MemberAttributes.Public)
    {
        // iChipers sets the array rank of the field type, such as 2 giving int[,].
        CodeMemberField kDataMember = new CodeMemberField(new CodeTypeReference(new CodeTypeReference(kTypeValue), iChipers), strFieldName);
        kDataMember.Attributes = enMemberAttribute;

        string strValue = (kTypeValue.ToString().Contains("+") ? kTypeValue.ToString().Replace('+', '.') : kTypeValue.ToString());

        // The initializer is an empty array of the same rank, such as "new T[0]" or "new T[0,0]".
        kDataMember.InitExpression = new CodeSnippetExpression(string.Concat("new ", strValue, "[0", new System.Text.StringBuilder().Insert(0, ",0", Math.Max(0, iChipers - 1)).ToString(), "]"));

        // 직렬화 데이타에 멤버 속성 순번부여 처리
        if (RowConfiguration.enUseStreamType == RowStreamManager.StreamType.Type_RowStreamPB &&
            CheckSerializeClasses(kClassDeclaration) == true &&
            (enMemberAttribute & MemberAttributes.Static) <= 0)
        {
            kDataMember.CustomAttributes.Add(new CodeAttributeDeclaration(
                "ProtoMember",
                new CodeAttributeArgument(new CodePrimitiveExpression(GetFieldMemberCount(kClassDeclaration) + 1))));
        }
        kClassDeclaration.Members.Add(kDataMember);
    }


    /// <summary>
    /// Dictionary 필드 변수명 생성
    /// </summary>
    /// <param name="strKeyword"></param>
    /// <returns></returns>
    public virtual string MakeDictionaryNameByKeyword(string strKeyword)
    {
        // The keyword is used as it is, so "Item" becomes dicItemRegistry. The List and Array
        // helpers below differ only in prefix.
        return "dic" + strKeyword + "Registry";
    }

    /// <summary>
    /// List 필드 변수명 생성
    /// </summary>
    /// <param name="strKeyword"></param>
    /// <returns></returns>
    public virtual string MakeListNameByKeyword(string strKeyword)
    {
        return "lt" + strKeyword + "Registry";
    }

    /// <summary>
    /// Array 필드 변수명 생성
    /// </summary>
    /// <param name="strKeyword"></param>
    /// <returns></returns>
    public virtual string MakeArrayNameByKeyword(string strKeyword)
    {
        return "arr" + strKeyword + "Registry";
    }
}
