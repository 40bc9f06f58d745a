using UnityEngine;

/// <summary>
/// Starts at 1 with English first, so it does not line up with LANGUAGE_TYPE, where KOR is 0.
/// </summary>
public enum LanguageType
{
	/// <summary>
	/// 영어
	/// </summary>
	GAME_LANG_EN = 1,
	/// <summary>
	/// 한국어
	/// </summary>
	GAME_LANG_KO,
	/// <summary>
	/// 일본어
	/// </summary>
	GAME_LANG_JA,
	/// <summary>
	/// 중국어(간체)
	/// </summary>
	GAME_LANG_CN,
	/// <summary>
	/// 중국어(타이완)
	/// </summary>
	GAME_LANG_TW,
	/// <summary>
	/// 독일어
	/// </summary>
	GAME_LANG_DE,
	/// <summary>
	/// 프랑스어
	/// </summary>
	GAME_LANG_FR
};

public enum DradevoProfileViewType
{
	DradevoProfileUserInfo = 1,
	DradevoProfileAdGames,
	DradevoProfileManageAccount,
	DradevoProfileSettings,
	DradevoProfileSupportCenter,
	DradevoProfileEULA
};

public enum DradevoServerType
{
	ACCOUNT_SERVER,
	CONTENTS_SERVER,
	BILLING_SERVER,
	PUSH_SERVER,
	SYS_SERVER
};

public enum SessionState
{
	ACCESS,
	ACCESS_FAILED,
	OPEN,
	TOKEN_REISSUED,
	CLOSED,
	WITHDRAW,
	JOIN
};
