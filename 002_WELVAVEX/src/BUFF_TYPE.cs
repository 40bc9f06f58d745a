/// <summary>
/// Marks an effect as a buff (zero) or a debuff (one).
/// </summary>
public enum BUFF_TYPE : int
{
    BUFF  =  0 ,
    DEBUFF,
}
