/*
 * Renders a spirit's small icon (grade background, grade icon, thumbnail and a bare level number)
 * and its selection markers. Other panels instantiate it and may overwrite levelLabel afterwards.
 */
using WELVAVEX;
using RowDataContainer;
using Spirit = WELVAVEX.Spirit;

public class Common_SpiritSmall : UnityEngine.MonoBehaviour
{
    public UISprite backSprite;
    public UISprite gradeIconSprite;
    public UISprite iconSprite;
    public UILabel levelLabel;

    public UISprite selectSquare;
    public UISprite selectCheck;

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

    void Init()
    {
        selectSquare.gameObject.SetActive(false);
        selectCheck.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the spirit and draws it at its own group, grade and level.
    /// </summary>
    public void SetData(Spirit spiritInfo)
    {
        this.spiritInfo = spiritInfo;
        SetData(spiritInfo.group, spiritInfo.grade, spiritInfo.level);
    }

    /// <summary>
    /// Used directly for table-only previews. It does not touch spiritInfo, so that field keeps
    /// whatever an earlier call stored. Init hides both markers on every call, while currentState
    /// keeps its last value. When the table has no row, the sprites and label are left unchanged.
    /// </summary>
    public void SetData(int group, int grade, int level)
    {
        Init();

        spiritData = TableManager.GetSpiritByGroup_Grade(group, grade);

        if (spiritData != null)
        {
            backSprite.spriteName = GetBackSpriteName(spiritData.Grade);
            gradeIconSprite.spriteName = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
            levelLabel.text = level.ToString();
        }
    }

    public void SetData(Spirit spiritInfo, State state, bool isRecommandCheck = false)
    {
        SetData(spiritInfo);
        ChangeState(state);
    }

    /// <summary>
    /// Both markers are hidden first. SELECTED shows the frame, CHECK shows the frame and the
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
    /// Grade 1 uses the _05 background, down to grade 5 at _01; any other grade gives an empty
    /// name.
    /// </summary>
    public string GetBackSpriteName(int grade)
    {
        switch (grade)
        {
            case 1:
                return "sp_bg_small_05";
            case 2:
                return "sp_bg_small_04";
            case 3:
                return "sp_bg_small_03";
            case 4:
                return "sp_bg_small_02";
            case 5:
                return "sp_bg_small_01";
        }

        return string.Empty;
    }
}
