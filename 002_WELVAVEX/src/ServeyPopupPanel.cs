/*
 * Shows a survey prompt whose button labels and text come from the Survey_Popup message row.
 * Confirming opens the link stored under UI code Survey_2 and then closes the popup.
 */
using UnityEngine;
using RowDataContainer;
using TextInterpretor;

public class ServeyPopupPanel : BasePanel
{
    public UILabel cancelButtonLabel;
    public UILabel okButtonLabel;
    public UILabel descLable;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        Message.DataSegment dataSegment = TableManager.GetMessageByCode(string.Format("Survey_Popup"));

        okButtonLabel.text = dataSegment.BT1_Label;
        cancelButtonLabel.text = dataSegment.BT2_Label;
        descLable.text = LDStringParser.Format(dataSegment.Message);
    }

    public void SelectOK()
    {
        Application.OpenURL(TableManager.ParseUICode("Survey_2", true));
        CloseClick();
    }

}
