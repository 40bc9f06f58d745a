/*
 * Small-icon variant of the info card that also binds the auto-select button.
 */
using WELVAVEX;
using  RowDataContainer;
using Spirit = WELVAVEX.Spirit;

public class Common_SpiritInfoSmall : Common_SpiritInfo
{
    protected Common_SpiritSmall spiritSmall;
    public UnityEngine.GameObject AutoSelectButton;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Adds the icon only when CommonSmallRoot is empty, so repeated Init calls do not stack icons.
    /// </summary>
    public override void Init()
    {
        if (CommonSmallRoot.transform.childCount == 0)
        {
            spiritSmall = NGUITools.AddChild(CommonSmallRoot, CommonSpiritPrefab).GetComponent<Common_SpiritSmall>();
        }
    }

    public override void SetData(Spirit spiritInfo)
    {
        spiritSmall.SetData(spiritInfo);
        base.SetData(spiritInfo);
    }

    /// <summary>
    /// Assigning onClick replaces any handler set by an earlier call; the icon and labels are then
    /// filled through the virtual SetData.
    /// </summary>
    public void SetData(Spirit spiritInfo, UIEventListener.VoidDelegate autoSelectButtonClick)
    {
        UIEventListener.Get(AutoSelectButton).onClick = autoSelectButtonClick;
        SetData(spiritInfo);
    }
}
