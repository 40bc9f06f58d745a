using UnityEngine;

/// <summary>
/// 진화용 재료 아이템
/// </summary>
public class MaterialItem
{
    public long materialItemID;

    /// <summary>
    /// 사용된건가?
    /// </summary>
    public int useCount = 0;

    /// <summary>
    /// 사용 될건가?(보유 재료 - 요구 재료)
    /// </summary>
    public int needEvolCount = 0;
}

public class MaterialNeedCount
{
    public long materialItemID;
    public int needCount;

    public MaterialNeedCount()
    {

    }
    /// <summary>
    /// The parameterless constructor leaves the ID and needCount at zero.
    /// </summary>
    public MaterialNeedCount(long materialItemID, int needCount)
    {
        this.materialItemID = materialItemID;
        this.needCount      = needCount;
    }
}
