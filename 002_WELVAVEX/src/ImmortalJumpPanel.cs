/*
 * Pop-up list of jump goods for the current immortal stage. Init builds the grid, fits the
 * background, moves the pop-up next to a relayed position and closes it on a background click.
 * SetGrid adds the "no jump" row, then goods in ascending ID order while each ID is within the
 * allowed maximum level, and stops at the first that exceeds it, adding a disabled marker row
 * after it. A click raises "ChangeStepValue" with 0 or the goods Index, then closes the pop-up.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class ImmortalJumpPanel : BasePanel
{
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject immortalJumpItem;
    public UISprite bgSprite;
    public GameObject alphaBgButton;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        SetGrid();
        SetBgSpriteSize();

        if (data != null && data.relayValue != null)
        {
            // relayValue must be a boxed Vector3, or the cast throws. The world x and y are
            // applied while keeping the panel's own z.
            var vscrollButtonPos = (Vector3)data.relayValue;
            transform.position = new Vector3(vscrollButtonPos.x, vscrollButtonPos.y,transform.position.z);

            // After the world position is set, the pop-up is shifted 45 units up in local space.
            transform.localPosition += new Vector3(0, 45f, 0);
        }

        UIEventListener.Get(alphaBgButton).onClick = (itm) =>
            {
                CloseClick();
            };
    }

    private void SetGrid()
    {
        Util.RemoveAllChild(grid.gameObject, false);
        var jumpGoods = new List<RowDataContainer.Goods.DataSegment>();

        jumpGoods.AddRange(TableManager.GetGoodsByCategory((int)GoodsCategory.Jump));
        jumpGoods.Sort((RowDataContainer.Goods.DataSegment x, RowDataContainer.Goods.DataSegment y) =>
            { return x.ID.CompareTo(y.ID); });

        var XXButton = NGUITools.AddChild(grid.gameObject, immortalJumpItem);
        XXButton.GetComponent<ImmortalJumpItem>().SetJumpItem(null);
        UIEventListener.Get(XXButton).onClick = JumpItemClick;

        // The same stage-order limit as in ImmortalJumpItem, so a row's strikethrough and its
        // clickability agree.
        var maxJumpLevel = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder;

        for (int i = 0; i < jumpGoods.Count; ++i)
        {
            var goodsData = jumpGoods[i];
            var itm = NGUITools.AddChild(grid.gameObject, immortalJumpItem);
            itm.GetComponent<ImmortalJumpItem>().SetJumpItem(goodsData);

            // For example, with a maximum of 12 and IDs 5, 10, 15, 20, the rows are: no jump, 5,
            // 10, 15 (struck and not clickable) and a marker for 15; 20 is never added.
            if (Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(maxJumpLevel) >=
            goodsData.ID)
            {
                UIEventListener.Get(itm).onClick = JumpItemClick;
            }
            else
            {
                UIEventListener.Get(itm).onClick = null;
                var noneButtonItm = NGUITools.AddChild(grid.gameObject, immortalJumpItem);
                noneButtonItm.GetComponent<ImmortalJumpItem>().SetNoneJumpItem((int)goodsData.ID);
                noneButtonItm.collider.enabled = false;
                UIEventListener.Get(noneButtonItm).onClick = null;

                // Everything after the first locked goods is left out.
                break;
            }
        }

        scrollView.ResetPosition();
        grid.Reposition();
    }

    private void SetBgSpriteSize()
    {
        // With five rows or fewer, the height is rows × cellHeight + 20. For example, 4 rows of 40
        // give 180. Longer lists keep the prefab height.
        if (grid.GetChildList().Count <= 5)
            bgSprite.height = (int)(grid.transform.childCount * grid.cellHeight + 20);
    }

    private void JumpItemClick(GameObject go)
    {
        var goodsData = go.GetComponent<ImmortalJumpItem>().goodsData;
        if (goodsData == null)
        {
            // The "no jump" row sends 0; goods rows send their Index, not their ID.
            EventListener.TriggerEvent("ChangeStepValue", 0);
        }
        else
        {
            EventListener.TriggerEvent("ChangeStepValue", goodsData.Index);
        }

        CloseClick();
    }

    public override void OnEscape ()
    {
       base.OnEscape();
       CloseClick();
    }
}
