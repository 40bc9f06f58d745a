/*
 * Shows a popup listing character icons. Init fills the description with a mileage requirement
 * taken from a fixed-value table and copies an int[] of character groups from the relay data.
 * SetBox then builds at most 10 pooled rows in the wrap content. OnCharInitializeItem fills each
 * recycled row with the icon for its realIndex as the list scrolls.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuckyBoxCharacterHelpPopupPanel : BasePanel
{
    #region UI
    public EFUIWrapContent CharacterwrapContent = null;
    public UIScrollView CharacterScrollView = null;
    public GameObject ItemPref = null;
    public UILabel DescLabel;
    #endregion

    List<int> CharGrpList = new List<int>();

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        int iNeed = (int)TableManager.GetFixCByParameter("SHOP_SPECIALMILEAGE_NEED_VALUE").Value;
        // Inserts iNeed into the localized "Altar_UI_03" text.
        DescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Altar_UI_03"), iNeed);

        CharGrpList.Clear();
        if (data != null)
        {
            if (data.relayValue != null)
                CharGrpList.AddRange(data.relayValue as int[]);
        }
        SetBox();
    }

    public void SetBox()
    {
        // Clears any rows left from an earlier Init before rebuilding.
        Util.RemoveAllChild(CharacterwrapContent.gameObject, false);
        int ChildCount = 0;
        for (int i = 0; i < CharGrpList.Count; ++i)
        {
            ChildCount++;
            // At most 10 row objects are ever created; the wrap content recycles them for longer
            // lists, and ChildCount ends equal to the list count.
            if (CharacterwrapContent.transform.childCount < 10)
                NGUITools.AddChild(CharacterwrapContent.gameObject, ItemPref);
        }

        CharacterScrollView.ResetPosition();
        CharacterwrapContent.SortBasedOnScrollMovement();
        CharacterwrapContent.onInitializeItem = OnCharInitializeItem;
        // Limits scrolling to one index per character in the list.
        CharacterwrapContent.SetMinMaxIndex(ChildCount);
        CharacterwrapContent.ResetClipping();
        CharacterScrollView.SetDragAmount(0.5f, 0, false);
    }

    public void OnCharInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows whose realIndex is at or past the end of the list are hidden. The entry shown is
        // the absolute value of realIndex.
        if (CharGrpList.Count > realIndex)
        {
            go.SetActive(true);
            go.GetComponent<Common_Item>().SetCharIcon(CharGrpList[Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    public override void OnEscape()
    {
        // Escape closes the popup the same way the close button does.
        CloseClick();
    }
}
