using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// A dictionary keyed by Key1 whose values are inner dictionaries keyed by Key2.
/// </summary>
[System.Serializable()]
public class MultiKeyDictionaryB< TKey1, TKey2, TValue > : Dictionary< TKey1, Dictionary< TKey2, TValue > >
{
	public MultiKeyDictionaryB() :
	base()
	{
	}

	/// <summary>
	/// This constructor is required so that BinaryFormatter can deserialize a Dictionary subclass.
	/// </summary>
	public MultiKeyDictionaryB(SerializationInfo info, StreamingContext context)
	: base(info, context)
	{ }

	#region StaticProperty
	/// <summary>
	/// all의 count를 합산하여 반환한다.
	/// </summary>
	public new int Count
	{
		// This is the sum of outer and inner key counts, not the number of values. For example, 4
		// majors holding 1 minor each give 8.
		get { return (this.MajorKeyCount + this.MinorKeyCount); }
	}

	
	/// <summary>
	/// 키가 Dictionary(Key1)의 수의 count를 반환한다.
	/// </summary>
	public int MajorKeyCount
	{
		get { return base.Count; }
	}


	/// <summary>
	/// MajorKey(Key1)에 의해 구분된 Dictionary(Key2)의 총 Count
	/// </summary>
	public int MinorKeyCount
	{
		get
		{
			int iKeyCount = 0;
			foreach (var baseDict in this)
			{
				var dictValue = baseDict.Value;

				if (dictValue != null)
				{
					iKeyCount += dictValue.Count;
				}
			}

			return iKeyCount;
		}
	}

	/// <summary>
	/// 모든 Dictionary(Key2)의 Value를 반환한다.
	/// </summary>
	public new IEnumerable<TValue> Values
	{
		// Flattens the values of every inner dictionary. A null inner dictionary would throw here,
		// unlike in MinorKeyCount.
		get { return base.Values.SelectMany(baseDict => baseDict.Keys, (baseDict, baseKey) => baseDict[baseKey]); }
	}

	public System.Collections.Generic.IEnumerator< TValue > GetValueEnumerator( )
	{
		return Values.GetEnumerator();
	}
	#endregion

	#region IndexerProperty
	/// <summary>
	/// Indexer Get/Set
	/// </summary>
	public TValue this[TKey1 Key1, TKey2 Key2]
	{
		get
		{
			// A missing pair throws ArgumentOutOfRangeException instead of returning a default
			// value.
			if (!this.ContainsKey(Key1) || !this[Key1].ContainsKey(Key2))
			{ throw new System.ArgumentOutOfRangeException(); }

			return base[Key1][Key2];
		}
		set
		{
			// The setter creates the inner dictionary when needed and overwrites an existing pair.
			if (!this.ContainsKey(Key1))
				this[Key1] = new Dictionary<TKey2, TValue>();

			this[Key1][Key2] = value;
		}
	}
	#endregion

	#region Function
	/// <summary>
	/// Value를 추가한다.
	/// </summary>
	public bool Add(TKey1 Key1, TKey2 Key2, TValue Value)
	{
		// A duplicate pair is rejected with false and keeps its old value.
		if (ContainsKey(Key1, Key2))
			return false;

		if (!this.ContainsKey(Key1))
			this[Key1] = new Dictionary<TKey2, TValue>();

		this[Key1][Key2] = Value;
		return true;
	}


	public bool Remove(TKey1 Key1, TKey2 Key2)
	{
		if (!this.ContainsKey(Key1, Key2))
			return false;

		// An empty inner dictionary is dropped so that MajorKeyCount only counts keys that hold
		// values.
		this[Key1].Remove(Key2);

		// 만약 Collect가 존재하지 않으면 Key1마저 삭제
		if (this[Key1].Count <= 0)
		{ base.Remove(Key1); }

		return true;
	}

	/// <summary>
	/// 모든 값을 제거한다.
	/// </summary>
	public new void Clear()
	{
		// Inner dictionaries are cleared before the outer one, so callers holding a reference to
		// one also see it empty.
		foreach (var baseDict in this)
		{
			var dictValue = baseDict.Value;

			if (dictValue != null)
			{
				dictValue.Clear();
			}
		}

		base.Clear( );
	}

	public bool TryGetValue(TKey1 Key1, TKey2 Key2, out TValue Value)
	{
		// A missing pair yields default(TValue) and false.
		bool bResult = ContainsKey(Key1, Key2);

		// Minor Key가 존재하지 않는다면 기본타입 생성하여 책운다.
		if (bResult)
		{ Value = this[Key1][Key2]; }
		else
		{ Value = default(TValue); }

		return bResult;
	}

	public bool ContainsKey(TKey1 Key1, TKey2 Key2)
	{
		return (this.ContainsKey(Key1) && this[Key1].ContainsKey(Key2));
	}
	#endregion
}


/// <summary>
/// Root object for the binary save test. Every field type must be serializable.
/// </summary>
[System.Serializable()]
public class TsSerializeRoot
{
	public int					iIndex = 0;
	public string				strValue = "String Value";
	public MultiKeyDictionaryB< int, int, string > dicRegistry = new MultiKeyDictionaryB<int, int, string>();
}

public class TsSerialize : MonoBehaviour 
{
	// Use this for initialization
	public void Start () 
	{
		// This only loads; CreateSerializeRoot must have written the file before, or nothing is
		// logged.
		LoadSerializeRoot();
	}

	public void CreateSerializeRoot()
	{
		TsSerializeRoot kSerializeRoot = new TsSerializeRoot();
		if (kSerializeRoot != null)
		{
			kSerializeRoot.iIndex = 100;
			kSerializeRoot.strValue = "This is SerializeObject!!!";
			kSerializeRoot.dicRegistry.Add(0, 1, "First Value");
			kSerializeRoot.dicRegistry.Add(1, 2, "Second Value");
			kSerializeRoot.dicRegistry.Add(2, 3, "Third Value");
			kSerializeRoot.dicRegistry.Add(3, 4, "Fourth Value");

			MakeBundleContent(kSerializeRoot, Application.dataPath + "/TestDir", "TestData.txt");
		}
	}

	public void LoadSerializeRoot()
	{
		TsSerializeRoot kSerializeRoot = LoadBundleContent(Application.dataPath + "/TestDir/TestData.txt");
		if (kSerializeRoot != null)
			Debug.Log("LoadSerializeRoot: " + kSerializeRoot.strValue);
	}

	public bool MakeBundleContent(TsSerializeRoot kSerializeContents, string strSavePath, string strFileName)
	{
		// 주어진 명칭으로 디렉토리가 존재하는지 확인하고, 존재하지 않는다면 생성
		if (!Directory.Exists(strSavePath))
		{
			Directory.CreateDirectory(strSavePath);
		}

		// Formatter 선언
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates an existing file and throws on failure instead of returning null.
		FileStream ws = File.Create(strSavePath + "/" + strFileName);

		if (ws == null)
		{
			bf = null;
			return false;
		}

		// 시작포인트 옵셋은 0으로 지정
		ws.Seek(0, SeekOrigin.Begin);

		// 직렬화된 Binary 기록
		bf.Serialize(ws, kSerializeContents);

		bf = null;
		// The stream is closed only on success, so an exception from Serialize leaves it open.
		ws.Close();

		return true;
	}

	public static TsSerializeRoot LoadBundleContent(string strFilePath)
	{
		// 주어진 파일명으로 파일이 없다면 생성하지 않고, 실패 반환
		if (!File.Exists(strFilePath))
		{
			return null;
		}

		// Formatter 선언
		BinaryFormatter bf = new BinaryFormatter();
		
		// 지정된 이름으로 읽기 형태로 파일을 연다.
		FileStream rs = File.Open(strFilePath, FileMode.Open);

		// 만약 파일을 제대로 읽지 못했다면 실패반환
		if (rs == null)
		{
			bf = null;
			return null;
		}

		// 파일로부터 TsSerializeRoot 객체로 변환한다.
		TsSerializeRoot kOutputRoot = bf.Deserialize(rs) as TsSerializeRoot;

		// 정리
		bf = null;
		rs.Close();

		return kOutputRoot;
	}
}
