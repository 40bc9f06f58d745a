/*
 * Opens a tooltip that shows one spirit in a large view. The spirit comes from the first element
 * of the relay data array, and the view is a prefab instance added under SpiritBigRoot. The close
 * button, the outline area and the escape action each close the panel.
 */
using UnityEngine;

#pragma warning disable
public class SpiritTooltipPanel : BasePanel
{
    public GameObject CloseButton;
    public GameObject OutLineButton;

    public GameObject SpiritBigRoot;
    public GameObject CommonSpiritBigPref;

    WELVAVEX.Spirit spiritInfo;


    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        object[] datas = data.relayValue as object[];
        spiritInfo = (WELVAVEX.Spirit)datas[0];

        GameObject newSpirit = NGUITools.AddChild(SpiritBigRoot, CommonSpiritBigPref);
        newSpirit.GetComponent<Common_SpiritBig>().SetData(spiritInfo);

        UIEventListener.Get(CloseButton).onClick =
            (go) =>
            {
                this.CloseClick();
            };

        UIEventListener.Get(OutLineButton).onClick =
            (go) =>
            {
                this.CloseClick();
            };


    }

    public override void OnEscape()
    {
        this.CloseClick();
    }

}
