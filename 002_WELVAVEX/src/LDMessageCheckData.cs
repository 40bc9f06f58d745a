using System;
using UnityEngine;

/// <summary>
/// Common
/// 한줄의 메시지가 아닌 여러줄의메시지로 웹뷰을 사용하는 클래스일 경우
/// </summary>
public class LDMessageCheckData
{/* # Common */

	/// <summary>
	/// Only isOkClickCheckStop has an initializer; other fields start as null or zero until set.
	/// </summary>
	public object[] replaceDatas;

	public string MessageCode;

	public string MessageBuyCode;

	/// <summary>
	/// 과금방식
	/// </summary>
	public int currencyType;

	/// <summary>
	/// 가격
	/// </summary>
	public int price;

	/// <summary>
	/// 확인을 눌렀을 경우에 대한 호출
	/// </summary>
	public System.Action OkCallback;

	/// <summary>
	/// Ok버튼을 눌렀을 경우 메시지박스를 닫지 않고 콜백에서 처리를 하기 위함
	/// </summary>
	public bool isOkClickCheckStop = false;
}
