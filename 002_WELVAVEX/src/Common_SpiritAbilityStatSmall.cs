/*
 * Fills one awakening-ability line of a spirit. If the slot index lies beyond the spirit's
 * Awake_Slot count, both groups stay hidden. If no option is stored for the slot, the empty group
 * shows; otherwise the grade icon and ability text for that option index appear.
 */
using UnityEngine;
using AssemblyCSharp;

public class Common_SpiritAbilityStatSmall : BaseUIObject
{
    public GameObject StatGroup;
    public GameObject EmptyGroup;
    private WELVAVEX.Spirit spiritInfo;
    private int slotIdx;
    
    public void Set(WELVAVEX.Spirit _spiritInfo, int _slotIdx)
    {
        spiritInfo = _spiritInfo;
        slotIdx = _slotIdx;
        StatGroup.SetActive(false);
        EmptyGroup.SetActive(false);
        
        var temp = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);
        // Slots are zero-based: with Awake_Slot 3, indexes 0 to 2 are drawn and index 3 returns
        // with both groups hidden.
        if (temp.Awake_Slot - 1 < slotIdx)
            return;
        
        // A stored option of 0 counts as empty, as does an option list too short to reach the
        // slot.
        if (spiritInfo.option.Count <= slotIdx || spiritInfo.option[slotIdx] == 0)
        {
            EmptyGroup.SetActive(true);
        }
        else
        {
            StatGroup.SetActive(true);
            
            UISprite iconSprite = StatGroup.transform.Find("Icon").GetComponent<UISprite>();
            UILabel statLabel = StatGroup.transform.Find("Label").GetComponent<UILabel>();
            var data = TableManager.GetSpiritAwakenAbilityByIndex(spiritInfo.option[slotIdx]);
            GameManager.instance.UIManager.SetIcon(iconSprite, Util.GetSpiritAwakeGradeIcon(data.Awaken_Grade));
            
            statLabel.text = Util.GetSpiritDataAbilityString(data.Awaken_Ability, data.Index);
        }
    }
}
