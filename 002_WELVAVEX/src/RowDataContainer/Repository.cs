/*
 * Holds loaded table data in a registry keyed by table name and fills it from disk or from a
 * content list. LoadTableFromPath turns a table name into a container type, reads the matching
 * file through a row stream and registers the resulting TableData. The lookup methods then go from
 * table to sheet to data unit, returning null at the first missing step. LoadTableFromURL sorts
 * content units into a verification result and hands it to Coroutine_ContentVerification. That
 * coroutine deletes removed files, loads preserved tables from the cache and downloads and loads
 * added or changed ones, and only then writes the content cache and calls the finish callback. A
 * separate list names tables whose MD5 hash is checked against stored hashes.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RowDataContainer
{
	/// <summary>
	/// 저장소 클래스
	/// - 로드된 테이블을 담는 공간입니다.
	/// - 실제로 TableContainer에 대한 TableClasses로 TypeInfomation을 통해 Instantiate하여 ObjectTable값을 통해 클래스에 Binding합니다.
	/// - Ex) (TableContainer::LevelTable -> class LevelTableClasses -> binding(members, LevelTable[n].Member))
	/// </summary>
	public class Repository
	{
		//**************************************
		// Global delegate declaration zone..
		//**************************************
		public delegate void OnFinish_Verification();
		/// <summary>
		/// The second value is the progress of the current table and the third is overall progress.
		/// </summary>
		public delegate void OnLoading_Progress(string strLoadingTableName, float fLoadingProgress, float fTotalLoadingProgress);
		public delegate void OnNotification_Error(string strErrorMessage);

		//**************************************
		// Repository Variable
		//**************************************
		private Dictionary<string, TableData> dicTableRegistry = new Dictionary<string, TableData>();
		/// <summary>
		/// Stored hashes are keyed by the full enum name, which may still carry the configured
		/// prefix, unlike the keys read through GetTableDataByType.
		/// </summary>
		private Dictionary<string, string> dicTableHashRegistry = new Dictionary<string, string>();
		/// <summary>
		/// Holds the enum names of tables that CheckRegisteredValidTables verifies;
		/// AddValidCheckTable keeps the entries unique.
		/// </summary>
		List<string> ltValidCheckTableRegistry = new List<string>();

		/// <summary>
		/// LoadAllTablesFromPath and GetTableNamesToArray cast every integer from 0 up to the
		/// member count to this enum, so the members must keep their default gap-free values
		/// starting at 0.
		/// </summary>
		public enum TableType : int
		{
			Table_Attribute_Control  ,
			Table_Character          ,
			Table_GameData           ,
			Table_General            ,
			Table_Guide              ,
			Table_Guild              ,
			Table_Intro              ,
			Table_Item               ,
			Table_JewelTree          ,
			Table_Reward             ,
			Table_Shop               ,
			Table_Skill              ,
			Table_Spirit             ,
			Table_StoreService       ,
			Table_SubSystems         ,
			Table_Training           ,
			Table_VIP                ,
			Table_Jewel              ,
		}

		/// <summary>
		/// 진행상황 이벤트 처리기(등록안되어있고 로드실패인경우에만 예외처리)
		/// </summary>
		/// <param name="strLoadingTableName"></param>
		/// <param name="fLoadingProgress"></param>
		public virtual void OnProgressStatus(string strLoadingTableName, float fLoadingProgress, int iLoadedCount, int iTotalCount, OnLoading_Progress kCallback_Progress)
		{
			// Overall progress gives each table an equal share. With 4 tables, 2 already done and
			// the current one half loaded, the share is 0.25 and the total is 0.25 * 2 + 0.25 *
			// 0.5 = 0.625. With a count of one or less, the per-table progress is passed as the
			// total instead.
			float fTableUnitProgress = 1.0f / iTotalCount;
			if (kCallback_Progress != null)
			    kCallback_Progress(strLoadingTableName, fLoadingProgress, iTotalCount <= 1 ? fLoadingProgress : Mathf.Clamp01(fTableUnitProgress * iLoadedCount + fTableUnitProgress * fLoadingProgress));
		}

		/// <summary>
		/// 전부 다 로드 함수
		/// </summary>
		/// <returns></returns>
		public virtual bool LoadAllTablesFromPath(string strLoadPath)
		{
			// Stops at the first table that fails and returns false; tables loaded before it stay
			// registered.
			for(int iTableIndex = 0; iTableIndex < EnumUtility.GetEnumCount<TableType>(); iTableIndex++)
			{
				if(!LoadTableFromPath(strLoadPath, EnumUtility.GetEnumNameByType<TableType>((TableType)iTableIndex)))
					return false;
			}
			return true;
		}

		/// <summary>
		/// 테이블 로드 함수(테이블 이미 로딩되어있으면 예외처리)
		/// </summary>
		/// <param name="strLoadedDataPath"></param>
		/// <param name="enTable"></param>
		/// <returns></returns>
		public virtual bool LoadTableFromPath(string strLoadPath, string strTableName)
		{
			// The stream kind comes from RowConfiguration, so every table is read through the same
			// format.
			RowStream kReadStream = RowStreamManager.GetStream(RowConfiguration.enUseStreamType);

			if (kReadStream == null)
			{
				Debug.LogError("Repository::strLoadedDataPath - kReadStream Creation Failed.. Stream: Type_RowStreamPB");
				return false;
			}
            
			// Keeps only the text before the first dot, so "Name.ext" becomes "Name". A name
			// starting with a dot becomes empty and fails.
			if (strTableName.Contains("."))
			{
				strTableName = strTableName.Split('.')[0];
				if (string.IsNullOrEmpty(strTableName))
					return false;
			}

			// The class name is the configured namespace plus the table name, with every
			// occurrence of the prefix removed. With a prefix of Table_, Table_Item resolves to
			// Item in that namespace.
			string strAssemblyClassName = CodeConfiguration.strContainerNamespace + "." + strTableName;
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strAssemblyClassName = strAssemblyClassName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

            if (string.IsNullOrEmpty(strAssemblyClassName))
            {
                Debug.Log("Repository::strLoadedDataPath - Invalid TableName" + strAssemblyClassName);
                return false;
            }

			// A name with no matching type fails here, before any file is opened.
			System.Type kLoadTableType = TypeDefinition.GetAssemblyType(strAssemblyClassName);
			if (kLoadTableType == null)
			{
				Debug.Log("Repository::strLoadedDataPath - TableClasses TypeInfomation Failed.. TableClassesName: " + strAssemblyClassName);
				return false;
			}

			// The file name drops the prefix the same way, so with prefix Table_ the table
			// Table_Item is read from Item plus the storage extension.
			string strLoadFileName = strTableName + RowConfiguration.strDataStorageExtension;
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strLoadFileName = strLoadFileName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

			// Uses the type resolved above from the prefix-stripped name.
			if (!kReadStream.Load(RowDataParser.AppendPath(strLoadPath, strLoadFileName), kLoadTableType))
			{
				Debug.LogWarning("Repository::strLoadedDataPath - TableData(DSF) Load Failed.. : " + strTableName);
				return false;
			}

			TableData kLoadTableData = kReadStream.ConvReadStreamTo<TableData>();
			if (kLoadTableData == null)
				return false;

			kReadStream.Close();
            kReadStream = null;

			// Registers the table under the name stored inside the loaded data, not under the
			// requested name.
			SetTableData(kLoadTableData.strTableName, kLoadTableData);

			return true;
		}

        /// <summary>
        /// 해당 테이블 얻기
        /// </summary>
        /// <param name="strTableName"></param>
        /// <returns></returns>
        public virtual TableData GetTableData(string strTableName)
        {
            // Returns null both for an unknown name and when the registry field is null.
            if (this.dicTableRegistry == null)
                return null;
            
            TableData kTableData = null;
            if (!this.dicTableRegistry.TryGetValue(strTableName, out kTableData))
                return null;

            return kTableData;
        }

        /// <summary>
        /// 해당 테이블 얻기(enum으로)
        /// </summary>
        /// <param name="strTableName"></param>
        /// <returns></returns>
		public virtual TableData GetTableDataByType(TableType enTableType)
		{
			// The prefix is stripped so that enum names line up with registry keys that lack it.
			string tableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				tableTypeName = tableTypeName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

			return GetTableData(tableTypeName);
        }

        /// <summary>
        /// 해당 시트 얻기
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="strSheetName"></param>
        /// <returns></returns>
		public virtual SheetData GetSheetData(TableType enTableType, string strSheetName)
        {
			TableData kTableData = GetTableDataByType(enTableType);
            if (kTableData == null)
                return null;

            return kTableData.GetSheetData(strSheetName);
        }

        /// <summary>
        /// 유닛 데이터 얻기
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="strSheetName"></param>
        /// <param name="kDataIndex"></param>
        /// <returns></returns>
		public virtual SheetData.DataUnit GetDataUnit(TableType enTableType, string strSheetName, int iDataIndex)
        {
			// A null from the table or sheet step passes through as null.
			SheetData kSheetData = GetSheetData(enTableType, strSheetName);
            if (kSheetData == null)
                return null;

            return kSheetData.GetDataUnit(iDataIndex);
        }

        /// <summary>
        /// 테이블 등록
        /// </summary>
        /// <param name="strTableName"></param>
        /// <param name="kTableData"></param>
        /// <returns></returns>
        public virtual bool SetTableData(string strTableName, TableData kTableData)
        {
            if (this.dicTableRegistry == null)
                this.dicTableRegistry = new Dictionary<string, TableData>();

			// Loading the same table again replaces the registered entry.
			if (this.dicTableRegistry.ContainsKey(strTableName) && !string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
				strTableName = strTableName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);

            // The indexer adds a new key or overwrites an existing one. When the name was already
            // a key and a prefix is configured, the prefix is removed first, so the data may land
            // under a different key.
            this.dicTableRegistry[strTableName] = kTableData;
            return true;
        }

        /// <summary>
        /// 등록된 테이블 카운트 얻기
        /// </summary>
        /// <returns></returns>
        public virtual int GetTableDataCount()
        {
            if (this.dicTableRegistry == null)
                return 0;

            // The result equals the number of registry keys.
            List<string> ltTables = new List<string>();
            foreach (KeyValuePair<string, TableData> kPair in this.dicTableRegistry)
            {
                ltTables.Add(kPair.Key);
            }
            return ltTables.Count;
        }

		/// <summary>
		/// The work is asynchronous: the loaders call back later and finish in
		/// Coroutine_ContentVerification. A caller learns of success only through
		/// kCallback_Verification and of failures only through kCallback_Error.
		/// </summary>
		public virtual void LoadTableFromURL(string strDataPath, bool bVerification, OnFinish_Verification kCallback_Verification, OnLoading_Progress kCallback_Progress, OnNotification_Error kCallback_Error)
		{
			// 1. DataStream Serializer 초기화
			RowStreamManager.InitializeSerializeOption();

			// 2. LocalDataContent 로드
			DataContentLoader.kCallback_ErrorMessage = (string strErrorMessage) => { if (kCallback_Error != null) kCallback_Error(strErrorMessage); };
			DataContentLoader.LoadDataContent(strDataPath + "/" + RowConfiguration.strDataContentName, (kLocalDataContent) =>
				{
					// 3. RemoteDataContent 로드
					if (bVerification)
					{
						DataContentLoader.LoadDataContent(strDataPath + "/" + RowConfiguration.strDataContentName, (kRemoteDataContent) =>
							{
								DataContent.VerificationResult kVerificationResult = new DataContent.VerificationResult();

								// Units from the two content lists are matched by name. A matched
								// remote unit is Preserved when its cached file exists and the
								// hashes agree, Changed when the file exists but the hashes
								// differ, and Added when the cached file is missing. A remote unit
								// with no local match is Added, and a local unit absent from the
								// remote list is Removed.
								List<DataContent.ContentsUnit> ltLocalUnits = new List<DataContent.ContentsUnit>(kLocalDataContent.GetContentUnitsToArray());
								List<DataContent.ContentsUnit> ltRemoteUnits = new List<DataContent.ContentsUnit>(kRemoteDataContent.GetContentUnitsToArray());
								
								foreach (DataContent.ContentsUnit kRemoteUnit in ltRemoteUnits.ToArray())
								{
									DataContent.ContentsUnit kLocalUnit = ltLocalUnits.Find(x => x.strName == kRemoteUnit.strName);
									if (kLocalUnit != null)
									{
                                        // 만약 Hash 값이 다르면 Changed, 같은데 캐시에 없다면 Added, 같으면 Preserved 라고 일단 판단한다.
										if (File.Exists(Path.Combine(GetContentCachePath(), kLocalUnit.strName + RowConfiguration.strDataStorageExtension)))
                                            kVerificationResult.AddVerifiedUnit(EncryptionUtility.CheckCompareHash(kLocalUnit.strHash, kRemoteUnit.strHash) ? DataContent.VerifiedType.Type_Preserved : DataContent.VerifiedType.Type_Changed, new DataContent.VerificationResult.VerifiedUnit(kRemoteUnit.strName));
                                                    else
                                        kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Added, new DataContent.VerificationResult.VerifiedUnit(kRemoteUnit.strName));
									}
									else
									{
										kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Added, new DataContent.VerificationResult.VerifiedUnit(kRemoteUnit.strName));
									}
								}
								foreach (DataContent.ContentsUnit kLocalUnit in ltLocalUnits.ToArray())
								{
									DataContent.ContentsUnit kRemoteUnit = ltRemoteUnits.Find(x => x.strName == kLocalUnit.strName);
									if (kRemoteUnit == null)
										kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Removed, new DataContent.VerificationResult.VerifiedUnit(kLocalUnit.strName));
								}

                                // 4. 변경된 사항이 있다면 변경된 테이블만 캐시 경로로 생성하여 교체한다. 또한, DataContent도 갱신한다.
								SequentialCoroutine.DoCoroutine(Coroutine_ContentVerification(new System.Uri(strDataPath), kVerificationResult, kCallback_Verification, kCallback_Progress, kCallback_Error));
							}, true, true);
					}
					else
					{
                        // 3. 캐시 경로를 사용할 때 검증 단계를 패스하고 다운로드 된 리스트가 없다고 신호를 보낸다.
						DataContent.VerificationResult kVerificationResult = new DataContent.VerificationResult();							
						// Every local unit is marked Preserved, so the coroutine only loads from
						// the cache and downloads nothing.
						foreach (string strContentUnit in kLocalDataContent.GetContentUnitNamesToArray())
							kVerificationResult.AddVerifiedUnit(DataContent.VerifiedType.Type_Preserved, new DataContent.VerificationResult.VerifiedUnit(strContentUnit));

                        // 4. 검증된 모든 테이블을 교체한다.
						SequentialCoroutine.DoCoroutine(Coroutine_ContentVerification(new System.Uri(strDataPath), kVerificationResult, kCallback_Verification, kCallback_Progress, kCallback_Error));
					}
				}, false, true);
		}

		public virtual bool CheckValidateHash(TableType enTableType)
		{
			string tableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			TableData kTableData = GetTableDataByType(enTableType);
			if (kTableData == null || !dicTableHashRegistry.ContainsKey(tableTypeName))
				return false;

			// The loaded TableData is hashed with MD5 and compared with the stored hash. The
			// result is false when the table is not loaded or no hash is stored under its full
			// enum name.
			return EncryptionUtility.CheckCompareHash(dicTableHashRegistry[tableTypeName], EncryptionUtility.CreateEncryptionHashByObject(EncryptionUtility.EncryptType.Type_MD5, kTableData));
		}

		public virtual void AddValidCheckTable(TableType enTableType)
		{
			string tableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (!ltValidCheckTableRegistry.Contains(tableTypeName))
				ltValidCheckTableRegistry.Add(tableTypeName);
		}

		public virtual void RemoveValidCheckTable(TableType enTableType)
		{
			string tableTypeName = EnumUtility.GetEnumNameByType<TableType>(enTableType);
			if (ltValidCheckTableRegistry.Contains(tableTypeName))
				ltValidCheckTableRegistry.Remove(tableTypeName);
		}

		public virtual void ClearValidCheckTables()
		{
			ltValidCheckTableRegistry.Clear();
		}

		public virtual bool CheckRegisteredValidTables()
		{
			// An empty list passes, and the first table whose hash check fails ends the loop with
			// false.
			foreach (string tableTypeName in ltValidCheckTableRegistry.ToArray())
			{
				if (!CheckValidateHash(EnumUtility.GetEnumTypeByName<TableType>(tableTypeName)))
					return false;
			}
			return true;
		}

		private void AddTableHashKey(string strTableName, string strHashKey)
		{
			// Replaces any earlier hash stored for the same name.
			if (dicTableHashRegistry.ContainsKey(strTableName))
				dicTableHashRegistry.Remove(strTableName);
			dicTableHashRegistry.Add(strTableName, strHashKey);
		}

		public virtual string[] GetTableNamesToArray()
		{
			List<string> ltContentNames = new List<string>();
			for(int iTableTypeIndex = 0; iTableTypeIndex < EnumUtility.GetEnumCount<TableType>(); iTableTypeIndex++)
			{
				// Builds the file name for every enum member, adding the storage extension and
				// removing the prefix, matching the names LoadTableFromPath reads.
				string tableTypeName = EnumUtility.GetEnumNameByType<TableType>((TableType)iTableTypeIndex) + RowConfiguration.strDataStorageExtension;
				if (!string.IsNullOrEmpty(CodeConfiguration.strRepository_TableEnumName_Prefix))
					tableTypeName = tableTypeName.Replace(CodeConfiguration.strRepository_TableEnumName_Prefix, string.Empty);
								
				ltContentNames.Add(tableTypeName);
			}
			return ltContentNames.ToArray();
		}

		public static string GetContentCachePath()
		{
			// Cache files live in a Tables folder under Unity's persistent data path.
			return Application.persistentDataPath + "/Tables";
		}

        public virtual void RemoveContentsFromCache()
        {
            if (File.Exists(DataContentLoader.GetDataContentPath() + "/" + RowConfiguration.strDataContentName))
                File.Delete(DataContentLoader.GetDataContentPath() + "/" + RowConfiguration.strDataContentName);
            if (Directory.Exists(GetContentCachePath()))
            {
                // Deletes every file under the cache folder, including subfolders, but leaves the
                // folders themselves.
                string[] strCachedTables = Directory.GetFiles(GetContentCachePath(), "*.*", SearchOption.AllDirectories);
                foreach (string strCachedTable in strCachedTables)
                    File.Delete(strCachedTable);
            }
        }

		public virtual IEnumerator Coroutine_ContentVerification(System.Uri kContentURI, DataContent.VerificationResult kVerificationResult, OnFinish_Verification kCallback_Verification, OnLoading_Progress kCallback_Progress, OnNotification_Error kCallback_Error)
		{
			// Waits one frame at a time until Unity's Caching reports ready before touching any
			// files.
			while (!Caching.ready)
				yield return null;

			// iProcessCount counts finished units for the overall progress; once any step fails,
			// bCatchedException blocks the later steps.
			int iProcessCount = 0;
			bool bCatchedException = false;

			System.Uri kCachedPath = new System.Uri(GetContentCachePath());

			// Removed된 유닛은 캐시에서 삭제한다.
			DataContent.VerificationResult.VerifiedUnit[] arrRemoveUnits = kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Removed);
			foreach (DataContent.VerificationResult.VerifiedUnit kVerifyUnit in arrRemoveUnits)
			{
				// A removed file is deleted only when its combined path resolves inside the cache
				// folder.
				string strFilePath = Path.Combine(kCachedPath.LocalPath, kVerifyUnit.strName);
                if (IsPathInsideFolder(kCachedPath.LocalPath, strFilePath) && File.Exists(strFilePath))
                    File.Delete(strFilePath);

				OnProgressStatus(kVerifyUnit.strName, 1.0f, iProcessCount++, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);
				yield return null;
			}

            // Preserved, Added, Changed 된 유닛들을 로딩하는데 Preserved는 등록만 한다.
            List<DataContent.VerificationResult.VerifiedUnit> ltWillLoadUnits = new List<DataContent.VerificationResult.VerifiedUnit>(kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Preserved));
            // The first preserved table that fails to load sets the failure flag and stops the
            // loop, which also skips every download below.
            foreach (DataContent.VerificationResult.VerifiedUnit kVerifyUnit in ltWillLoadUnits)
            {
                if (!LoadTableFromPath(GetContentCachePath(), kVerifyUnit.strName))
                {
                    bCatchedException = true;

                    if (kCallback_Error != null)
                        kCallback_Error("LoadTableFromPath Failed, FileName: " + kVerifyUnit.strName);

                    break;
                }

                OnProgressStatus(kVerifyUnit.strName, 1.0f, iProcessCount++, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);
            }

            // 로그인 콘텐츠에 문제가 없을 경우만 캐시하고 로드한다.
			if (!bCatchedException)
			{
				List<DataContent.VerificationResult.VerifiedUnit> ltWillWriteUnits = new List<DataContent.VerificationResult.VerifiedUnit>();
				ltWillWriteUnits.AddRange(kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Added));
				ltWillWriteUnits.AddRange(kVerificationResult.GetVerifiedUnitsToArray(DataContent.VerifiedType.Type_Changed));
				foreach (DataContent.VerificationResult.VerifiedUnit kVerifyUnit in ltWillWriteUnits.ToArray())
				{
					// The check runs before anything is deleted or downloaded, so a name that
					// resolves outside the cache folder stops the whole step with an error.
					string strFilePath = Path.Combine(kCachedPath.LocalPath, kVerifyUnit.strName + RowConfiguration.strDataStorageExtension);
					if (!IsPathInsideFolder(kCachedPath.LocalPath, strFilePath))
					{
						if (kCallback_Error != null)
							kCallback_Error("Invalid table name, FileName: " + kVerifyUnit.strName);
						bCatchedException = true;
						break;
					}
					if (File.Exists(strFilePath))
						File.Delete(strFilePath);

					// The download address is the content URI plus the same file name used in the
					// cache.
					using (WWW www = new WWW(kContentURI.ToString() + "/" + Path.GetFileName(strFilePath)))
					{
						float fPrevProgress = -1.0f;
						// Progress is reported only when it rises, and the loop yields one frame
						// per check until the request completes or reports an error.
						while (!www.isDone)
						{
                            // 진행 상황을 전송한다.
                            if (fPrevProgress < www.progress)
                            {
                                fPrevProgress = www.progress;
                                OnProgressStatus(kVerifyUnit.strName, fPrevProgress, iProcessCount, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);
                            }

                            // 1. 에러가 발생한 경우 WWW와 Repository를 Dispose하고 Enum을 탈출한다.
							if (www == null || (www != null && www.error != null))
							{
                                if (kCallback_Error != null)
                                    kCallback_Error(kContentURI.ToString() + " error : + " + (www == null ? "www is null" : www.error));
								bCatchedException = true;
								break;
							}

							yield return null;
						}

                        // 2. 에러가 발생한 경우 WWW와 Repository를 Dispose하고 Enum을 탈출한다.
                        if (www == null || (www != null && www.error != null))
                        {
                            if (kCallback_Error != null)
                                kCallback_Error(kContentURI.ToString() + " error : + " + (www == null ? "www is null" : www.error));
							bCatchedException = true;
                            break;
                        }

						// 3. 로딩이 종료된 경우 게이지를 1로 만들고 Bytes로 파일을 생성한다.
						if (www != null && www.bytes.Length > 0)
						{
							// A download with no bytes writes nothing, loads nothing and does not
							// set the failure flag. Otherwise the count advances here, and the
							// file is written before it is loaded from the cache folder.
							if (fPrevProgress < 1.0f)
							    OnProgressStatus(kVerifyUnit.strName, 1.0f, iProcessCount++, kVerificationResult.GetTotalVerifiedUnitsCount(), kCallback_Progress);
							if (!Directory.Exists(kCachedPath.LocalPath))
								Directory.CreateDirectory(kCachedPath.LocalPath);

							EncryptionUtility.WriteBytesToFile(www.bytes, strFilePath);

							// 4. 받은 테이블의 로드
							if (!LoadTableFromPath(GetContentCachePath(), kVerifyUnit.strName))
                            {
                                bCatchedException = true;

                                if (kCallback_Error != null)
                                    kCallback_Error("LoadTableFromPath Failed, FileName: " + kVerifyUnit.strName);

                                www.Dispose();
                                break;
                            }
						}
						www.Dispose();
					}
				}
            }

			// 5. 로드 & 캐시(예외발생시 롤백)
			if (!bCatchedException && kCallback_Verification != null)
			{
				DataContentLoader.WriteCachedContents();
                kCallback_Verification();
			}
		}

		public virtual bool LoadDataFromContentCache()
		{
			// Loads every enum table from the cache folder and returns false at the first one that
			// fails.
			return LoadAllTablesFromPath(GetContentCachePath());
		}

		private static bool IsPathInsideFolder(string strBasePath, string strFilePath)
		{
			// The trailing separator keeps a sibling folder from matching. With base /data/Tables,
			// the path /data/Tables/a passes, while /data/TablesOld/a fails, and so does
			// /data/Tables/../a, which resolves to /data/a. The ordinal comparison is
			// case-sensitive.
			string strBaseFullPath = Path.GetFullPath(strBasePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(strFilePath).StartsWith(strBaseFullPath, System.StringComparison.Ordinal);
		}
	}
}
