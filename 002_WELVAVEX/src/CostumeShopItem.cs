/*
 * Fills one costume shop entry from a CharacterCostume row. Set stores the row, looks up the
 * character row for the costume's Evolution_Group_Index, and pushes the tag, icons and names into
 * the serialized NGUI widgets. The static SetCostueLabel picks the corner tag from the player's
 * costume state held by NetdataManager, or otherwise from the row's own Costume_label, and works
 * on any sprite and label pair passed in. The whole item is dimmed when the player does not own
 * the character.
 */
using UnityEngine;

/// <summary>
/// 코스튬 상점 item.
/// </summary>
public class CostumeShopItem : BaseUIObject
{
    /// <summary>
    /// 코스튬라벨 스프라이트.
    /// </summary>
    public UISprite costumeLabelSprite;
    /// <summary>
    /// 코스튬라벨.
    /// </summary>
    public UILabel costumeLabel;
    /// <summary>
    /// 캐릭터아이콘.
    /// </summary>
    public UISprite charIcon;
    /// <summary>
    /// 등급아이콘.
    /// </summary>
    public UISprite gradeIcon;
    /// <summary>
    /// 캐릭터이름.
    /// </summary>
    public UILabel charName;
    /// <summary>
    /// 코스튬이름.
    /// </summary>
    public UILabel costumeName;

    /// <summary>
    /// 코스튬정보.
    /// </summary>
    [HideInInspector]
    public RowDataContainer.CharacterCostume.DataSegment costume;

    /// <summary>
    /// 코스튬 Set 지정 및 세팅.
    /// </summary>
    /// <param name="costume">코스튬</param>
    public void Set(RowDataContainer.CharacterCostume.DataSegment costume)
    {
        this.costume = costume;

        // charData supplies only ClassName below, and it is looked up by the costume's evolution
        // group rather than by a character index.
        RowDataContainer.Char_List.DataSegment charData = TableManager.GetChar_ListByCharGroupIndex(costume.Evolution_Group_Index);

        SetCostueLabel(costumeLabelSprite, costumeLabel, costume);
        Singleton<GameManager>.instance.UIManager.SetIcon(charIcon, costume.CharacterIcon_Sq);
        CharacterInfoCostumeListItem.SetCostumeGradeSprite(gradeIcon, costume.Costume_grade);
        charName.text = charData.ClassName;
        costumeName.text = costume.Costume_Name;
        // The gray-scale flag is the negation of ownership, so an owned character shows in full
        // color and an unowned one is grayed across the whole transform.
        Singleton<GameManager>.instance.UIManager.SetGrayScale(transform, !Singleton<GameManager>.instance.NetdataManager.IsHasCharacter(costume.Evolution_Group_Index));
    }

    /// <summary>
    /// 가지고 있는지에 따라서 라벨처리.
    /// </summary>
    /// <param name="sprite">스프라이트</param>
    /// <param name="label">라벨</param>
    /// <param name="costume">코스튬</param>
    public static void SetCostueLabel(UISprite sprite, UILabel label, RowDataContainer.CharacterCostume.DataSegment costume)
    {
        // Any state from 1 through 4 takes this branch: the tag shows the icon_cos_tag sprite with
        // the Costume_UI_21 text, and the table's Costume_label is ignored. Each comparison
        // queries NetdataManager again with the same arguments.
        if (Singleton<GameManager>.instance.NetdataManager.GetCostumeState(costume.Evolution_Group_Index, costume.CostumeID) == 1 ||
            Singleton<GameManager>.instance.NetdataManager.GetCostumeState(costume.Evolution_Group_Index, costume.CostumeID) == 2 ||
            Singleton<GameManager>.instance.NetdataManager.GetCostumeState(costume.Evolution_Group_Index, costume.CostumeID) == 3 ||
            Singleton<GameManager>.instance.NetdataManager.GetCostumeState(costume.Evolution_Group_Index, costume.CostumeID) == 4)
        {
            sprite.gameObject.SetActive(true);
            label.gameObject.SetActive(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_cos_tag");
            label.text = TableManager.ParseUICode("Costume_UI_21", true);
            return;
        }
        else
        {
            // Outside those states the tag is visible only when Costume_label is nonzero, so label
            // 0 hides both widgets. A nonzero value other than 1 to 4 leaves them visible with
            // whatever sprite and text they already held.
            sprite.gameObject.SetActive(!(0 == costume.Costume_label));
            label.gameObject.SetActive(!(0 == costume.Costume_label));
            // Labels 1 and 2 share the gift tag sprite and labels 3 and 4 share the flat tag
            // sprite. Each label has its own UI string code.
            switch (costume.Costume_label)
            {
                case 1:
                    Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_gift_tag");
                    label.text = TableManager.ParseUICode("Costume_UI_14", true);
                    break;
                case 2:
                    Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_gift_tag");
                    label.text = TableManager.ParseUICode("Costume_UI_15", true);
                    break;
                case 3:
                    Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_flat_tag");
                    label.text = TableManager.ParseUICode("Costume_UI_16", true);
                    break;
                case 4:
                    Singleton<GameManager>.instance.UIManager.SetIcon(sprite, "icon_flat_tag");
                    label.text = TableManager.ParseUICode("Costume_UI_17", true);
                    break;
            }
        }
    }

}
