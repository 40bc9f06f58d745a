/*
 * Draws one awakening slot of a spirit in one of three states. The slot is locked when its index
 * is at or past the spirit's Awake_Slot count. It is empty, with an add button, when no option is
 * stored, and filled with the grade icon and ability text otherwise. The add button and the select
 * button both raise SpiritAwakePanelSelectSlot with the slot number.
 */
using UnityEngine;
using AssemblyCSharp;
using TextInterpretor;

public class Common_SpiritAwakeSlotSimple : BaseUIObject
{
    public GameObject SelectGroup;
    public GameObject EmptyGroup;
    public GameObject UnAbleGroup;
    public GameObject CheckGroup;
    
    private WELVAVEX.Spirit spiritInfo;
    private int slotNum;
    
    public void Set(WELVAVEX.Spirit _spiritInfo, int _slotNum)
    {
        spiritInfo = _spiritInfo;
        slotNum = _slotNum;
        SelectGroup.SetActive(false);
        EmptyGroup.SetActive(false);
        UnAbleGroup.SetActive(false);
        CheckGroup.SetActive(false);
        
        var spiritData = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);
        if (spiritData.Awake_Slot - 1 < slotNum)
        {
            UnAbleGroup.SetActive(true);
            // The locked text formats a UI string with the grade label for slotNum + 2, so slot 1
            // asks for the label of 3.
            UnAbleGroup.transform.Find("Label").GetComponent<UILabel>().text
                = LDStringParser.Format(TableManager.ParseUICode("Spirit_UI_38", false), Util.GetSpiritGradeLabel2(slotNum + 2));
        }
        else if (spiritInfo.option.Count <= slotNum || spiritInfo.option[slotNum] == 0)
        {
            EmptyGroup.SetActive(true);
            UIEventListener.Get(EmptyGroup.transform.Find("AddButton").gameObject).onClick = AddClick;
        }
        else
        {
            SelectGroup.SetActive(true);
            // The filled slot's button also uses AddClick, so both states send the same event.
            UIEventListener.Get(SelectGroup.transform.Find("SelectButton").gameObject).onClick = AddClick;
            
            UISprite iconSprite = SelectGroup.transform.Find("GradeIcon").GetComponent<UISprite>();
            UILabel statLabel = SelectGroup.transform.Find("AbilityLabel").GetComponent<UILabel>();
            var data = TableManager.GetSpiritAwakenAbilityByIndex(spiritInfo.option[slotNum]);
            GameManager.instance.UIManager.SetIcon(iconSprite, Util.GetSpiritAwakeGradeIcon(data.Awaken_Grade, 1));
            
            statLabel.text = Util.GetSpiritDataAbilityString(data.Awaken_Ability, data.Index);
        }
    }

    void SelectClick(GameObject go)
    {
        EventListener.TriggerEvent("SpiritAwakePanelSelectSlot", slotNum);
    }
    
    void AddClick(GameObject go)
    {
        EventListener.TriggerEvent("SpiritAwakePanelSelectSlot", slotNum);
    }
}
