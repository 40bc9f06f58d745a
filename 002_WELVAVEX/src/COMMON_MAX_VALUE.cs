public struct COMMON_MAX_VALUE
{
    /// <summary>
    /// These are fixed caps, for example a team of 5 fills slots 0 to 4.
    /// </summary>
    public const int STAGE_MAX						= 8 ;		// 스테이지 전체 수
    public const int CHARACTER_TEAM_COUNT_MAX		= 5 ; 	    // 인게임에서 사용할 수 있는 캐릭터 수
    public const int ACTIVE_SKILL_MAX_INGAME		= 2 ; 		// 인게임에서 사용할 수 있는 Active 스킬 수
    public const int PASSIVE_SKILL_MAX_INGAME		= 1 ; 		// 인게임에서 사용할 수있는 Passive 스킬 수
    public const int ATTENDANCE_COUNT				= 28 ;
    public const int CHARACTER_JEWEL_SLOT           = 3;        // 캐릭터의 보석 슬롯 갯수
    public const int SPIRIT_AWAKE_SLOT_MAX          = 4;        // 캐릭터의 정령 각성 슬롯 최대 갯수

}
