/*
 * Configures one row of the jump list. A null goods gives the "no jump" row, a goods gives a row
 * for that jump, and SetNoneJumpItem gives a label for a locked step. Each case sets the
 * GameObject name: "00000", the ID padded to five digits, or "99999". A goods row whose ID exceeds
 * the allowed maximum level is struck through.
 */
using UnityEngine;

public class ImmortalJumpItem : MonoBehaviour {

    public UILabel label;
    public UISprite bgSprite;

    [HideInInspector]
    public RowDataContainer.Goods.DataSegment goodsData;

    public void SetJumpItem(RowDataContainer.Goods.DataSegment _goodsData)
    {
        goodsData = _goodsData;
        bgSprite.gameObject.SetActive(false);

        if (goodsData == null)
        {
            name = "00000";
            label.text = TableManager.ParseUICode("Immortal_UI_21",true);
        }
        else
        {
            // For example, ID 7 becomes "00007".
            name = goodsData.ID.ToString("00000");

            label.text = TextInterpretor.LDStringParser.Format(
                TableManager.ParseUICode("Immortal_UI_34", false),
                new object[] { goodsData.ID.ToString() });

            // The allowed maximum comes from the stage order of the last selected dungeon stage.
            int maxJumpLevel = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder;

            if (Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(maxJumpLevel) <
                goodsData.ID)
            {
                // [s]...[/s] is NGUI strikethrough markup.
                label.text = "[s]" + label.text + "[/s]";
            }
        }
    }

    public void SetNoneJumpItem(int Step)
    {
        bgSprite.gameObject.SetActive(false);
        name = "99999";
        label.text = "(" + TextInterpretor.LDStringParser.Format(
            TableManager.ParseUICode("Immortal_UI_35", false),
            new object[] { Step.ToString() }) + ")";
    }
}
