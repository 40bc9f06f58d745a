/*
 * Base class for the character info panel's tabs. Set copies the panel's property, character, list
 * data and current tab into protected fields, then titles the tab from the current tab. If the
 * character info panel is not open, Set returns early and leaves those fields as they were.
 * Subclasses call base.Set first and then read the fields. Init is an empty hook that subclasses
 * can override.
 */
using WELVAVEX;

public class CharacterInfoTabBase : BaseUIObject
{
    public UILabel titleLabel;

    protected CharacterInfoPanel characterInfoPanel;
    protected LDCharacterProperty charProperty;
    protected global::WELVAVEX.Character charInfo;
    protected RowDataContainer.Char_List.DataSegment charListData;

    public virtual void Init()
    {

    }

    public virtual void Set()
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL) == null)
        {
            return;
        }

        // Each field is a reference taken from the open CharacterInfoPanel; subclasses read these
        // instead of querying the panel themselves.
        characterInfoPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>();
        charProperty = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().charProperty;
        charInfo = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().charInfo;
        charListData = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().charListData;

        // A tab value with no case here leaves the title text unchanged.
        switch (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL).GetComponent<CharacterInfoPanel>().curTab)
        {
            case CharacterInfoPanel.TAB.CHARACTER:
                titleLabel.text = TableManager.ParseUICode("Hero_UI_5");
                break;
            case CharacterInfoPanel.TAB.EQUIPMENT:
                titleLabel.text = TableManager.ParseUICode("Event_UI_30");
                break;
            case CharacterInfoPanel.TAB.SKILL:
                titleLabel.text = TableManager.ParseUICode("Hero_UI_75");
                break;
            case CharacterInfoPanel.TAB.SPIRIT:
                titleLabel.text = TableManager.ParseUICode("Main_UI_11");
                break;
            case CharacterInfoPanel.TAB.JEWEL:
                titleLabel.text = TableManager.ParseUICode("Hero_UI_14");
                break;
            case CharacterInfoPanel.TAB.COSTUME:
                titleLabel.text = TableManager.ParseUICode("Costume_UI_01");
                break;
        }

        // If the 3D model shows a costume other than the property's CostumeID, the model is
        // rebuilt with costume 0.
        if (charProperty.CostumeID != characterInfoPanel.common3dChar.charData.CostumeID)
        {
            characterInfoPanel.Set3DCharacter(0);
        }
    }
}
