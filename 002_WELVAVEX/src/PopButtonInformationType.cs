using System;
using System.Collections.Generic;
using TextInterpretor;

public class popCurrencyData
{
	public int currencyTpye; // 재화 타입
	public int price; // 재화 가격
}

public class popButtonColor
{
	public int LDColorBt; // 버튼 Color(0x00000000)
	public int LDColorBtFont; // 폰트 Color(0x00000000)
}

/// <summary>
/// Content for a generic popup. Each button is keyed by its text code, and the colour and currency
/// maps use the same keys.
/// </summary>
public class PopupData
{
	public string _Message; // 내용텍스트
	public Dictionary<string, Action> buttonDic = new Dictionary<string, Action>(); // 버튼키 및 버튼 기능 - [ '확인':Action ]
	public Dictionary<string, popCurrencyData> currencyButtonDic = new Dictionary<string, popCurrencyData>(); //[ Key  : { currencyTpye, price }]  // 공짜아닌 버튼 - [ "LobbyComingsoonPopup_UI_11" : { currencyTpye : 재화 타입, price : 재화 가격} ];
	public Dictionary<string, int> buttonColor = new Dictionary<string, int>(); // 버튼 Color(0x00000000) - [버튼텍스트코드]:0x00000000
	public Dictionary<string, int> buttonFontColor = new Dictionary<string, int>(); // 버튼 폰트 Color(0x00000000) - [버튼텍스트코드]:0x00000000
	public string icon; // 아이콘 주소
	public int LDColorTitle; // 상단 폰트 Color(0x00000000)
	public WELVAVEX.Account.Delegatee titleAcountInfo;
	public string titleAcountInfoNick;
	public string title;

	public string message
	{
		get { return _Message; }
		// The text is formatted on assignment, so _Message holds the parsed result and not the raw
		// input.
		set { _Message = TextInterpretor.LDStringParser.Format(value); }
	}
	public string LabelCheck;
}
