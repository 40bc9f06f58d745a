using UnityEngine; 
using System.Collections.Generic; 

/// <summary>
/// Keeps reusable Unity objects in lists keyed by their name, hands them back first in, first out,
/// and destroys them all on clear. AddPool and GetPoolObject must use the exact same name string.
/// </summary>
public class ResourcePoolManager 
{
    public Dictionary<string, List<Object>> PoolDic = new Dictionary<string, List<Object>>(); 
    
    //Constructor
    public ResourcePoolManager() 
    { 
    } 
    
    //add objs to pool
    public virtual void AddPool(Object obj) 
    { 
        // A name seen for the first time gets a new empty list; objects with equal names share one
        // list.
        if (!PoolDic.ContainsKey(obj.name)) 
        { 
            PoolDic.Add(obj.name, new List<Object>()); 
        } 
        PoolDic[obj.name].Add(obj); 
    
    } 
    
    //get objs from pool
    public virtual Object GetPoolObject(string ObjName) 
    { 
        if (!PoolDic.ContainsKey(ObjName) || PoolDic[ObjName].Count <= 0) { return null; } 
    
        // Index 0 holds the oldest entry, so adding A then B returns A first.
        Object temp = PoolDic[ObjName][0]; 
        PoolDic[ObjName].RemoveAt(0); 
        return temp;
    } 
    
    public virtual void ClearPool() 
    { 
        foreach (var key in PoolDic.Keys) 
        { 
            for (int a = 0; a < PoolDic[key].Count; a++) 
            { 
                Object.Destroy(PoolDic[key][a]); 
            } 
        } 
        // Clearing comes after the loop, since changing the dictionary while enumerating Keys
        // would throw.
        PoolDic.Clear(); 
    
    } 
    
} 
