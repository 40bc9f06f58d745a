/// <summary>
/// LDCheckNotiBox 에 알림 정보 셋팅.
/// </summary>
public class CheckNotiData
{
	// 알림 확인 타입.
	public int CheckNotiType;
}
