/*
 * Keeps idle objects in one queue per runtime type name and hands them out again before
 * constructing new ones. GetPoolObject only dequeues or constructs; an object enters a queue only
 * through ReturnPoolObject, which also creates the queue on first return. The BasePoolObject hooks
 * run in this order: OnInitialize on each hand-out, OnReturnPool on return, OnDestory when the
 * pool is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class PoolMgr
	{
	    //Class_Name, ObjectQueue
	    public Dictionary<string, Queue<BasePoolObject>> Pool = new Dictionary<string, Queue<BasePoolObject>>();

	    protected virtual T GetCreatPoolObject<T>() where T : BasePoolObject, new()
	    {
	        T newObj = new T();
	        newObj.OnInitialize();
	        return newObj;
	    }
		
	    /// <summary>
	    /// Dequeues the oldest returned object and reinitialises it; the cast to T matches because
	    /// the queue was chosen by T's type name. It returns null when empty, but GetPoolObject
	    /// only calls it with a non-empty queue.
	    /// </summary>
	    protected virtual T GetRecyclePooObject<T>(Queue<BasePoolObject> PoolList) where T : BasePoolObject, new()
	    {
	        if (PoolList.Count >= 1)
	        {
	            BasePoolObject newObject = PoolList.Dequeue();
	            newObject.OnInitialize();
	            return newObject as T;
	        }
	        else
	        {
	            return null;
	        }
	    }

		/// <summary>
		///Retrun a cached pool object whith the type of T.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
	    public virtual T GetPoolObject<T>() where T : BasePoolObject, new()  //获取对象池对象
	    {   
	        // Type.ToString gives the full type name, the same key ReturnPoolObject builds from an
	        // object's runtime type.
	        string strClassName = typeof(T).ToString();
	        T newObject = null;
	
	        if (Pool.ContainsKey(strClassName) == true)
	        {
	            if (Pool[strClassName].Count > 0)
	            {
	                newObject = GetRecyclePooObject<T>(Pool[strClassName]); //回收
	            }
	            else
	            {
					newObject = GetCreatPoolObject<T>();                    //如果池中无此对象则创建
	            }
	        }
	        else
	        {
				newObject = GetCreatPoolObject<T>();                        //无池队列则创建
	        }
	
	        return newObject;
	    }
		
		/// <summary>
		/// Return a pool object ,and the "OnReturnPool" will be called.
		/// </summary>
		/// <param name="returnObj"></param>
	    public virtual void ReturnPoolObject(BasePoolObject returnObj) //返回使用的对象
	    {   
	        // Uses the runtime type, so a subclass passed as BasePoolObject goes into its own
	        // queue rather than its base type's.
	        string strClassName = returnObj.GetType().ToString();
	
	        if (Pool.ContainsKey(strClassName) == true)
	        {   
	            returnObj.OnReturnPool();
	            Pool[strClassName].Enqueue(returnObj);
	        }
	        else
	        {
	            Queue<BasePoolObject> q = new Queue<BasePoolObject>();
	            Pool.Add(strClassName, q);
	
	            returnObj.OnReturnPool();
	            q.Enqueue(returnObj);
	        }
	    }

		/// <summary>
		/// Debug way for showing pool count.
		/// </summary>
		/// <param name="strType"></param>
		public void ShowPoolCount(string strType)
		{
			if( Pool.ContainsKey( strType ) == true)
			{
				Debug.Log( strType + ": " + Pool[strType].Count);
			}
			else
			{
				Debug.Log( strType + ": 0" );
			}
		}

		/// <summary>
		/// "OnDestory" in BasePoolObject will be called during Clear.
		/// </summary>
	    public virtual void ClearPool()  //清理对象池
	    {   
            // Enumerating Keys works here because ClearPool(string) only empties queues and never
            // adds or removes keys; the dictionary is cleared afterwards.
            foreach(string PoolType in Pool.Keys)
            {
                ClearPool(PoolType);
            }

	        Pool.Clear(); //清除队列
	    }

	    public virtual void ClearPool(string strType)  //清理对象池
	    {
	        if (Pool.ContainsKey(strType) == true)
	        {
	            Queue<BasePoolObject> q = Pool[strType];

                // Only idle objects in the queue get OnDestory; objects still handed out are not
                // tracked by the pool, and the key stays with an empty queue.
                foreach(BasePoolObject Obj in q)
                {
                    Obj.OnDestory();
                }
                
	            q.Clear();
	        }
	    }
	}
