/// <summary>
/// Status conditions as single-bit flags that can be OR-ed together. The short names are aliases
/// for the same bits, so DOT_IMMUNE equals CONDITION_DAMAGE_IMMUNE (16).
/// </summary>
public enum CONDITION_TYPE : int
{
    CONDITION_BLIND             = (1 << 0),     // 암흑, 실명  
    CONDITION_CONFUSION			= (1 << 1),     // 혼란   
    CONDITION_SILENCE			= (1 << 2),     // 침묵  
    CONDITION_IMMORTAL			= (1 << 3),     // 불사 
    CONDITION_DAMAGE_IMMUNE	    = (1 << 4),     // 데미지 면역 
    CONDITION_ATTRIBUTE_WEAKEN  = (1 << 5),   	// 속성 감소 상태
    BLIND = CONDITION_BLIND, CONFUSION = CONDITION_CONFUSION, SILENCE = CONDITION_SILENCE, IMMORTAL = CONDITION_IMMORTAL,
    DOT_IMMUNE = CONDITION_DAMAGE_IMMUNE, DEFENCE_PENA = CONDITION_ATTRIBUTE_WEAKEN,
}
