/*
 * Large-icon variant of the info card: Awake creates the big icon once, and each override updates
 * that icon before the shared labels.
 */
using WELVAVEX;
using RowDataContainer;
using Spirit = WELVAVEX.Spirit;

public class Common_SpiritInfoBig : Common_SpiritInfo
{
    public Common_SpiritBig spiritBig;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Adds the big icon at 0.6 scale only when CommonSmallRoot has no children, so spiritBig
    /// exists before SetData or SetEmptySpirit use it.
    /// </summary>
    public override void Init()
    {
        if (CommonSmallRoot.transform.childCount == 0)
        {
            spiritBig = NGUITools.AddChild(CommonSmallRoot, CommonSpiritPrefab).GetComponent<Common_SpiritBig>();
            spiritBig.transform.localScale = Variable.GetVector3(0.6f, 0.6f, 0.6f);
        }
    }

    public override void SetEmptySpirit()
    {
        base.SetEmptySpirit();
        spiritBig.SetEmptySpirit();
    }

    public override void SetData(Spirit spiritInfo)
    {
        spiritBig.SetData(spiritInfo);
        base.SetData(spiritInfo);
    }
}
