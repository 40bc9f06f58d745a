/*
 * Displays a character's equipment-advancement panel. Init builds six equipment slots under the
 * grid and hides their highlight parts. SetData then fills every slot, looks up the next equipment
 * grade, and writes coloured status and description text. The same CharacterAdvenceInfoScript used
 * by the result panel is filled at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using WELVAVEX;

/// <summary>
/// 케릭터 인포 등급표시
/// </summary>
public class CharacterInfoAdvenceInfoPanel : BasePanel
{
    public UIGrid grid;
    public GameObject itemPrefab;

    /// <summary>
    /// Slots are keyed 1 to 6, and each key is passed to its slot as the slot index.
    /// </summary>
    private Dictionary<int, CharacterInfoEquipmentItem> equipmentItem = new Dictionary<int, CharacterInfoEquipmentItem>();

    public UILabel stateLabel;
    public UILabel descLabel;

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        {// 초기화
            // This block must run once per panel instance, because a second Init would add keys 1
            // to 6 again and Dictionary.Add throws on duplicate keys.
            GameObject item = NGUITools.AddChild(grid.gameObject, itemPrefab);
            equipmentItem.Add(1, item.GetComponent<CharacterInfoEquipmentItem>());

            item = NGUITools.AddChild(grid.gameObject, itemPrefab);
            equipmentItem.Add(2, item.GetComponent<CharacterInfoEquipmentItem>());

            item = NGUITools.AddChild(grid.gameObject, itemPrefab);
            equipmentItem.Add(3, item.GetComponent<CharacterInfoEquipmentItem>());

            item = NGUITools.AddChild(grid.gameObject, itemPrefab);
            equipmentItem.Add(4, item.GetComponent<CharacterInfoEquipmentItem>());

            item = NGUITools.AddChild(grid.gameObject, itemPrefab);
            equipmentItem.Add(5, item.GetComponent<CharacterInfoEquipmentItem>());

            item = NGUITools.AddChild(grid.gameObject, itemPrefab);
            equipmentItem.Add(6, item.GetComponent<CharacterInfoEquipmentItem>());


            foreach(KeyValuePair<int, CharacterInfoEquipmentItem> pair in equipmentItem)
            {
                // Each slot starts with its TopSprite and selection effect hidden.
                pair.Value.transform.FindChild("TopSprite").gameObject.SetActive(false);
                equipmentItem[pair.Key].transform.FindChild("PlusGroup/eff_UI_selection_produce").gameObject.SetActive(false);
            }
        }


        // relayValue must be an object[] holding the property at index 0 and the character at
        // index 1.
        object[] dataArray = data.relayValue as object[];


        SetData((LDCharacterProperty)dataArray[0], (WELVAVEX.Character)dataArray[1]);
    }

    /// <summary>
    /// 자료셋
    /// </summary>
    public void SetData(LDCharacterProperty charProperty, WELVAVEX.Character charInfo)
    {

        foreach(KeyValuePair<int, CharacterInfoEquipmentItem> pair in equipmentItem)
        {
            pair.Value.Set(charProperty, charInfo, pair.Key, true);
        }

        // itemAdvance + 1 selects the grade after the current one. For example, with itemAdvance 2
        // the grade-3 row is read, and its BGColor picks the colour for both labels.
        RowDataContainer.Equipment_Grade.DataSegment gradeInfo = TableManager.GetEquipmentGradeByGrade(charInfo.itemAdvance + 1);
        RowDataContainer.LDColor.DataSegment gradeColorInfo = TableManager.GetLDColorByID(gradeInfo.BGColor);

        stateLabel.color = Util.GetLDColor(gradeColorInfo);
        // The last two format arguments are a count from Util for the character's evolution group
        // and the constant 6, which matches the six slots built in Init.
        stateLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode("Hero_UI_93", false), gradeInfo.GradeText, gradeInfo.GradeText2, Util.GetEquipmentEvolutionStateCount(charProperty.Evolution_Group_Index, 3).ToString(), 6.ToString());
        // The trailing [-] is the NGUI tag that ends a colour run, so it closes the colour placed
        // before GradeText and both grade texts appear tinted.
        descLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode("Hero_UI_92", false), Variable.GetString(Util.GetNGUILabelColorByLDColorData(gradeColorInfo),gradeInfo.GradeText), gradeInfo.GradeText2 + "[-]");

        gameObject.GetComponent<CharacterAdvenceInfoScript>().SetData(charProperty,charInfo);
    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }
}
