public struct EQUIPMENT_EVOLUTION_STATE
{
    /// <summary>
    /// LIMIT_LEVEL, not NONE, is 0, so an unset value reads as level-limited.
    /// </summary>
    public const int LIMIT_LEVEL					= 0 ;  // 레벨 제한 상태
    public const int NONE							= 1 ;  // 없음
    public const int POSSIBLE						= 2 ;  // 유물의 진화 가능한 상태
    public const int COMPLETE						= 3 ;  // 완료
}
