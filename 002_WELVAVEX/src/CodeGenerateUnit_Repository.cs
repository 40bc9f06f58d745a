/*
 * Generates, through CodeDOM, the source of a Repository class that keeps loaded table data in a
 * dictionary keyed by table name. CreateGraphFromCache adds the namespace to the compile unit and
 * declares the class. It builds a table enum from the cache's plain tables and declares three
 * private collection fields, then calls each GenerateMethod_ helper to append members whose bodies
 * are raw text lines. The generated members call one another by name: LoadDataFromCache calls
 * LoadAllTablesFromPath on the cache path, which loops LoadTableFromPath, which stores each result
 * through SetTableData, while the URL loader builds a verification result and hands it to the
 * verification coroutine. Many bodies name fields, methods and the TableType enum as literal text
 * instead of reading CodeConfiguration, so the configured names have to produce exactly those
 * identifiers for the emitted class to compile.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Reflection;

// Table인스턴스 맴버에 대한 처리 유닛
public class CodeGenerateUnit_Repository : CodeGenerateUnit
{
	public CodeGenerateUnit_Repository()
	{
	}

	// DataStreaming Namespace Apply..
	public override void RegisterNamespaces()
	{
		// These namespaces let the generated bodies use Mathf, Debug, Caching and WWW from
		// UnityEngine, and File, Path, Directory and SearchOption from System.IO, without
		// qualification.
		ltUsingNamespaces.Add("UnityEngine");
		ltUsingNamespaces.Add("System.IO");

		base.RegisterNamespaces();
	}

	// 객체 생성
	public override bool CreateGraphFromCache(CodeCompileUnit kCodeCompileUnit, CodeNamespace kCodeNamespace, RowDataCache kRowDataCache, string strTableName)
	{
		// 코드 네임스페이스 추가..
		kCodeCompileUnit.Namespaces.Add(kCodeNamespace);

		// 클래스 선언 추가..
		CodeTypeDeclaration repositoryClassDeclaration = GenerateClassDeclaration (kCodeNamespace, CodeConfiguration.strRepository_ClassName, TypeAttributes.Public);
		// By this point the namespace is already in the compile unit, so a false result leaves the
		// unit holding a namespace with no Repository class.
		if (repositoryClassDeclaration == null)
			return false;

		// Table 이넘 추가..
		List<string> ltTableEnumNames = new List<string>();
		// Only tables whose attribute has no optional type become enum members; null entries and
		// optional tables are skipped. For example, tables Item (Type_None) and Option (any other
		// optional type) give an enum with the single member built from Item.
		RowDataCache.RowTableData[] arrTableDatas = kRowDataCache.GetRowTableDatasToArray();
		foreach (RowDataCache.RowTableData kTable in arrTableDatas){
			if (kTable == null || kTable.kAttribute.enOptional != TypeDefinition.OptionalType.Type_None)
				continue;

			ltTableEnumNames.Add(kTable.strTableName);
		}

		// Members get the configured prefix. The generated lookup and load bodies remove that
		// prefix with string.Replace to get back the table, class and file names.
		GenerateEnumDeclaration(repositoryClassDeclaration, CodeConfiguration.strRepository_TableEnumName, ltTableEnumNames.ToArray(), CodeConfiguration.strRepository_TableEnumName_Prefix, MemberAttributes.Public);

		// 테이블 캐쉬 딕셔너리 변수 추가..
		GenerateDictionaryField<string, RowDataContainer.TableData>(repositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_TableDictionary, MemberAttributes.Private);
		// The generated code reads these fields as dicTableRegistry, dicTableHashRegistry and
		// ltValidCheckTableRegistry. The two dictionaries map a table name to its TableData and to
		// its stored hash string, and the list holds the enum names of tables queued for hash
		// checking.
		GenerateDictionaryField<string, string>(repositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_TableHashDictionary, MemberAttributes.Private);
		GenerateListField<string>(repositoryClassDeclaration, CodeConfiguration.strRepositoryVariable_TableValidCheckList, MemberAttributes.Private);

		// ---------------------------------------------------------------------------------------- //
		// 파일 로딩/체크/결과 메소드..
		GenerateLoadingMethod (repositoryClassDeclaration, "OnFinish_Verification", "OnLoading_Progress", "OnProgressStatus", "OnNotification_Error");

		// Both loaders take their method names from CodeConfiguration. The coroutine body calls
		// LoadTableFromPath by that literal name, so the configured name must match it.
		GenerateMethod_LoadAllTablesFromPath(repositoryClassDeclaration);
		GenerateMethod_LoadTableFromPath(repositoryClassDeclaration);

		// 접근자 Get/Set 비롯한 필요 메소드들 선언..
		GenerateMethod_TableAccessMothod(repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetTable, CodeConfiguration.strRepositoryMethod_SetTable, CodeConfiguration.strRepositoryMethod_GetTableCount,
			CodeConfiguration.strRepositoryMethod_GetTableByType, CodeConfiguration.strRepositoryMethod_GetSheet, CodeConfiguration.strRepositoryMethod_GetDataUnit);

		// URL에서 로드하는 메소드..
		GenerateMethod_LoadFromURLMethod(repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadTableFromURL);

		// 테이블 해쉬 검증 메소드..
		GenerateMethod_ValidateHash (repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_CompareHash);

		// 특정 테이블의 검증을 예약하는 메소드..
		GenerateMethod_ReserveValidateCheckMethod (repositoryClassDeclaration);		

		// 테이블의 해쉬 키를 추가하는 메소드..
		GenerateMethod_AddTablehashkeyMethod (repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_AddTableHashKey);

		// 테이블 컨텐츠 파일의 이름을 리스트화 해서 반환하는 메소드..
		GenerateMethod_GetTableNames (repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetTableNames);

		// 테이블 컨텐츠들의 Path 반환 메소드..
		GenerateMethod_GetContentCachePath(repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_GetContentCachePath);

		// 테이블 컨텐츠들을 삭제하는 메소드..
		GenerateMethod_RemoveContentsFromCache(repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_RemoveContentsFromCache);

		// 테이블 Hash체크와 다운로드 조절을 위한 코루틴 메소드..
		GenerateMethod_Coroutine_SyncVerification(repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_CoroutineVerification);

		// 로컬 캐시우선 로드를 위한 메소드..
		GenerateMethod_LoadDataFromCache(repositoryClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadDataFromContentCache);

		// True means only that the declaration was created. None of the helper calls reports
		// failure.
		return true;
	}

	/// <summary>
	/// Emits a public constructor whose body calls Repository's structure-meta initializer. The #if
	/// and #endif are added as plain body lines, so the choice between USE_PROTOBUF and
	/// USE_PBCUSTOMSERIALIZER is made when the generated file is compiled, not when it is
	/// generated.
	/// </summary>
	public void GenerateSheetConstructor(CodeTypeDeclaration kClassDeclaration)
	{
		// constructor Method..
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		kMethodContents.AddContentLine("#if (USE_PROTOBUF && !USE_PBCUSTOMSERIALIZER)");
		kMethodContents.AddContentLine("            Repository." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
		kMethodContents.AddContentLine("#endif");

		GenerateConstructorMethodDeclaration(kClassDeclaration, MemberAttributes.Public, kMethodContents);
	}

	/// <summary>
	/// Emits a public static method that calls the structure-meta initializer on each name given.
	/// For {"A", "B"} the body holds "A.&lt;init&gt;();" and "B.&lt;init&gt;();" between the #if
	/// and #endif. An empty array leaves only the two preprocessor lines.
	/// </summary>
	public void GenerateMethod_InitStructureMetas(CodeTypeDeclaration kClassDeclaration, string strMethodName, string[] arrEnumValues)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();

		kMethodContents.AddContentLine("#if (USE_PROTOBUF && !USE_PBCUSTOMSERIALIZER)");
		foreach (string strEnumValue in arrEnumValues)
			kMethodContents.AddContentLine("           " + strEnumValue + "." + CodeConfiguration.strRepositoryMethod_InitializeStructureMetas + "();");
		kMethodContents.AddContentLine("#endif");

		GenerateMethodDeclaration(kClassDeclaration, strMethodName, 
			typeof(void), 0, MemberAttributes.Public | MemberAttributes.Static, 
			kMethodContents);
	}

	public void GenerateLoadingMethod(CodeTypeDeclaration kClassDeclaration, 
		string strVerificationField, string strProgressField, string strProgressMethod, string strErrorNotifyField)
	{
		// 로딩 코루틴에서 사용될 메소드 델리게이트들..
		GenerateDelegateDeclaration(kClassDeclaration, strVerificationField, typeof(void), 
			MemberAttributes.Public);
		// The progress delegate takes the table being loaded, its own 0–1 progress and the overall
		// 0–1 progress. The emitted progress method computes that overall value before invoking
		// it.
		GenerateDelegateDeclaration(kClassDeclaration, strProgressField, typeof(void), MemberAttributes.Public,
			new MethodParamDeclaration(typeof(string).ToString(), "strLoadingTableName"),
			new MethodParamDeclaration(typeof(float).ToString(), "fLoadingProgress"),
			new MethodParamDeclaration(typeof(float).ToString(), "fTotalLoadingProgress"));
		GenerateDelegateDeclaration(kClassDeclaration, strErrorNotifyField, typeof(void), 
			MemberAttributes.Public, 
			new MethodParamDeclaration(typeof(string).ToString(), "strErrorMessage"));

		// 프로그레스 상황을 알려주기 위한 메소드..
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// If iTotalCount is 0, this float division gives infinity rather than throwing. The
		// ternary below then skips the factor, because 0 is not greater than 1.
		kMethodContents.AddContentLine("            float fPartialFactor = 1.0f / (float)iTotalCount;");
		kMethodContents.AddContentLine("            if(kCallback_Progress != null)");
		// With more than one table, overall progress is the finished tables' share plus the
		// current table's partial share, clamped to 0–1. For example, 4 tables with 2 loaded and
		// the current one at 0.5 give 0.25*2 + 0.25*0.5 = 0.625. With one table or none, the
		// overall value equals the per-table value.
		kMethodContents.AddContentLine("                kCallback_Progress(strLoadingTableName, fLoadingProgress, (iTotalCount > 1) ? Mathf.Clamp01((fPartialFactor * iLoadedCount) + (fPartialFactor * fLoadingProgress)) : fLoadingProgress);");

		GenerateMethodDeclaration(kClassDeclaration, strProgressMethod, typeof(void), 
			0, MemberAttributes.Public, kMethodContents, 
			new MethodParamDeclaration(typeof(string).ToString(), "strLoadingTableName"),
			new MethodParamDeclaration(typeof(float).ToString(), "fLoadingProgress"),
			new MethodParamDeclaration(typeof(int).ToString(), "iLoadedCount"),
			new MethodParamDeclaration(typeof(int).ToString(), "iTotalCount"),
			new MethodParamDeclaration(strProgressField, "kCallback_Progress"));
	}

	// 캐시 테이블 데이터셋 읽어들이기..
	public void GenerateMethod_LoadDataFromCache(CodeTypeDeclaration kClassDeclaration, string strMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// Loads every enum table from the path returned by the static cache-path method. The
		// result is false as soon as any single table fails.
		kMethodContents.AddContentLine ("           return " + CodeConfiguration.strRepositoryMethod_LoadAllTablesFromPath + "(" + CodeConfiguration.strRepositoryMethod_GetContentCachePath + "());");

		GenerateMethodDeclaration(kClassDeclaration, strMethodName, 
			typeof(bool), 0, MemberAttributes.Public, kMethodContents);
	}

	// 테이블 해시 등록..
	public void GenerateMethod_AddTablehashkeyMethod(CodeTypeDeclaration kClassDeclaration, string strMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// Removing any existing entry before Add makes this a replace. A second hash for the same
		// name overwrites the first instead of throwing on a duplicate key. The method is emitted
		// as private, so only the generated class can register hashes.
		kMethodContents.AddContentLine("            if (dicTableHashRegistry.ContainsKey(strTableName))");
		kMethodContents.AddContentLine("                dicTableHashRegistry.Remove(strTableName);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            dicTableHashRegistry.Add(strTableName, strHashKey);");

		GenerateMethodDeclaration(kClassDeclaration, strMethodName, 
			typeof(void), 0, MemberAttributes.Private, kMethodContents,
			new MethodParamDeclaration(typeof(string).ToString(), "strTableName"),
			new MethodParamDeclaration(typeof(string).ToString(), "strHashKey"));
	}

	// SyncVerification 코루틴 메소드 연산..
	public void GenerateMethod_Coroutine_SyncVerification(CodeTypeDeclaration kClassDeclaration, string strMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// Caching.ready is Unity's cache-system flag. The coroutine yields one frame at a time
		// until it is set before it touches any files.
		kMethodContents.AddContentLine("            while (!Caching.ready)");
		kMethodContents.AddContentLine("                yield return null;");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            int iProcessCount = 0;");
		kMethodContents.AddContentLine("            bool bCatchedException = false;");
		kMethodContents.AddContentLine("            Uri kCachedPath = new Uri(Repository.GetContentCachePath());");
		// The cache root is normalised to a full path ending in exactly one separator, and every
		// target path is checked against it with StartsWith. A name such as "../x" resolves
		// outside the root and fails the check. The trailing separator keeps a sibling like
		// "cache2" from matching a root named "cache".
		kMethodContents.AddContentLine("            string strCacheRoot = Path.GetFullPath(kCachedPath.LocalPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;");
		kMethodContents.AddContentLine(string.Empty);
		// Removed units are handled first. Their files are deleted only if the resolved path stays
		// under the cache root and the file exists; other units are skipped without an error.
		kMethodContents.AddContentLine("            DataContent.VerificationResult.VerifiedUnit[] arrRemoveUnits = kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Removed);");
		kMethodContents.AddContentLine("            foreach (DataContent.VerificationResult.VerifiedUnit kVerifyUnit in arrRemoveUnits){");
		kMethodContents.AddContentLine("                string strFilePath = Path.GetFullPath(Path.Combine(kCachedPath.LocalPath, kVerifyUnit.strName));");
		kMethodContents.AddContentLine("                if (strFilePath.StartsWith(strCacheRoot, System.StringComparison.Ordinal) && File.Exists(strFilePath))");
		kMethodContents.AddContentLine("                    File.Delete(strFilePath);");
		kMethodContents.AddContentLine(string.Empty);
		// iProcessCount++ passes the count before incrementing it. Each removed unit advances the
		// overall progress whether or not a file was deleted.
		kMethodContents.AddContentLine("                OnProgressStatus(kVerifyUnit.strName, 1.0f, iProcessCount++, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                yield return null;");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		// Preserved units already have a file in the cache and are loaded straight from it. The
		// first failure reports an error, sets bCatchedException and leaves the loop, and that
		// flag then skips the whole download phase.
		kMethodContents.AddContentLine("            List<DataContent.VerificationResult.VerifiedUnit> ltWillLoadUnits = new List<DataContent.VerificationResult.VerifiedUnit>(kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Preserved));");
		kMethodContents.AddContentLine("            foreach (DataContent.VerificationResult.VerifiedUnit kVerifyUnit in ltWillLoadUnits){");
		kMethodContents.AddContentLine("                if (!LoadTableFromPath(Repository.GetContentCachePath(), kVerifyUnit.strName)){");
		kMethodContents.AddContentLine("                    bCatchedException = true;");
		kMethodContents.AddContentLine("                    if (kCallback_Error != null)");
		kMethodContents.AddContentLine("                        kCallback_Error(" + '"' + "LoadTableFromPath Failed, FileName: " + '"' + " + kVerifyUnit.strName);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                    break;");
		kMethodContents.AddContentLine("                }");
		kMethodContents.AddContentLine("                OnProgressStatus(kVerifyUnit.strName, 1.0f, iProcessCount++, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		// Downloads only run when every earlier step succeeded. Added units are processed before
		// changed ones, since that is the order they are put into the list.
		kMethodContents.AddContentLine("            if (!bCatchedException){");
		kMethodContents.AddContentLine("                List<DataContent.VerificationResult.VerifiedUnit> ltWillWriteUnits = new List<DataContent.VerificationResult.VerifiedUnit>();");
		kMethodContents.AddContentLine("                ltWillWriteUnits.AddRange(kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Added));");
		kMethodContents.AddContentLine("                ltWillWriteUnits.AddRange(kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Changed));");
		kMethodContents.AddContentLine("                foreach (DataContent.VerificationResult.VerifiedUnit kVerifyUnit in ltWillWriteUnits.ToArray()){");
		// Unlike the removal path above, the written file name carries the storage extension. A
		// name that resolves outside the cache root reports an error and stops all further
		// downloads.
		kMethodContents.AddContentLine("                    string strFilePath = Path.GetFullPath(Path.Combine(kCachedPath.LocalPath, kVerifyUnit.strName + RowConfiguration.strDataStorageExtension));");
		kMethodContents.AddContentLine("                    if (!strFilePath.StartsWith(strCacheRoot, System.StringComparison.Ordinal)){");
		kMethodContents.AddContentLine("                        if (kCallback_Error != null)");
		kMethodContents.AddContentLine("                            kCallback_Error(" + '"' + "Invalid Content Name, FileName: " + '"' + " + kVerifyUnit.strName);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                        bCatchedException = true;");
		kMethodContents.AddContentLine("                        break;");
		kMethodContents.AddContentLine("                    }");
		kMethodContents.AddContentLine(string.Empty);
		// Any old copy is deleted before the download starts. A changed table is therefore absent
		// from disk until its new bytes are written.
		kMethodContents.AddContentLine("                    if (File.Exists(strFilePath))");
		kMethodContents.AddContentLine("                        File.Delete(strFilePath);");
		kMethodContents.AddContentLine(string.Empty);
		// The request URL is the content URI, a slash and the file name with its extension. WWW is
		// Unity's download object, polled below until isDone.
		kMethodContents.AddContentLine("                    using (WWW www = new WWW(kContentURI.ToString() + " + '"' + "/" + '"' + " + Path.GetFileName(strFilePath))){");
		// Starting at -1 makes the first poll report progress even when WWW still shows 0. After
		// that, only increases are reported.
		kMethodContents.AddContentLine("                        float fPrevProgress = -1.0f;");
		kMethodContents.AddContentLine("                        while (!www.isDone){");
		kMethodContents.AddContentLine("                            if (fPrevProgress < www.progress){");
		kMethodContents.AddContentLine("                                fPrevProgress = www.progress;");
		kMethodContents.AddContentLine("                                OnProgressStatus(kVerifyUnit.strName, fPrevProgress, iProcessCount, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);");
		kMethodContents.AddContentLine("                            }");
		kMethodContents.AddContentLine(string.Empty);
		// The break here leaves only the polling loop. The same test after the loop fires again
		// and breaks out of the foreach, so a download error ends the write phase.
		kMethodContents.AddContentLine("                            if (www == null || (www != null && www.error != null)){");
		kMethodContents.AddContentLine("                                if (kCallback_Error != null)");
		kMethodContents.AddContentLine("                                    kCallback_Error(kContentURI.ToString() + " + '"' +" error : + " + '"' + " + ((www != null) ? www.error : " + '"' + "www is null" + '"' + "));");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                                bCatchedException = true;");
		kMethodContents.AddContentLine("                                break;");
		kMethodContents.AddContentLine("                            }");
		kMethodContents.AddContentLine("                            yield return null;");
		kMethodContents.AddContentLine("                        }");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                        if (www == null || (www != null && www.error != null)){");
		kMethodContents.AddContentLine("                            if (kCallback_Error != null)");
		kMethodContents.AddContentLine("                                kCallback_Error(kContentURI.ToString() + " + '"' + " error : + " + '"' + " + ((www != null) ? www.error : " + '"' + "www is null" + '"' + "));");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                            bCatchedException = true;");
		kMethodContents.AddContentLine("                            break;");
		kMethodContents.AddContentLine("                        }");
		kMethodContents.AddContentLine(string.Empty);
		// A response with no bytes is neither written nor loaded and raises no error, and the loop
		// moves on to the next unit.
		kMethodContents.AddContentLine("                        if (www != null && www.bytes.Length > 0){");
		// The completion report, which carries the only increment of iProcessCount in this branch,
		// runs only when the last polled progress was below 1.0.
		kMethodContents.AddContentLine("                            if (fPrevProgress < 1.0f)");
		kMethodContents.AddContentLine("                                OnProgressStatus(kVerifyUnit.strName, 1.0f, iProcessCount++, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);");
		kMethodContents.AddContentLine(string.Empty);
		// The cache directory is created lazily before the first write, because the earlier delete
		// and exists checks do not need it.
		kMethodContents.AddContentLine("                            if (!Directory.Exists(kCachedPath.LocalPath))");
		kMethodContents.AddContentLine("                                Directory.CreateDirectory(kCachedPath.LocalPath);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                            EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);");
		// Each written file is loaded into the table registry at once. A load failure reports an
		// error and ends the loop with bCatchedException set.
		kMethodContents.AddContentLine("                            if (!LoadTableFromPath(Repository.GetContentCachePath(), kVerifyUnit.strName)){");
		kMethodContents.AddContentLine("                                bCatchedException = true;");
		kMethodContents.AddContentLine("                                if (kCallback_Error != null)");
		kMethodContents.AddContentLine("                                    kCallback_Error(" + '"' + "LoadTableFromPath Failed, FileName: " + '"' + " + kVerifyUnit.strName);" );
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                                www.Dispose();");
		kMethodContents.AddContentLine("                                break;");
		kMethodContents.AddContentLine("                            }");
		kMethodContents.AddContentLine("                        } www.Dispose();");
		kMethodContents.AddContentLine("                    }");
		kMethodContents.AddContentLine("                }");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		// Cached contents are written and the finish callback invoked only when nothing failed and
		// a finish callback was given. A null callback also skips WriteCachedContents.
		kMethodContents.AddContentLine("            if (!bCatchedException && kCallback_Verification != null){");
		kMethodContents.AddContentLine("                DataContentLoader.WriteCachedContents();");
		kMethodContents.AddContentLine("                kCallback_Verification();");
		kMethodContents.AddContentLine("            }");

		// The IEnumerator return type lets the emitted method be driven as a coroutine. The URL
		// loader starts it through SequentialCoroutine.DoCoroutine.
		GenerateMethodDeclaration(kClassDeclaration, strMethodName, 
			typeof(System.Collections.IEnumerator), 0, MemberAttributes.Public, kMethodContents, 
			new MethodParamDeclaration(typeof(System.Uri).ToString(), "kContentURI"),
			new MethodParamDeclaration("DataContent.VerificationResult", "kVerificationResult"),
			new MethodParamDeclaration("OnFinish_Verification", "kCallback_Verification"),
			new MethodParamDeclaration("OnLoading_Progress", "kCallback_Progress"),
			new MethodParamDeclaration("OnNotification_Error", "kCallback_Error"));
	}

	// GetContentCachePath
	public void GenerateMethod_GetContentCachePath(CodeTypeDeclaration kClassDeclaration, string strGetMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// The cache-path setting is written into the generated code without quotes, so it is
		// emitted as an expression evaluated at run time. The directory name is emitted inside a
		// string literal. For a directory name D, the result is that expression's value followed
		// by "/D".
		kMethodContents.AddContentLine ("            return " + CodeConfiguration.strRepository_TableCachePath + " + " + '"' + "/" + CodeConfiguration.strRepository_TableCacheDirectory + '"' + ";");

		GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, 
			typeof(string), 0, MemberAttributes.Static | MemberAttributes.Public, kMethodContents);
	}

	// RemoveContentsFromCache
	public void GenerateMethod_RemoveContentsFromCache(CodeTypeDeclaration kClassDeclaration, string strGetMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// The content-list file under DataContentLoader's path is deleted first. Every file under
		// the cache directory and its subdirectories follows, while the directories themselves are
		// kept.
		kMethodContents.AddContentLine("            if (File.Exists(DataContentLoader.GetDataContentPath() + " + '"' + "/" + '"' + " + RowConfiguration.strDataContentName))");
		kMethodContents.AddContentLine("                File.Delete(DataContentLoader.GetDataContentPath() + " + '"' + "/" + '"' + " + RowConfiguration.strDataContentName);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            if (Directory.Exists(Repository.GetContentCachePath())){");
		kMethodContents.AddContentLine("                string[] arrTableFilePaths = System.IO.Directory.GetFiles(Repository.GetContentCachePath(), " + '"' + "*.*" + '"' + ", SearchOption.AllDirectories);");
		kMethodContents.AddContentLine("                foreach (string strTableFile in arrTableFilePaths)");
		kMethodContents.AddContentLine("                    File.Delete(strTableFile);");
		kMethodContents.AddContentLine("            }");

		GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, 
			typeof(void), 0, MemberAttributes.Public, kMethodContents);
	}

	// GetTableNames() 테이블 이름들을 스트링 배열로 반환..
	public void GenerateMethod_GetTableNames(CodeTypeDeclaration kClassDeclaration, string strMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		kMethodContents.AddContentLine("            List<string> ltFileList = new List<string>();");
		// Each index from 0 up to the member count is cast to TableType. This relies on the enum
		// members being numbered consecutively from zero.
		kMethodContents.AddContentLine("            for (int iIndex = 0; iIndex < EnumUtility.GetEnumCount<TableType>(); iIndex++){");
		kMethodContents.AddContentLine("                string strFileName = EnumUtility.GetEnumNameByType<TableType>((TableType)iIndex) + RowConfiguration.strDataStorageExtension;");
		kMethodContents.AddContentLine("                if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
		// Replace strips every occurrence of the prefix, not only a leading one. With prefix "T_",
		// member T_Item and extension ".x", the name is "Item.x".
		kMethodContents.AddContentLine("                    strFileName = strFileName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                ltFileList.Add(strFileName);");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine("            return ltFileList.ToArray();");

		GenerateMethodDeclaration(kClassDeclaration, strMethodName, 
			typeof(string), 1, MemberAttributes.Public, kMethodContents);
	}

	// 테이블 해쉬 결과와 값 비교..
	public void GenerateMethod_ValidateHash(CodeTypeDeclaration kClassDeclaration, string strMethodName)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// The hash is looked up under the enum name as is, with its prefix, while the table itself
		// is fetched by GetTableDataByType, which strips the prefix. Hash keys must therefore be
		// registered under the prefixed name.
		kMethodContents.AddContentLine("            string strTypeString = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
		kMethodContents.AddContentLine("            TableData kTableData = GetTableDataByType(enTableType);");
		// The result is false when the table is not loaded or no hash was registered for it, so an
		// unregistered table never passes.
		kMethodContents.AddContentLine("            if (kTableData == null || !dicTableHashRegistry.ContainsKey(strTypeString))");
		kMethodContents.AddContentLine("                return false;");
		kMethodContents.AddContentLine(string.Empty);
		// The stored hash is compared with an MD5 hash that EncryptionUtility computes from the
		// loaded TableData object.
		kMethodContents.AddContentLine("            return EncryptionUtility.CheckCompareHash(dicTableHashRegistry[strTypeString], EncryptionUtility.CreateEncryptionHashByObject(EncryptionUtility.EncryptType.Type_MD5, kTableData));");

		GenerateMethodDeclaration(kClassDeclaration, strMethodName, 
			typeof(bool), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType"));
	}

	// 검증하기 원하는 테이블을 추가하는 메소드..
	public void GenerateMethod_ReserveValidateCheckMethod(CodeTypeDeclaration kClassDeclaration)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		kMethodContents.AddContentLine("            string strTypeString = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
		// Adding a table that is already queued is ignored, so each name appears at most once in
		// the list.
		kMethodContents.AddContentLine("            if (!ltValidCheckTableRegistry.Contains(strTypeString))");
		kMethodContents.AddContentLine("                ltValidCheckTableRegistry.Add(strTypeString);");

		GenerateMethodDeclaration(kClassDeclaration, "AddValidCheckTable", 
			typeof(void), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType"));

		// The same content object is cleared and refilled for each of the three remaining methods.
		kMethodContents.ClearContents();
		kMethodContents.AddContentLine("            string strTypeString = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
		kMethodContents.AddContentLine("            if (ltValidCheckTableRegistry.Contains(strTypeString))");
		kMethodContents.AddContentLine("                ltValidCheckTableRegistry.Remove(strTypeString);");

		GenerateMethodDeclaration(kClassDeclaration, "RemoveValidCheckTable", 
			typeof(void), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType"));

		kMethodContents.ClearContents();
		kMethodContents.AddContentLine("            ltValidCheckTableRegistry.Clear();");

		GenerateMethodDeclaration(kClassDeclaration, "ClearValidCheckTables", 
			typeof(void), 0, MemberAttributes.Public, kMethodContents);

		kMethodContents.ClearContents();
		// Each queued name is turned back into TableType and checked with CheckValidateHash, which
		// is called by that literal name. The configured hash-compare method name must therefore
		// be CheckValidateHash. The first failure returns false, and an empty list returns true.
		kMethodContents.AddContentLine("            foreach (string strTableName in ltValidCheckTableRegistry.ToArray()){");
		kMethodContents.AddContentLine("                if (!CheckValidateHash(EnumUtility.GetEnumTypeByName<TableType>(strTableName)))");
		kMethodContents.AddContentLine("                    return false;");
		kMethodContents.AddContentLine("            } return true;");

		GenerateMethodDeclaration(kClassDeclaration, "CheckRegisteredValidTables", 
			typeof(bool), 0, MemberAttributes.Public, kMethodContents);
	}

	public void GenerateMethod_LoadFromURLMethod(CodeTypeDeclaration kClassDeclaration, string strSetMethodName)
	{
		// LoadTable 하기전에 하나의 파일로 시리얼 압축된 DataSet을 UnSerializing 한다..
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		kMethodContents.AddContentLine("            RowStreamManager.InitializeSerializeOption();");
		// DataContentLoader's error callback is replaced on every call, so its errors go to the
		// most recent caller's error callback.
		kMethodContents.AddContentLine("            DataContentLoader.kCallback_ErrorMessage = delegate(string strErrorMessage){");
		kMethodContents.AddContentLine("                if (kCallback_Error != null)");
		kMethodContents.AddContentLine("                    kCallback_Error(strErrorMessage);");
		kMethodContents.AddContentLine("            };");
		kMethodContents.AddContentLine(string.Empty);
		// Both loads read the same file, strDataPath plus "/" plus the content name, and differ
		// only in their first flag argument, false here and true in the nested call.
		kMethodContents.AddContentLine("            DataContentLoader.LoadDataContent(strDataPath + " + '"' + "/" + '"' + " + RowConfiguration.strDataContentName, (DataContent kLocalDataContent) => {");
		kMethodContents.AddContentLine("                if (bVerification){");
		kMethodContents.AddContentLine("                    DataContentLoader.LoadDataContent(strDataPath + " + '"' + "/" + '"' + " + RowConfiguration.strDataContentName, (DataContent kRemoteDataContent) => {");
		kMethodContents.AddContentLine("                        DataContent.VerificationResult kVerificationResult = new DataContent.VerificationResult();");
		kMethodContents.AddContentLine("                        List<DataContent.ContentsUnit> ltLocalDatas = new List<DataContent.ContentsUnit>(kLocalDataContent.GetContentUnitsToArray());");
		kMethodContents.AddContentLine("                        List<DataContent.ContentsUnit> ltRemoteDatas = new List<DataContent.ContentsUnit>(kRemoteDataContent.GetContentUnitsToArray());");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                        // Check Added & Changed..");
		kMethodContents.AddContentLine("                        foreach (DataContent.ContentsUnit kRemoteUnit in ltRemoteDatas.ToArray()){");
		// Units are matched by name. A match counts only when its file is also in the cache; a
		// missing file makes it Added even if it is listed in kLocalDataContent.
		kMethodContents.AddContentLine("                            DataContent.ContentsUnit kLocalContent = ltLocalDatas.Find(x => x.strName == kRemoteUnit.strName);");
		kMethodContents.AddContentLine("                            if (kLocalContent != null && File.Exists(Path.Combine(Repository.GetContentCachePath(), kLocalContent.strName + RowConfiguration.strDataStorageExtension))){");
		kMethodContents.AddContentLine("                                // Changed or Preserved..");
		// With a cached match, different hashes make the unit Changed and equal hashes make it
		// Preserved. For example, kLocalDataContent {A:h1, B:h2} and kRemoteDataContent {A:h1,
		// C:h3} with A cached give A Preserved, C Added and B Removed.
		kMethodContents.AddContentLine("                                kVerificationResult.AddVerifiedUnit((!EncryptionUtility.CheckCompareHash(kLocalContent.strHash, kRemoteUnit.strHash) ? DataContent.VerifiedType.Type_Changed : DataContent.VerifiedType.Type_Preserved), new DataContent.VerificationResult.VerifiedUnit(kRemoteUnit.strName));");
		kMethodContents.AddContentLine("                            }");
		kMethodContents.AddContentLine("                            else // Added..");
		kMethodContents.AddContentLine("                                kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Added, new DataContent.VerificationResult.VerifiedUnit(kRemoteUnit.strName));");
		kMethodContents.AddContentLine("                        }");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                        // Check Removed..");
		kMethodContents.AddContentLine("                        foreach (DataContent.ContentsUnit kLocalUnit in ltLocalDatas.ToArray()){");
		kMethodContents.AddContentLine("                            DataContent.ContentsUnit kRemoteContent = ltRemoteDatas.Find(x => x.strName == kLocalUnit.strName);");
		kMethodContents.AddContentLine("                            if (kRemoteContent == null)");
		kMethodContents.AddContentLine("                                kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Removed, new DataContent.VerificationResult.VerifiedUnit(kLocalUnit.strName));");
		kMethodContents.AddContentLine("                        }");
		// Coroutine_ContentVerification is called by this literal name, so the configured
		// coroutine method name has to match it. The Uri built from strDataPath becomes the
		// download base.
		kMethodContents.AddContentLine("                        SequentialCoroutine.DoCoroutine(Coroutine_ContentVerification(new Uri(strDataPath), kVerificationResult, kCallback_Verification, kCallback_Progress, kCallback_Error));");
		kMethodContents.AddContentLine("                    }, true, true);");
		kMethodContents.AddContentLine("                }");
		kMethodContents.AddContentLine("                else{");
		kMethodContents.AddContentLine("                    DataContent.VerificationResult kVerificationResult = new DataContent.VerificationResult();");
		// Without verification, every unit listed in the loaded content is treated as Preserved.
		// The coroutine then only loads cached files and downloads nothing.
		kMethodContents.AddContentLine("                    foreach (string strContentName in kLocalDataContent.GetContentUnitNamesToArray())");
		kMethodContents.AddContentLine("                        kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Preserved, new DataContent.VerificationResult.VerifiedUnit(strContentName));");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("                    SequentialCoroutine.DoCoroutine(Coroutine_ContentVerification(new Uri(strDataPath), kVerificationResult, kCallback_Verification, kCallback_Progress, kCallback_Error));");
		kMethodContents.AddContentLine("                }");
		kMethodContents.AddContentLine("            }, false, true);");


		GenerateMethodDeclaration(kClassDeclaration, strSetMethodName, 
			typeof(void), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(typeof(string).ToString(), "strDataPath"),
			new MethodParamDeclaration(typeof(bool).ToString(), "bVerification"),
			new MethodParamDeclaration("OnFinish_Verification", "kCallback_Verification"),
			new MethodParamDeclaration("OnLoading_Progress", "kCallback_Progress"),
			new MethodParamDeclaration("OnNotification_Error", "kCallback_Error"));
	}

	public void GenerateMethod_TableAccessMothod(
		CodeTypeDeclaration kClassDeclaration, string strGetMethodName, string strSetMethodName, string strGetCountMethodName, 
		string strGetMethodName_ByType, string strGetSheetMethodName, string strGetDataUnitMethodName)
	{
		// strTableName으로 TableData얻어오기..
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		// Lookup by exact key. The result is null both before any table has been set and for an
		// unknown name.
		kMethodContents.AddContentLine("            if (dicTableRegistry == null) return null;");
		kMethodContents.AddContentLine("            TableData kTableData = null;");
		kMethodContents.AddContentLine("            if (!dicTableRegistry.TryGetValue(strTableName, out kTableData))");
		kMethodContents.AddContentLine("                return null;");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            return kTableData;");

		GenerateMethodDeclaration(kClassDeclaration, strGetMethodName, 
			typeof(RowDataContainer.TableData), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(typeof(string).ToString(), "strTableName"));

		// TableType으로 tableData얻어오기..
		kMethodContents.ClearContents();
		// The prefix is stripped before the name-based lookup because tables are stored under the
		// name inside their data. The body calls GetTableData by literal name, so the configured
		// getter name must be that.
		kMethodContents.AddContentLine("            string strTableName = EnumUtility.GetEnumNameByType<TableType>(enTableType);");
		kMethodContents.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
		kMethodContents.AddContentLine("                strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix," + '"' + '"' + ");");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            return GetTableData(strTableName);");

		GenerateMethodDeclaration(kClassDeclaration, strGetMethodName_ByType, 
			typeof(RowDataContainer.TableData), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType"));

		// TableType으로 SheetData얻어오기..
		kMethodContents.ClearContents();
		// Each lookup builds on the previous one: type to table, table to sheet, then sheet to
		// data unit by index. A null at any step returns null.
		kMethodContents.AddContentLine("            TableData kTableData = GetTableDataByType(enTableType);");
		kMethodContents.AddContentLine("            if (kTableData == null)");
		kMethodContents.AddContentLine("                return null;");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            return kTableData.GetSheetData(strSheetName);");

		GenerateMethodDeclaration(kClassDeclaration, strGetSheetMethodName,
			typeof(RowDataContainer.SheetData), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(CodeConfiguration.strRepository_TableEnumName, "enTableType"),
			new MethodParamDeclaration(typeof(string).ToString(), "strSheetName"));

		// TableType으로 DataUnit 얻어오기..
		kMethodContents.ClearContents ();
		kMethodContents.AddContentLine("            SheetData kSheetData = GetSheetData(enTableType, strSheetName);");
		kMethodContents.AddContentLine("            if (kSheetData == null)");
		kMethodContents.AddContentLine("                return null;");
		kMethodContents.AddContentLine (string.Empty);				
		kMethodContents.AddContentLine ("            return kSheetData.GetDataUnit(iDataIndex);");

		GenerateMethodDeclaration (kClassDeclaration, strGetDataUnitMethodName, 
			typeof(RowDataContainer.SheetData.DataUnit), 0, MemberAttributes.Public, kMethodContents, 
			new MethodParamDeclaration (CodeConfiguration.strRepository_TableEnumName, "enTableType"), 
			new MethodParamDeclaration (typeof(string).ToString (), "strSheetName"), 
			new MethodParamDeclaration (typeof(int).ToString (), "iDataIndex"));

		// strTableName으로 해당 Table의 TableData를 셋팅..
		kMethodContents.ClearContents();
		// The registry is created on the first set, which is why the getters treat a null registry
		// as empty.
		kMethodContents.AddContentLine("            if (dicTableRegistry == null)");
		kMethodContents.AddContentLine("                dicTableRegistry = new System.Collections.Generic.Dictionary<string, TableData>();");
		kMethodContents.AddContentLine(string.Empty);
		// A name that is already present is retried without its prefix. If that name is present
		// too, its entry is replaced by the new table.
		kMethodContents.AddContentLine("            if (dicTableRegistry.ContainsKey(strTableName))");
		kMethodContents.AddContentLine("                strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix," + '"' + '"' + ");");
		kMethodContents.AddContentLine(string.Empty);
		// The indexer inserts a new entry or overwrites an existing one, so no duplicate-key
		// exception can occur.
		kMethodContents.AddContentLine("            dicTableRegistry[strTableName] = kTableData;");
		kMethodContents.AddContentLine(string.Empty);
		// The result is always true. Callers cannot tell a new entry from a replaced one.
		kMethodContents.AddContentLine("            return true;");

		GenerateMethodDeclaration(kClassDeclaration, strSetMethodName, typeof(bool), 0,
			MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(typeof(string).ToString(), "strTableName"),
			new MethodParamDeclaration(typeof(RowDataContainer.TableData).ToString(), "kTableData"));

		// TableData들 중에 TableData의 갯수를 반환하는 메소드..
		kMethodContents.ClearContents();
		// The keys are copied into a list only to be counted, so the result equals the registry's
		// entry count, or 0 before any table has been set.
		kMethodContents.AddContentLine("            if (dicTableRegistry == null) return 0;");
		kMethodContents.AddContentLine("            List<string> ltTableNames = new List<string>();");
		kMethodContents.AddContentLine("            foreach (KeyValuePair<string, TableData> kPair in dicTableRegistry)");
		kMethodContents.AddContentLine("                ltTableNames.Add(kPair.Key);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            return ltTableNames.Count;");

		GenerateMethodDeclaration(kClassDeclaration, strGetCountMethodName, typeof(int), 0,
			MemberAttributes.Public, kMethodContents);
	}

	public virtual void GenerateMethod_LoadAllTablesFromPath(CodeTypeDeclaration kClassDeclaration)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		kMethodContents.AddContentLine("            for (int iTableIndex = 0; iTableIndex < EnumUtility.GetEnumCount<TableType>(); iTableIndex++){");
		// Each enum name is passed with its prefix; LoadTableFromPath strips it. Loading stops at
		// the first table that fails, and the tables loaded before it stay registered.
		kMethodContents.AddContentLine("                if (!LoadTableFromPath(strLoadPath, EnumUtility.GetEnumNameByType<TableType>((TableType)iTableIndex)))");
		kMethodContents.AddContentLine("                    return false;");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine("            return true;");

		GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadAllTablesFromPath,
			typeof(bool), 0, MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(typeof(string).ToString(), "strLoadPath"));
	}

	// Table로드..
	public virtual void GenerateMethod_LoadTableFromPath(CodeTypeDeclaration kClassDeclaration)
	{
		MethodContentDeclaration kMethodContents = new MethodContentDeclaration();
		kMethodContents.AddContentLine("            RowStream kReadStream = RowStreamManager.GetStream(RowConfiguration.enUseStreamType);");
		kMethodContents.AddContentLine("            if (kReadStream == null){");
		// The stream-type name and the field name are evaluated here, in the generator, and baked
		// into the message as text. The log shows the generator's configured stream type, not the
		// value at run time.
		kMethodContents.AddContentLine("                Debug.LogError(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - kReadStream Creation Failed.. Stream: " + EnumUtility.GetEnumNameByType<RowStreamManager.StreamType>(RowConfiguration.enUseStreamType) + '"' + ");");
		kMethodContents.AddContentLine("                return false;");
		kMethodContents.AddContentLine("            }");		
		kMethodContents.AddContentLine(string.Empty);
		// Only the part before the first dot is kept, so "Item.dat" becomes "Item". A name
		// starting with a dot, such as ".dat", leaves an empty string and returns false.
		kMethodContents.AddContentLine("            if (strTableName.Contains(" + '"' + '.' + '"' + ")){");
		kMethodContents.AddContentLine("                strTableName = strTableName.Split('.')[0];");
		kMethodContents.AddContentLine("                if (string.IsNullOrEmpty(strTableName))");
		kMethodContents.AddContentLine("                    return false;");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		// The class name is the container namespace plus the table name. The prefix is then
		// removed from the whole string, including the namespace part if it contains the prefix.
		// Namespace "Data" with table "T_Item" and prefix "T_" gives "Data.Item".
		kMethodContents.AddContentLine("            string strTableClasses = CodeConfiguration.strContainerNamespace + " + '"' + '.' + '"' + " + strTableName;");
		kMethodContents.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
		kMethodContents.AddContentLine("                strTableClasses = strTableClasses.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            if(string.IsNullOrEmpty(strTableClasses)){");
		kMethodContents.AddContentLine("                Debug.Log(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - Invalid TableName" + '"' + " + strTableClasses);");
		kMethodContents.AddContentLine("                return false;");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		// The type lookup confirms that a container class exists for the table before any file is
		// read. A missing type fails the load.
		kMethodContents.AddContentLine("            System.Type kDataClasses = TypeDefinition.GetAssemblyType(strTableClasses);");
		kMethodContents.AddContentLine("            if (kDataClasses == null){");
		kMethodContents.AddContentLine("                Debug.Log(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - TableClasses TypeInfomation Failed.. TableClassesName: " + '"' + " + strTableClasses);");
		kMethodContents.AddContentLine("                return false;");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            string strFileName = strTableName + RowConfiguration.strDataStorageExtension;");
		kMethodContents.AddContentLine("            if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))");
		kMethodContents.AddContentLine("                strFileName = strFileName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, " + '"' + '"' + ");");
		kMethodContents.AddContentLine(string.Empty);
		// The custom protobuf serializer needs the container type passed to Load. The other build
		// reads by path alone, and the generated file's compile symbols choose which call is
		// emitted.
		kMethodContents.AddContentLine("#if (USE_PROTOBUF && USE_PBCUSTOMSERIALIZER)");
		kMethodContents.AddContentLine("            if (!kReadStream.Load(RowDataParser.AppendPath(strLoadPath, strFileName), TypeDefinition.GetAssemblyType(CodeConfiguration.strContainerNamespace + " + '"' + "." + '"' + @" + strTableName))){");
		kMethodContents.AddContentLine("#else");
		kMethodContents.AddContentLine("            if (!kReadStream.Load(RowDataParser.AppendPath(strLoadPath, strFileName))){");
		kMethodContents.AddContentLine("#endif");
		kMethodContents.AddContentLine("                Debug.LogWarning(" + '"' + "Repository::" + CodeConfiguration.strRepositoryVariable_LatestLoadedPath + " - TableData(DSF) Load Failed.. : " + '"' + " + strTableName);");
		kMethodContents.AddContentLine("                return false;");
		kMethodContents.AddContentLine("            }");
		kMethodContents.AddContentLine(string.Empty);
		// The table is registered under the name stored inside the loaded data, not under the
		// requested name. A file whose data carries a different name ends up under that name.
		kMethodContents.AddContentLine("            TableData kTableData = kReadStream.ConvReadStreamTo<TableData>();");
		kMethodContents.AddContentLine("            if (kTableData == null)");
		kMethodContents.AddContentLine("                return false;");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            kReadStream.Close();");
		kMethodContents.AddContentLine("            kReadStream = null;");
		kMethodContents.AddContentLine("            SetTableData(kTableData.strTableName, kTableData);");
		kMethodContents.AddContentLine(string.Empty);
		kMethodContents.AddContentLine("            return true;");

		// The method is public and returns false on any failure, logging a message for most of
		// them.
		GenerateMethodDeclaration(kClassDeclaration, CodeConfiguration.strRepositoryMethod_LoadTableFromPath, typeof(bool), 0,
			MemberAttributes.Public, kMethodContents,
			new MethodParamDeclaration(typeof(string).ToString(), "strLoadPath"),
			new MethodParamDeclaration(typeof(string).ToString(), "strTableName"));
	}
}
