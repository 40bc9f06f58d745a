/*
 * Keeps a list of content units (name, hash, size) for data that is rebuilt when a data table
 * changes, with each name stored at most once through AddContentUnit. VerificationResult sorts
 * verified names into per-VerifiedType lists, so callers can ask for the counts or names of one
 * category or of all of them. The two classes share no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using System.Security.Cryptography;

//-----------------------------------------------------------------------------
// 데이터 테이블의 변경으로 인하여 재생성될 갱신 데이터의 목록이다.
//-----------------------------------------------------------------------------
[Serializable]
public class DataContent
{
	/// <summary>
	/// AddContentUnit keeps strName unique within this list, which lets GetContentUnit return the
	/// first match as the only match.
	/// </summary>
	List<ContentsUnit>	ltContentUnits = new List<ContentsUnit>();

	//---------------------------------------------------------------------------------
	public void AddContentUnit(ContentsUnit kContentUnit, bool bAllowReplace = false)
	{
		// A unit whose name already exists is dropped unless replacement is allowed; a replacement
		// is removed and appended, so it moves to the end of the list.
		int iFindIdx = ltContentUnits.FindIndex(delegate(ContentsUnit x) { return x.strName == kContentUnit.strName; });
		if (iFindIdx >= 0) {
			if (!bAllowReplace)
				return;
			ltContentUnits.RemoveAt(iFindIdx);
		}

		ltContentUnits.Add(kContentUnit);
	}

	//---------------------------------------------------------------------------------
	public ContentsUnit GetContentUnit(string strContentName)
	{
		// List.Find returns null when no name matches, so callers must handle a missing unit.
		ContentsUnit kFindItem = ltContentUnits.Find(delegate(ContentsUnit x) { return x.strName == strContentName; });
		if (kFindItem == null)
			return null;

		return kFindItem;
	}

	//---------------------------------------------------------------------------------
	public ContentsUnit[] GetContentUnitsToArray()
	{
		return ltContentUnits.ToArray();
	}

	//---------------------------------------------------------------------------------
	public string[] GetContentUnitNamesToArray()
	{
		List<string> ltStrContentNames = new List<string>();

		// Names come out in insertion order, with replaced units at the end.
		ContentsUnit[] arrContentUnits = GetContentUnitsToArray();
		foreach (ContentsUnit _kContentUnit in arrContentUnits) {
			ltStrContentNames.Add(_kContentUnit.strName);
		}

		return ltStrContentNames.ToArray();
	}

	//---------------------------------------------------------------------------------
	public int GetContentUnitCount()
	{
		return ltContentUnits.Count;
	}

	//---------------------------------------------------------------------------------
	public class VerificationResult
	{
		/// <summary>
		/// Each category gets its list only on its first AddVerifiedUnit, so a category never added
		/// has no key here.
		/// </summary>
		public Dictionary<VerifiedType, List<VerifiedUnit>> dicVerifiedRegistry = new Dictionary<VerifiedType, List<VerifiedUnit>>();

		//---------------------------------------------------------------------------------
		public void AddVerifiedUnit(VerifiedType enVerifiedType, VerifiedUnit kVerifiedInfo)
		{
			List<VerifiedUnit> ltData = null;
			// Duplicates are not checked: adding the same name twice to one category counts it
			// twice.
			if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltData)) {
				ltData = new List<VerifiedUnit>();
				dicVerifiedRegistry.Add(enVerifiedType, ltData);
			}

			// 굳이 중복 검출을 할 필요가 없을 수도 있다...
			ltData.Add(kVerifiedInfo);
		}

		//---------------------------------------------------------------------------------
		public int GetVerifiedUnitCount(VerifiedType enVerifiedType)
		{
			// A category with no entries yields 0 instead of throwing.
			List<VerifiedUnit> ltData = null;
			if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltData))
				return 0;
			return ltData.Count;
		}

		//---------------------------------------------------------------------------------
		public int GetTotalVerifiedUnitsCount()
		{
			int iVerifiedUnitCount = 0;

			// The non-generic enumerator returns Value as object, hence the cast; a null entry is
			// skipped rather than counted.
			System.Collections.IDictionaryEnumerator enumerator = dicVerifiedRegistry.GetEnumerator();
			while (enumerator.MoveNext()) {
				List<VerifiedUnit> ltData = enumerator.Value as List<VerifiedUnit>;
				if (ltData == null)
					continue;
				iVerifiedUnitCount += ltData.Count;
			}

			return iVerifiedUnitCount;
		}

		//---------------------------------------------------------------------------------
		public VerifiedUnit[] GetTotalVerifiedUnitsToArray()
		{
			List<VerifiedUnit> ltRegistryVerifiedData = new List<VerifiedUnit>();
			System.Collections.IDictionaryEnumerator enumerator = dicVerifiedRegistry.GetEnumerator();
			while (enumerator.MoveNext()) {
				List<VerifiedUnit> ltData = enumerator.Value as List<VerifiedUnit>;
				if (ltData == null)
					continue;
				// The combined array follows the dictionary's enumeration order, which Dictionary
				// does not guarantee to match the VerifiedType values.
				ltRegistryVerifiedData.AddRange(ltData.ToArray());
			}
			return ltRegistryVerifiedData.ToArray();
		}

		//---------------------------------------------------------------------------------
		public string[] GetTotalVerifiedUnitNamesToArray()
		{
			List<string> ltUnitNames = new List<string>();
			VerifiedUnit[] arrVerifiedUnits = GetTotalVerifiedUnitsToArray();
			foreach (VerifiedUnit _kVerifiedUnit in arrVerifiedUnits) {
				ltUnitNames.Add(_kVerifiedUnit.strName);
			}
			return ltUnitNames.ToArray();
		}

		//---------------------------------------------------------------------------------
		public VerifiedUnit[] GetVerifiedUnitsToArray(VerifiedType enVerifiedType)
		{
			List<VerifiedUnit> ltData = null;
			if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltData))
				return new List<VerifiedUnit>().ToArray();
			return ltData.ToArray();
		}

		//---------------------------------------------------------------------------------
		public string[] GetVerifiedUnitNamesToArray(VerifiedType enVerifiedType)
		{
			List<VerifiedUnit> ltData = null;
			List<string> ltVerifiedNames = new List<string>();
			// An absent category likewise returns an empty name array.
			if (!dicVerifiedRegistry.TryGetValue(enVerifiedType, out ltData))
				return ltVerifiedNames.ToArray();

			foreach (VerifiedUnit _kVerifiedUnit in ltData) {
				ltVerifiedNames.Add(_kVerifiedUnit.strName);
			}

			return ltVerifiedNames.ToArray();
		}

		//---------------------------------------------------------------------------------
		public class VerifiedUnit
		{
			public string	strName;

			public VerifiedUnit(string _strName)
			{
				this.strName	= _strName;
			}
		}
	}

	//---------------------------------------------------------------------------------
	// 컨턴츠 데이터가 추가, 변경, 제거된 유형과 종류들을 관리한다.
	//---------------------------------------------------------------------------------
	[Serializable]
	public class ContentsUnit
	{
		/// <summary>
		/// iSize and strHash come from the caller unchanged; this class never computes or compares
		/// them.
		/// </summary>
		public int				iSize;
		public string			strName;
		public string			strHash;

		public ContentsUnit(string _strName, string _strHash, int _iSize)
		{
			this.iSize			= _iSize;
			this.strName		= _strName;
			this.strHash		= _strHash;
		}
	}

	/// <summary>
	/// The values are set explicitly, so reordering the members does not change their numbers.
	/// </summary>
	public enum VerifiedType
	{
		Type_Added				= 0,	// 추가되어진 항목.
		Type_Removed			= 1,	// 제거되어진 항목.
		Type_Changed			= 2,	// 다운받은 항목이 다른경우.
		Type_Preserved			= 3,	// 변동사항이 없는 항목.
	}
}
