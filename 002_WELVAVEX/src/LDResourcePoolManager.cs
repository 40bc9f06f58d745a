/*
 * Extends the base pool with string keys that are resource paths. AddPoolKey opens an empty list
 * for a path, GetPoolGameObject reactivates a pooled object and restarts its effects, particles
 * and animations, and ReturnPoolObject files a deactivated object under the key whose last path
 * segment matches its name.
 */
using UnityEngine;
using System.Collections.Generic;
public class LDResourcePoolManager : ResourcePoolManager
{
	public override void AddPool(Object obj)
	{
		base.AddPool(obj);
		
	}
	public virtual void AddPoolKey(string Key)
	{
		if (!PoolDic.ContainsKey(Key))
		{
			PoolDic.Add(Key, new List<Object>());
		}
	}
	public override Object GetPoolObject(string ObjName)
	{
		return base.GetPoolObject(ObjName);
		
	}
	public virtual bool HasPoolKey(string ObjName)
	{
		return PoolDic.ContainsKey(ObjName);
	}
	public virtual GameObject GetPoolGameObject(string ObjName)
	{	
		// Only keys holding at least one object are served; any other key gives null.
		if (PoolDic.ContainsKey(ObjName) && PoolDic[ObjName].Count > 0)
		{
			GameObject go = GetPoolObject(ObjName) as GameObject;
			
			if (go == null)
			{
				return null;
			}
			go.SetActive(true);

			foreach (LDEFXAttachment attachment in go.GetComponentsInChildren<LDEFXAttachment>(true))
			{
				attachment.OnInitialize();
			}
			foreach (EFXScaler efxScaler in go.GetComponentsInChildren<EFXScaler>(true))
			{
				efxScaler.Reset();
			}
			// Unlike the other searches, this one skips inactive children.
			foreach (NcEffectAniBehaviour efxScaler in go.GetComponentsInChildren<NcEffectAniBehaviour>())
			{
				efxScaler.ResetAnimation();
			}
			foreach (ParticleSystem particle in go.GetComponentsInChildren<ParticleSystem>(true))
			{
				particle.Clear();
				particle.Play();
			}
			foreach (Animation animation in go.GetComponentsInChildren<Animation>(true))
			{
				animation.enabled = true; 
				animation.Play();
			}
			return go;
		}
		return null;
	}
	public virtual bool ReturnPoolObject(GameObject GO)
	{
		// Compares the name without "(Clone)" to the last segment of each key, so "Hit01(Clone)"
		// goes under "Effects/Fire/Hit01". The first match in dictionary order wins, and a false
		// result leaves the object untouched.
		string GOName = GO.name;
		GOName = GOName.Replace("(Clone)", string.Empty);
		foreach (string key in PoolDic.Keys)
		{
			string[] KeyArray = key.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
			if (KeyArray[KeyArray.Length -1] == GOName)
			{
				GO.transform.parent = null;
				GO.SetActive(false);
				PoolDic[key].Add(GO);
				return true;
			}
		}
		return false;
	}
}
