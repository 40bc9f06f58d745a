/// <summary>
/// Base stat indices starting at zero, in the order ATK, DEF, HP, MP, ACC, AVD.
/// </summary>
public enum ConstantStat : int {
    ATK = 0,
    DEF,
    HP,
    MP,
    ACC,
    AVD,
};
