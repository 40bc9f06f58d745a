using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CallbackCollection : MonoBehaviour
{
	/// <summary>
	/// LayerProperty에는 이벤트 레이어의 이름과 이벤트 콜백을 담고있다.
	/// 각 애니메이션 상태별, 캐릭터별, 회피 기술별, 스킬별 이벤트 레이어를 나누어 구동되도록 처리할 수 있다.
	/// </summary>
	public class LayerProperty
	{
		public string 									strLayerName;
		public Dictionary<string, Action<string>> 		dicCallbackRegistry = new Dictionary<string, Action<string>>();
		
		public LayerProperty(string _strLayerName) { strLayerName = _strLayerName; }
		
		/// <summary>
		/// Sets the callback method.
		/// </summary>
		/// <returns><c>true</c>, if callback method was set, <c>false</c> otherwise.</returns>
		/// <param name="strIdentifier">Identifier Event Key | prefix.</param>
		/// <param name="kCallbackFunc">Callback Function Pointer | CallbackMethod.</param>
		public virtual bool SetCallbackMethod(string strIdentifier, Action<string> kCallbackFunc)
		{
			// The first registration wins; a duplicate identifier is refused rather than replaced.
			if( dicCallbackRegistry.ContainsKey(strIdentifier) )
				return false;
			dicCallbackRegistry.Add(strIdentifier, kCallbackFunc);
			return true;			
		}
		
		/// <summary>
		/// Invokes the by key.
		/// </summary>
		/// <returns><c>true</c>, if by key was invoked, <c>false</c> otherwise.</returns>
		/// <param name="strIdentifier">Identifier Event Key | prefix.</param>
		/// <param name="strEventKey">strEventKey Event Key.</param>
		public virtual bool InvokeByKey(string strIdentifier, string strEventKey)
		{
			Action<string> kCallbackFunc = GetCallbackFunc(strIdentifier);
			// Returns false instead of throwing when the identifier is unknown.
			if( kCallbackFunc == null )
				return false;
			kCallbackFunc(strEventKey);
			return true;	
		}
		
		/// <summary>
		/// Gets the callback func.
		/// </summary>
		/// <returns>The callback func.</returns>
		/// <param name="strIdentifier">Identifier Event Key | prefix.</param>
		public virtual Action<string> GetCallbackFunc(string strIdentifier)
		{
			Action<string> kCallbackFunc = null;
			if( dicCallbackRegistry.TryGetValue(strIdentifier, out kCallbackFunc) == false )
				return null;
			return kCallbackFunc;
		}
		
		public virtual void Clear()
		{
			dicCallbackRegistry.Clear();
		}		
	}

	public Dictionary<string, LayerProperty>	dicLayerPropertys = new Dictionary<string, LayerProperty>();

	// 이벤트 레이어를 등록한다.
	public bool RegisterEventLayer(LayerProperty kProperty)
	{
		// Layer names are unique; a second layer with the same name is rejected and the first
		// kept.
		if( dicLayerPropertys.ContainsKey(kProperty.strLayerName) )
			return false;
		
		dicLayerPropertys.Add(kProperty.strLayerName, kProperty);

		return true;
	}
	
	// 이벤트 콜백 메서드를 등록한다.
	public bool RegisterCallbackMethod(string strLayerName, string strIdentifier, Action<string> kCallbackFunc)
	{
		LayerProperty kLayerProperty = null;
		if( dicLayerPropertys.TryGetValue(strLayerName, out kLayerProperty) == false )
			return false;
		
		// Returns false both for a missing layer and for a duplicate identifier, so callers cannot
		// tell the two apart.
		return kLayerProperty.SetCallbackMethod(strIdentifier, kCallbackFunc);
	}
	
	// 식별자와 이벤트의 키정보로 콜백 이벤트를 호출한다.
	public bool InvokeByKey(string strLayerName, string strIdentifier, string strEventKey)
	{
		LayerProperty kLayerProperty = null;
		if( dicLayerPropertys.TryGetValue(strLayerName, out kLayerProperty) == false )
			return false;
		
		return kLayerProperty.InvokeByKey(strIdentifier, strEventKey);
	}
	
	public bool HasLayerProperty(string strLayerName)
	{
		if( dicLayerPropertys.ContainsKey(strLayerName) == false ) 
			return false;

		return true;
	}
	
	public bool HasCallbackFunc(string strLayerName, string strIdentifier)
	{
		LayerProperty kLayerProperty = null;
		if( dicLayerPropertys.TryGetValue(strLayerName, out kLayerProperty) == false )
			return false;
		
		return (kLayerProperty.GetCallbackFunc(strIdentifier)!=null);
	}
	
	public void Clear()
	{
		// Each layer's registry is emptied before the map is dropped, so layer objects still held
		// elsewhere lose their callbacks too.
		IDictionaryEnumerator iter = dicLayerPropertys.GetEnumerator();
		while( iter.MoveNext() )
		{
			LayerProperty kLayerProperty = iter.Value as LayerProperty;
			if( kLayerProperty == null )
				continue;
			
			kLayerProperty.Clear();
		}
		
		dicLayerPropertys.Clear();
	}
}
