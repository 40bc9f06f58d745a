/*
 * Sets a button's label text, colors its background and label from the color table, and sizes its
 * background and side sprites.
 */
using UnityEngine;

public class Common_LabelButton : MonoBehaviour {

    public UILabel titleLabel;
    public UISprite BackgroundSprite;

    private Transform thisTransform;

    public void Set(string title)
    {
        titleLabel.text = title;
    }

    /// <summary>
    /// Each color id is looked up in the color table. When no row is found, the color from
    /// Util.GetLDColor is replaced by a fixed RGB fallback, one for the background and one for the
    /// label.
    /// </summary>
    public void SetColor( int buttonColor, int buttonLabelColor )
    {
        RowDataContainer.LDColor.DataSegment tableData = null;

        tableData = TableManager.GetLDColorByID(buttonColor);
        BackgroundSprite.color = Util.GetLDColor(tableData);

        if (tableData == null)
            BackgroundSprite.color = Variable.GetColor(237, 149, 92);

        tableData = TableManager.GetLDColorByID(buttonLabelColor);
        titleLabel.color = Util.GetLDColor(tableData);

        if (tableData == null)
            titleLabel.color = Variable.GetColor(255, 192, 129);
    }

    /// <summary>
    /// Copies width and height from the three given sprites onto this button's background and its
    /// LeftSprite and RightSprite children. It then places the sides at x −78 and +78, whatever the
    /// new width.
    /// </summary>
    public void SetButtonSize(UISprite CurrencyButtonBackGroundTrans, UISprite CurrencyButtonSideLeftSprite, UISprite CurrencyButtonSideRightSprite)
    {
        thisTransform = this.transform;

        BackgroundSprite.GetComponent<UISprite>().SetDimensions(CurrencyButtonBackGroundTrans.width, CurrencyButtonBackGroundTrans.height);

        thisTransform.Find("LeftSprite").GetComponent<UISprite>().SetDimensions(CurrencyButtonSideLeftSprite.width, CurrencyButtonSideLeftSprite.height);
        thisTransform.Find("LeftSprite").transform.localPosition = Variable.GetVector3(-78f, 0, 0);

        thisTransform.Find("RightSprite").GetComponent<UISprite>().SetDimensions(CurrencyButtonSideRightSprite.width, CurrencyButtonSideRightSprite.height);
        thisTransform.Find("RightSprite").transform.localPosition = Variable.GetVector3(78f, 0, 0);
    }
}
