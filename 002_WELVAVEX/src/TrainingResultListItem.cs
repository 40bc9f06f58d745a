/*
 * Fills one row of the training result with the character's icon, name, gained exp, and the level
 * change from the cached level to the returned level. A level-up mark is shown when the two levels
 * differ. A max label is shown when the cached level equals the account's character level limit
 * and the cached exp equals the next level's AccEXP.
 */
using WELVAVEX;
using LDSystem;
using TextInterpretor;
using UnityEngine;

public class TrainingResultListItem : MonoBehaviour
{
    public UISprite characterIcon;
    public GameObject levelUpSprite;
    public UILabel characterNameLabel;
    public UILabel expLabel;
    public UILabel levelLabel;
    public GameObject levelMaxLabel;

    /// <summary>
    /// Hides both markers first, so Set shows only the ones this row's data calls for.
    /// </summary>
    void Init()
    {
        levelUpSprite.SetActive(false);
        levelMaxLabel.SetActive(false);
    }

    public void Set(EFTrainGainExp.Ack.Character charData)
    {
        Init();

        Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.charGrp);
        LDCharacterProperty charProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade, charInfo.costume.id);

        {
            Singleton<GameManager>.instance.UIManager.SetIcon(characterIcon, charProperty.CharacterIcon_Sq);
            characterNameLabel.text = Util.GetCharacterName(charProperty);
            expLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_23", false), new object[] { charData.gainExp.ToString() });
            // The first value is the level cached on the local Character and the second is the
            // level in the response. The level-up mark below compares these same two values.
            levelLabel.text = LDStringParser.Format(TableManager.ParseUICode("Training_UI_24", false), new object[] { charInfo.level.ToString(), charData.level.ToString() });

            if (charData.level != charInfo.level)
                levelUpSprite.SetActive(true);
        }

        // Looks up the exp row for the level after the cached one. If there is no such row, the
        // max label stays hidden.
        RowDataContainer.Char_EXP.DataSegment charExpData = TableManager.GetCharExpData(charProperty.EXPGroup, charInfo.level + 1);

        if (charExpData != null && charInfo.level == TableManager.GetAccountLevelByLevel(Singleton<GameManager>.instance.NetdataManager.GetAccLevel()).Character_Level_Limit
            && charExpData.AccEXP == charInfo.exp)
        {
            levelMaxLabel.SetActive(true);
            levelMaxLabel.GetComponent<UILabel>().text = TableManager.ParseUICode("Training_UI_34", true);
        }

    }
}
