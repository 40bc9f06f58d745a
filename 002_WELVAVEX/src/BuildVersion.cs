using UnityEngine;

/// <summary>
/// 애플리케이션을 빌드하기 전에 반드시 버전을 체크하여야 한다.
/// </summary>
public class BuildVersion
{
	// 버전 비트 마스크.
	public const int DEBUG_VERSION		= 0x01;			// 디버그 버전 일시 on.
	public const int RELEASE_VERSION	= 0x02;			// 릴리즈 버전 일시 on.
	public const int CHEATS_ENABLED		= 0x04;			// 치트 메뉴 활성화.
	public const int SHOW_LOG			= 0x08;			// 로그 보여줌.
	public const int FREE_CAMERA		= 0x010;		// 카메라 자유롭게 패닝.

	// 최종 버전.
	private const int CURRENT_VERSION = 0x016;

	// 버전.
	public static string strMajor_Version = "1";		// 앱스토어 공개 판별 버전
	public static string strMinor_Version = "29";		// 통신 규약 버전
	public static string strBuild_Version = "1";		// 빌드 버전
	// strTable_Version 는 실행 환경에서 변경 되기 때문에 이곳에 버전 정보를 적지 않음. (최종 사용된 버전으로 적용 될 것.)
	public static string strTable_Version = "xxxx";		// 테이블 버전

	/// <summary>
	/// 해당 버전 플레그를 지목하는지 검사 한다. <see langword="true"/>는 지정되었음. </summary>
	public static bool ISVERSION( int version )
	{
		// Every bit of the argument must be set; e.g. CURRENT_VERSION 0x016 & (RELEASE_VERSION |
		// FREE_CAMERA) 0x12 = 0x12 gives true, DEBUG_VERSION 0x01 gives false, and 0 always gives
		// true.
		return ((CURRENT_VERSION & version) == version);
	}

	/// <summary>
	/// Format "v&lt;major&gt;.&lt;minor&gt;.&lt;data&gt;_&lt;build&gt;", e.g.
	/// "v1.29.&lt;data&gt;_1"; unlike GetServerVersion it does not check GameManager for null.
	/// </summary>
	public static string GetVersion() { return (("v" + strMajor_Version + "." + strMinor_Version + "." + Singleton<GameManager>.instance.NetdataManager.GetDataVersion() + "_" + strBuild_Version)); }

	public static string GetServerVersion()
	{
		if (Singleton<GameManager>.instance == null)
			return string.Empty;

		// Each label ends with a space; unlisted server types give an empty string.
		switch (Singleton<GameManager>.instance.CurServerType)
		{
			case SERVER_TYPE.PRIVITIA_DEV_SERVER:
				return "DEV ";
			case SERVER_TYPE.PRIVITIA_LIVECLONE2_SERVER:
				return "LIVECLONE2 ";
			case SERVER_TYPE.PRIVITIA_QA_SCRIPT_SERVER:
				return "EQAS ";
			case SERVER_TYPE.PRIVITIA_LIVECLONE_SERVER:
				return "LIVECLONE ";
			case SERVER_TYPE.WELMEZA_QA_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER:
				return "QA ";
			case SERVER_TYPE.WELMEZA_REV_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER:
				return "REV ";
			case SERVER_TYPE.WELMEZA_LIVE_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_LIVE_SERVER:
				return "LIVE ";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Same string as GetVersion without the leading "v".
	/// </summary>
	public static string GetVersionByClientLoginReq() { return (strMajor_Version + "." + strMinor_Version + "." + Singleton<GameManager>.instance.NetdataManager.GetDataVersion() + "_" + strBuild_Version); }
}
