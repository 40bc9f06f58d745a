/*
 * Shows a list of the spirits that a selection box can grant, lets the player pick one, and
 * reports the choice through a callback. Init reads the box item ID and the callback from the
 * relay data. ShowSelectBox loads and sorts the candidates, and InitWrapContent builds 15 recycled
 * cells that OnInitializeItem binds to list rows by real index. A click stores selectRealIndex,
 * which the OK button turns into the chosen row's Value; OK stays hidden until the first click.
 */
using UnityEngine;
using System.Collections.Generic;


#pragma warning disable
public class SpiritSelectBoxPanel : BasePanel
{
    public UIScrollView ScrollView;
    public EFUIWrapContent Wrapcontent;
    public GameObject CommonSpiritSimpleObj;
    public GameObject OkButton;

    /// <summary>
    /// Receives the Value of the chosen reward row; when it is null, confirming only closes the
    /// panel.
    /// </summary>
    System.Action<int> selectCallback;

    List<RowDataContainer.Reward_Spirit.DataSegment> rewardSpiritList = new List<RowDataContainer.Reward_Spirit.DataSegment>();
    /// <summary>
    /// -1 means nothing is selected. Any other value is the real index of the checked row, which is
    /// also the name given to the cell that shows it.
    /// </summary>
    int selectRealIndex = -1;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // relayValue must be an object array holding the box item ID as a boxed long at index 0
        // and the callback at index 1. ShowSelectBox runs before the callback and the OK handler
        // are assigned.
        object[] datas = data.relayValue as object[];
        ShowSelectBox((long)datas[0]);
        selectCallback = datas[1] as System.Action<int>;

        UIEventListener.Get(OkButton).onClick = SelectOk;

        OkButton.SetActive(false);

    }

    void ShowSelectBox(long selectBoxID)
    {
        rewardSpiritList.Clear();
        rewardSpiritList.AddRange(TableManager.GetRewardSpiritByItemID(selectBoxID));

        // A box with no matching rows closes the panel at once instead of showing an empty list.
        if (rewardSpiritList.Count == 0)
        {
            CloseClick();
            return;
        }

        // Rows are ordered ascending by Sorting; e.g. rows with Sorting 3, 1, 2 are shown as 1, 2,
        // 3.
        rewardSpiritList.Sort((x, y) =>
            {
                return x.Sorting.CompareTo(y.Sorting);
            });

        InitWrapContent();

    }

    void InitWrapContent()
    {
        // The scroll view's panel is drawn one depth above this panel so the list renders over it.
        ScrollView.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
        NGUITools.RemoveAllChild(Wrapcontent.gameObject);
        Wrapcontent.SetMinMaxIndex(rewardSpiritList.Count);

        UIEventListener.VoidDelegate clickFunc =
          (go) =>
          {
              NGUITools.PlaySound(myGM.UIManager.UISoundList[UISound.SmallButton]);
              OkButton.SetActive(true);

              // OnInitializeItem names each cell after its real index, so the name is parsed back
              // to find the row; e.g. a cell named "7" stands for rewardSpiritList[7].
              int clickedIndex = int.Parse(go.name);


              // Clicking the already checked cell stops here, after the sound and showing OK.
              if (selectRealIndex == clickedIndex)
                  return;

              // If the previously checked row is not bound to any cell, no child has that name and
              // only the new cell is marked.
              Transform beforeSelected = Wrapcontent.transform.FindChild(selectRealIndex.ToString());

              if (beforeSelected != null)
                  beforeSelected.GetComponent<Common_SpiritSimple>().ChangeState(Common_SpiritSimple.State.NONE);

              go.GetComponent<Common_SpiritSimple>().ChangeState(Common_SpiritSimple.State.CHECK);

              selectRealIndex = clickedIndex;

          };

        // The wrap content recycles these fifteen cells no matter how many rows the list has.
        for (int i = 0; i < 15; ++i)
        {
            GameObject newJewel = NGUITools.AddChild(Wrapcontent.gameObject, CommonSpiritSimpleObj);
            newJewel.GetComponent<BoxCollider>().size = Variable.GetVector3(390, 240, 0);
            UIEventListener.Get(newJewel).onClick = clickFunc;

        }
        Wrapcontent.SortBasedOnScrollMovement();

        Wrapcontent.onInitializeItem = this.OnInitializeItem;
        Wrapcontent.UpdateChildren();
        Wrapcontent.ResetClipping();

    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Indices past the end of the list hide the cell instead of binding data.
        if (rewardSpiritList.Count > realIndex)
        {
            go.SetActive(true);
            go.name = realIndex.ToString();

            Common_SpiritSimple simpleInfo = go.GetComponent<Common_SpiritSimple>();
            simpleInfo.SetData(rewardSpiritList[Mathf.Abs(realIndex)]);

            // The check state is set again on every bind because a recycled cell may still carry
            // the mark of another row.
            if (selectRealIndex == realIndex)
            {
                simpleInfo.ChangeState(Common_SpiritSimple.State.CHECK);
            }
            else
            {
                simpleInfo.ChangeState(Common_SpiritSimple.State.NONE);
            }

        }
        else
        {
            go.SetActive(false);
        }

    }

    void SelectOk(GameObject go)
    {
        // OK does nothing until a cell has been picked. It also returns without closing when
        // Util.CheckSpiritEnoughStash(false) returns false.
        if(selectRealIndex != -1)
        {
            if (Util.CheckSpiritEnoughStash(false) == false) return;
            
            if (selectCallback != null)
            {
                selectCallback((int)rewardSpiritList[Mathf.Abs(selectRealIndex)].Value);
            }

            CloseClick();
        }
    }
}
