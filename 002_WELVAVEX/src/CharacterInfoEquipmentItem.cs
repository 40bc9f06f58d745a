/*
 * Shows one equipment slot of a hero: its icon, grade colours and line style, and whether the slot
 * is locked, upgradable or complete. Set fetches the slot's equip record and evolution state. For
 * an incomplete slot it briefly raises the record's grade to read the grade tables, then restores
 * it. It then toggles the plus, lock and advance indicators and tints the icon. partType is kept
 * for GetPartType, and StartSelectSpark replays the tweens on a spark sprite that Start hides.
 */
using UnityEngine;

public class CharacterInfoEquipmentItem : BaseUIObject
{
    public UISprite background = null;
    public UISprite circelBackground = null;
    public UISprite icon = null;
    public LDAdvence advence = null;
    public GameObject plusGroup = null;
    public UISprite plusSprite = null;
    public GameObject lockGroup = null;
    public UILabel lockLevelLabel = null;
    public UISprite selectSparkSprite = null;
    public GameObject advanceAbleGroup = null;

    [HideInInspector]
    public WELVAVEX.Character.Equip equipInfo = null;
    [HideInInspector]
    public int partType = 0;
    [HideInInspector]
    int equipmentEvolutionState = 0;

    ///////////////////////////////////////////////////////////////////////

    public override void Start()
    {
        base.Start();

        // The spark starts invisible, so it shows only while its tweens run.
        selectSparkSprite.alpha = 0.0f;
    }

    public void Set(LDCharacterProperty charProperty, WELVAVEX.Character charInfo, int partType, bool showState = true)
    {
        equipInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(charProperty.Evolution_Group_Index, partType);
        this.partType = partType;

        equipmentEvolutionState = Util.GetEquipmentEvolutionState(charInfo.charGrp, partType);

        // 장비의 성급은 장착, 분리 여부에 상관없이 +1 해줘야 함.

        if (equipmentEvolutionState != (int)EQUIP_EVOLUTION.COMPLETE)
            equipInfo.grade++;

        // For slots not yet complete the grade was raised by one just above, so dataGrade, its
        // colour and its line image describe the next grade. A complete slot uses its current
        // grade.
        RowDataContainer.Equipment_Improvement.DataSegment data = TableManager.GetEquipmentImprovement(charInfo.charGrp, partType, equipInfo.grade);
        RowDataContainer.Equipment_Grade.DataSegment dataGrade = TableManager.GetEquipmentGradeByGrade(equipInfo.grade);
        RowDataContainer.LDColor.DataSegment dataColor = TableManager.GetLDColorByID(dataGrade.BGColor);

        Singleton<GameManager>.instance.UIManager.SetIcon(icon, Util.GetCharEquipmentImage(charInfo.charGrp, partType));

        // One grade colour tints the frame, the circle at half alpha and the plus sprite.
        Color color = Util.GetLDColor(dataColor);
        background.color = color;
        circelBackground.color = color;
        circelBackground.alpha = 0.5f;
        plusSprite.color = color;

        advence.SetAdvence(dataGrade.LineImageType, (int)Advence.TYPE.NORMAL);

        // Undoes the raise above so equipInfo holds its stored grade again. This condition must
        // match the earlier one, and a throw between them would leave the grade raised.
        if (equipmentEvolutionState != (int)EQUIP_EVOLUTION.COMPLETE)
            equipInfo.grade--;

        // The advance marker depends only on the hero group, not on this slot.
        advanceAbleGroup.SetActive(Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(charInfo.charGrp));

        if (showState)
        {
            plusGroup.SetActive(equipmentEvolutionState == (int)EQUIP_EVOLUTION.ENABLE_EVOLUCHON);
            lockGroup.SetActive(equipmentEvolutionState == (int)EQUIP_EVOLUTION.NON_OPEN);

            switch (equipmentEvolutionState)
            {
                case (int)EQUIP_EVOLUTION.NON_OPEN:
                    icon.color = Color.black;
                    // A locked slot looks up the improvement row at the restored grade and shows
                    // its CharLevel, for example "Lv.30".
                    data = TableManager.GetEquipmentImprovement(charInfo.charGrp, partType, equipInfo.grade);
                    lockLevelLabel.text = "Lv." + data.CharLevel;
                    break;
                case (int)EQUIP_EVOLUTION.ENABLE_EVOLUCHON:
                    icon.color = Color.black;
                    break;
                case (int)EQUIP_EVOLUTION.LACK_MONEY:
                    icon.color = Color.black;
                    break;
                case (int)EQUIP_EVOLUTION.COMPLETE:
                    icon.color = Color.white;
                    break;
            }
        }
        else
        {
            // Without state display no plus shows and the icon is always white. A locked slot
            // keeps its lock icon but with an empty level text.
            plusGroup.SetActive(false);
            lockGroup.SetActive(equipmentEvolutionState == (int)EQUIP_EVOLUTION.NON_OPEN);
            icon.color = Color.white;

            if (equipmentEvolutionState == (int)EQUIP_EVOLUTION.NON_OPEN)
                lockLevelLabel.text = string.Empty;
        }
    }

    public int GetPartType()
    {
        return partType;
    }

    public void SetSelectEff(bool IsActive)
    {

    }

    public void StartSelectSpark()
    {
        // Every tweener on the spark is rewound before playing, so repeated calls restart the
        // flash from its first frame.
        UITweener[] tweeners = selectSparkSprite.GetComponents<UITweener>();
        foreach (UITweener tweener in tweeners)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }
}
