/*
 * Shows a spirit as a list card: grade background and icon, thumbnail, name, main and sub stats,
 * and up to four awakening slots. It can show either an owned Spirit or a reward table row. Each
 * SetData first hides the four slots, then shows as many as the grade's Awake_Slot. ChangeState
 * separately toggles the selection frame and check mark, and currentState records the last state
 * applied.
 */
using WELVAVEX;
using RowDataContainer;
using Spirit = WELVAVEX.Spirit;

public class Common_SpiritSimple : UnityEngine.MonoBehaviour
{
    public UISprite selectSquare;
    public UISprite selectCheck;
    public UISprite gradeBackSprite;
    public UISprite gradeIconSprite;
    public UILabel levelLabel;
    public UISprite iconSprite;
    public UISprite nameBackSprite;
    public UILabel nameLabel;

    public UILabel mainStatLabel;

    public UILabel subStatLabel;

    public UIGrid abilityGrid;

    [UnityEngine.HideInInspector]
    public Spirit spiritInfo;
    [UnityEngine.HideInInspector]
    public RowDataContainer.Spirit.DataSegment spiritData;

    [UnityEngine.HideInInspector]
    public State currentState;

    public enum State
    {
        NONE,
        SELECTED,
        CHECK,
        SELECTABLE,
    }

    /// <summary>
    /// abilityGrid must hold children named "0" to "3". All four are hidden so that a card reused
    /// for a lower grade shows no stale slots.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            abilityGrid.transform.Find(i.ToString()).gameObject.SetActive(false);
        }
    }

    public void SetData(Spirit spiritInfo)
    {
        this.spiritInfo = spiritInfo;

        spiritData = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);

        Init();

        if(spiritData != null)
        {
            gradeBackSprite.spriteName = GetBackSpriteName(spiritData.Grade);
            gradeIconSprite.spriteName = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            levelLabel.text = "Lv." + spiritInfo.level.ToString();
            Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
            nameBackSprite.color = Util.GetSpiritNameBackColor(spiritData.Grade);

            nameLabel.text = spiritData.Name;
            nameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);

            mainStatLabel.text = Util.GetSpiritDataMainString(spiritData.Main_Status, spiritInfo.group, spiritInfo.grade, spiritInfo.level);

            subStatLabel.text = Util.GetSpiritDataSubString(spiritData.Sub_Status, spiritInfo.group, spiritInfo.grade);
            
            // Awake_Slot must not exceed 4. Slot i gets the grade-0 icon when the spirit has no
            // option at i or the option is 0; otherwise it gets the icon for that awakening
            // ability's grade. For example, Awake_Slot 3 with options [5, 0] shows ability 5's
            // grade icon, then two grade-0 icons, and slot 3 stays hidden.
            for (int i = 0; i < spiritData.Awake_Slot; i++)
            {
                abilityGrid.transform.Find(i.ToString()).gameObject.SetActive(true);
                UISprite abilitySprite = abilityGrid.transform.Find(i.ToString()).GetComponent<UISprite>();
                if (spiritInfo.option.Count > i)
                {
                    if (spiritInfo.option[i] == 0)
                    {
                        Singleton<GameManager>.instance.UIManager.SetIcon(abilitySprite, Util.GetSpiritAwakeGradeIcon(0));
                    }
                    else 
                    {
                        SpiritAwakenAbility.DataSegment data = TableManager.GetSpiritAwakenAbilityByIndex(spiritInfo.option[i]);
                        Singleton<GameManager>.instance.UIManager.SetIcon(abilitySprite, Util.GetSpiritAwakeGradeIcon(data.Awaken_Grade));
                    }
                }
                else
                {
                    Singleton<GameManager>.instance.UIManager.SetIcon(abilitySprite, Util.GetSpiritAwakeGradeIcon(0));
                }
            }
        }
    }

    /// <summary>
    /// Looks the spirit up by the reward's Value as a table index. It leaves the level blank, shows
    /// the main stat at level 1 and gives every open slot the grade-0 icon.
    /// </summary>
    public void SetData(Reward_Spirit.DataSegment rewardSpiritData)
    {
        spiritInfo = null;
        spiritData = TableManager.GetSpiritByIndex(rewardSpiritData.Value);

        Init();

        if (spiritData != null)
        {
            gradeBackSprite.spriteName = GetBackSpriteName(spiritData.Grade);
            gradeIconSprite.spriteName = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            levelLabel.text = string.Empty;
            Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
            nameBackSprite.color = Util.GetSpiritNameBackColor(spiritData.Grade);

            nameLabel.text = spiritData.Name;
            nameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);

            mainStatLabel.text = Util.GetSpiritDataMainString(spiritData.Main_Status, spiritData.Spirit_Group, spiritData.Grade, 1);

            subStatLabel.text = Util.GetSpiritDataSubString(spiritData.Sub_Status, spiritData.Spirit_Group, spiritData.Grade);

            for (int i = 0; i < spiritData.Awake_Slot; i++)
            {
                abilityGrid.transform.Find(i.ToString()).gameObject.SetActive(true);
                UISprite abilitySprite = abilityGrid.transform.Find(i.ToString()).GetComponent<UISprite>();

                Singleton<GameManager>.instance.UIManager.SetIcon(abilitySprite, Util.GetSpiritAwakeGradeIcon(0));
            }
        }
    }

    /// <summary>
    /// Fills the card first and then applies the selection state.
    /// </summary>
    public void SetData(Spirit spiritInfo, State state, bool isRecommandCheck = false)
    {
        SetData(spiritInfo);
        ChangeState(state);
    }

    /// <summary>
    /// Both markers are hidden first. SELECTED shows only the frame, CHECK shows the frame and the
    /// check, and NONE and SELECTABLE show neither.
    /// </summary>
    public void ChangeState(State state)
    {
        selectSquare.gameObject.SetActive(false);
        selectCheck.gameObject.SetActive(false);
        switch (state)
        {
            case State.NONE:
                currentState = State.NONE;
                break;
            case State.SELECTED:
                currentState = State.SELECTED;
                selectSquare.gameObject.SetActive(true);
                selectCheck.gameObject.SetActive(false);
                break;
            case State.SELECTABLE:
                currentState = State.SELECTABLE;
                break;
            case State.CHECK:
                currentState = State.CHECK;
                selectSquare.gameObject.SetActive(true);
                selectCheck.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Grade 1 maps to the _05 sprite, down to grade 5 at _01; any other grade gives an empty name.
    /// </summary>
    public string GetBackSpriteName(int grade)
    {
        switch (grade)
        {
            case 1:
                return "sp_bg_scrollvew_05";
            case 2:
                return "sp_bg_scrollvew_04";
            case 3:
                return "sp_bg_scrollvew_03";
            case 4:
                return "sp_bg_scrollvew_02";
            case 5:
                return "sp_bg_scrollvew_01";
        }

        return string.Empty;
    }

    /// <summary>
    /// Title sprite names follow the same reversed grade order; any other grade gives an empty
    /// name.
    /// </summary>
    public string GetGradeBackSpriteName(int grade)
    {
        switch (grade)
        {
            case 1:
                return "sp_bg_scrolltitle_05";
            case 2:
                return "sp_bg_scrolltitle_04";
            case 3:
                return "sp_bg_scrolltitle_03";
            case 4:
                return "sp_bg_scrolltitle_02";
            case 5:
                return "sp_bg_scrolltitle_01";
        }

        return string.Empty;
    }
}
