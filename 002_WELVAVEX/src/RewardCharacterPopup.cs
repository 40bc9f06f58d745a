/*
 * Fills a popup describing an attendance reward that grants a character. Init takes the reward
 * from the relay data and then calls ShowPanel, so ShowPanel relies on Init having run. The
 * reward's value is used in two ways. It is the currency id for the name and icon. It is also the
 * character id whose property record supplies the attribute, hero type, position, explanation and
 * story.
 */
using UnityEngine;
using WELVAVEX;

public class RewardCharacterPopup : BasePanel
{
    public UILabel nameLabel;

    public UILabel dayCountLabel;
    
    public UISprite iconSprite;
    public UILabel countLabel;

    public UISprite attIconSprite;
    public UILabel attLabel;

    public UISprite heroTypeIconSprite;
    public UILabel heroTypeLabel;

    public UISprite posTypeIconSprite;
    public UILabel posTypeLabel;

    public UILabel explainTitleLabel;
    public UILabel explainLabel;

    public UILabel storyTitleLabel;
    public UILabel storyLabel;

    private WELVAVEX.Event.Reward reward;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // The relay value must be a WELVAVEX.Event.Reward; a non-null value of another type makes
        // this cast throw.
        reward = (WELVAVEX.Event.Reward)data.relayValue;

        ShowPanel();
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    public void ShowPanel()
	{
        nameLabel.text = Util.GetCurrencyName(reward.type, reward.value);
        // The day count comes from the event manager's attendance day for this reward and fills
        // the Event_UI_19 format.
        dayCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_19", false), GameManager.instance.EventManager.GetAttendanceRewardDay(reward).ToString());

        GameManager.instance.UIManager.SetIcon(this.iconSprite, Util.GetCurrencyIconSpriteName(reward.type, reward.value, ICON_SPRITE_SIZE.SMALL_SPRITE));
        // The count line uses the currency name for value 0 as a generic label, followed by the
        // count and the Event_UI_20 suffix.
        countLabel.text = Util.GetCurrencyName(reward.type, 0) + " " + reward.count + TableManager.ParseUICode("Event_UI_20");

        // The attribute, hero and position fields are numeric codes, cast to their enums before
        // icons and texts are picked.
        LDCharacterProperty character_Property = new LDCharacterProperty(reward.value);
        GameManager.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)character_Property.Attribute));
        attLabel.text = Util.GetAttriduteString((ATTRIBUTE)character_Property.Attribute);

        GameManager.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)character_Property.Hero));
        heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)character_Property.Hero);

        GameManager.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)character_Property.Position));
        posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)character_Property.Position);

        explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49");
        explainLabel.text = character_Property.Type_Explain;

        storyTitleLabel.text = TableManager.ParseUICode("Common_UI_16");
        storyLabel.text = character_Property.Character_Story;
    }

    /// <summary>
    /// Unlike OnEscape, which goes through CloseClick, this hides the panel by its id through
    /// UIManager.
    /// </summary>
    public void SelectClose()
    {
        GameManager.instance.UIManager.HidePanel(UI_PANEL.REWARD_CHARACTER_POPUP);
    }
}
