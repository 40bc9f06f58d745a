/*
 * Static bridge between the game and the Welmeza SDK's DradevoManager and in-app billing manager.
 * Configuration, language and server-info requests read current state from the GameManager
 * singleton and NetworkMessenger and forward it to the SDK. GetPromotion chains two asynchronous
 * SDK calls: billing setup for the logged-in user, then a promotion item request. The result of
 * that request goes to the caller's callback or to the network manager's default handler.
 */
using UnityEngine;
using System.Collections.Generic;

using Welmeza;
using Welmeza.Billing;
using LDSystem;

public class DradevoWrapper
{
	// 인앱 상품구매 후 배송 실패할 경우, 수차례 시도해본후, pending 상태 유지 시키기 위해 flag 를 세움.
	public static bool bReservePromotionItem = false;
	
	#region SDK 초기화
	
	/// <summary>
	/// Reads the client secret key and game code from NetworkMessenger and hands them to the SDK
	/// with the GOOGLE market and RELEASE log level fixed.
	/// </summary>
	public static void ConfigurSDKWithGlobalInfo()
	{
		Debug.Log("DradevoManager.ConfigurSDKWithGlobalInfo");
		string clientKey = NetworkMessenger.DradevoClientSecretKey;
		int gameCode = NetworkMessenger.DradevoGameCode;
		Welmeza.DradevoManager.ConfigurSDKWithGlobalInfo(clientKey, gameCode, Market.GOOGLE, LogLevel.RELEASE);		
	}
	
	public static void SetGameLanguage()
	{
		Debug.Log("DradevoManager.SetGameLanguage");
		
		switch (Singleton<GameManager>.instance.CurLanguageType)
		{
		case LANGUAGE_TYPE.KOR:	
			Welmeza.DradevoManager.SetGameLanguage(Welmeza.LanguageType.GAME_LANG_KO);
			break;
		case LANGUAGE_TYPE.ENG:	
			Welmeza.DradevoManager.SetGameLanguage(Welmeza.LanguageType.GAME_LANG_EN);
			break;
		case LANGUAGE_TYPE.JPN:
			Welmeza.DradevoManager.SetGameLanguage(Welmeza.LanguageType.GAME_LANG_JA);
			break;
		case LANGUAGE_TYPE.CHN:
			Welmeza.DradevoManager.SetGameLanguage(Welmeza.LanguageType.GAME_LANG_CN);
			break;
		case LANGUAGE_TYPE.TW:
			Welmeza.DradevoManager.SetGameLanguage(Welmeza.LanguageType.GAME_LANG_TW);
			break;
		// Any language type not listed above falls back to English.
		default:
			Welmeza.DradevoManager.SetGameLanguage(Welmeza.LanguageType.GAME_LANG_EN);
			break;
		}
	}
	
	/// <summary>
	/// DRADEVO SDK로 부터 서버 정보를 가져온다. 
	/// 서버 점검시에 points, checkPoints, maintenanceState 등을 체크하여 사용할 수 있음.
	/// </summary>
	/// <param name="CallBack"></param>
	public static void GetGlobalServerInfo(LDAction<bool, string> CallBack)
	{
		Debug.Log("DradevoManager.GetGlobalServerInfo");
		// The branch address comes from the current server type through GetBranchURL, and CallBack
		// is passed straight to the SDK.
		Welmeza.DradevoManager.GetGlobalServerInfo(GetBranchURL(Singleton<GameManager>.instance.CurServerType), CallBack);
	}
	
	static string GetBranchURL(SERVER_TYPE enServerType)
	{
		// The two Welmeza branch server types use fixed addresses, and every other server type
		// appends the branch path to the PlatformURL entry of NetworkMessenger.Settings.
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER)
		{
			return "https://gbranchrev.example/branch/getzone";
		}
		else if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER)
		{
			return "https://gbranch.example/branch/getzone";
		}
		else
			return NetworkMessenger.Settings["PlatformURL"] + "/gbranch/branch/getzone";
	}
	#endregion SDK 초기화
	
	#region 캐쉬 & 인앱 결제
	
	public static void SetPromotion(List<string> promotionDatas)
	{
		DradevoInAppManager.SetPromotionItems(promotionDatas);
	}
	
	public static void GetPromotion(LDAction<string, DradevoException> CallBack = null)
	{
		// Does nothing unless the platform is WELMEZA and a user is logged in. In that case
		// CallBack is never invoked.
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			LocalUser LoginUser = DradevoUser.Instance.LocalUser;
			if (LoginUser != null)
			{
				Debug.Log("==> InAppInit");
				// Billing setup is keyed by the user's key as a string, and the promotion request
				// runs only inside this callback, after setup reports success.
				DradevoInAppManager.StartSetup(LoginUser.userKey.ToString(), new LDAction<bool, DradevoException>(delegate(bool InAppSuccess, DradevoException InAppException)
				{
					Debug.Log("<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException);
					if(InAppSuccess)
					{
						// Flags on GameManager that billing setup succeeded.
						Singleton<GameManager>.instance.IsInAppInitSucceed = true;

						Debug.Log("Success Start Billing Service");
					
						// When the caller passed no callback, the result is routed to
						// NetworkManager.PromotionCallBack instead.
						DradevoInAppManager.GetPromotionItem(DradevoUser.Instance.LocalUser.userKey.ToString(),
						                                    (CallBack == null) ? 
							new LDAction<string, DradevoException>(Singleton<GameManager>.instance.NetworkManager.PromotionCallBack) : CallBack);
					}
					else
					{
						// On failure only a log is written, and neither CallBack nor the default
						// handler is invoked.
						Debug.Log("Failed Start Billing Service");
					}
				}
				                              ));
			}
		}

	}
	#endregion  캐쉬 & 인앱 결제
}
