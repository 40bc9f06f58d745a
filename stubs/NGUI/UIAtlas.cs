// Stand-in for NGUI's UIAtlas, UISpriteData and BetterList: an atlas is a list of sprite names
// with a material. An atlas given no sprites (a blank placeholder) answers every name asked of it
// and keeps it in its list, and has a blank texture when its material has none.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name;
}

public class BetterList<T> : IEnumerable<T>
{
	readonly List<T> mList = new List<T>();

	internal void Add(T item)
	{
		mList.Add(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return mList.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return mList.GetEnumerator();
	}
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;

	bool? mBlank;
	Texture mBlankTexture;

	public Texture texture
	{
		get
		{
			if (spriteMaterial != null && spriteMaterial.mainTexture != null)
			{
				return spriteMaterial.mainTexture;
			}
			if (mBlankTexture == null)
			{
				mBlankTexture = new Texture();
			}
			return mBlankTexture;
		}
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		if (mBlank == null)
		{
			mBlank = spriteList.Count == 0;
		}
		UISpriteData data = spriteList.Find(s => s.name == name);
		if (data == null && mBlank == true)
		{
			data = new UISpriteData { name = name };
			spriteList.Add(data);
		}
		return data;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (UISpriteData data in spriteList)
		{
			list.Add(data.name);
		}
		return list;
	}
}
