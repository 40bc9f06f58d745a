/*
 * Shows a large spirit card with a front face (grade background, icon, level, name and
 * description) and a back face, and flips between them with the two TweenScale components. SetData
 * looks up the table row by group and grade and fills the front. If the row is missing, SetData
 * returns after Init, so the front is shown but not filled. ShowFrontWithAni,
 * StartCardRotationDirection and EndCardRotationDirection run the flip, while ShowFrontBack and
 * SetEmptySpirit switch faces at once. ShowBackEff adds a grade-tiered effect under BackEffRoot
 * and needs SetData to have found a row.
 */
using UnityEngine;
using AssemblyCSharp;

public class Common_SpiritBig : MonoBehaviour {

//                       Book옵션 - X축 뒤집기
    public GameObject frontGroup;
    public TweenScale frontTS;
    public UISprite backSprite;
    public UISprite gradeIconSprite;
    public UISprite iconSprite;
    public UILabel levelLabel;
    public UISprite nameBackSprite;
    public UILabel nameLabel;
    public UILabel descLabel;

    public GameObject backGroup;
    public GameObject backGroundOver;                                               //  재대입 연출이 있을때, 빈 응원단장 배경이 보여야 할 때 켜지는 효과
    public TweenScale backTS;

    public GameObject BackEffRoot;
    /// <summary>
    /// The three prefabs that ShowBackEff picks from by grade.
    /// </summary>
    public GameObject[] BackEff;
    
    [HideInInspector] public WELVAVEX.Spirit spiritInfo;
    /// <summary>
    /// Null when the group and grade lookup fails; ShowBackEff checks for this.
    /// </summary>
    [HideInInspector] public RowDataContainer.Spirit.DataSegment spiritData;

    /// <summary>
    /// Returns to the front face at full alpha and disables every tweener on both groups, so no
    /// flip from an earlier use keeps running.
    /// </summary>
    void Init() {
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;

        frontGroup.SetActive(true);
        backGroup.SetActive(false);

        foreach (var tw in frontGroup.GetComponents<UITweener>()) {
            tw.enabled = false;
        }
        foreach (var tw in backGroup.GetComponents<UITweener>()) {
            tw.enabled = false;
        }
    }

	public void SetData(WELVAVEX.Spirit spiritInfo)
    {
        Init();
        this.spiritInfo = spiritInfo;
        this.spiritData = TableManager.GetSpiritByGroup_Grade(spiritInfo.group, spiritInfo.grade);
        if (spiritData == null)
            return;

        backSprite.spriteName = GetBackSpriteName(spiritData.Grade);
        gradeIconSprite.spriteName = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
        levelLabel.text = spiritInfo.level.ToString();

        GameManager.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
        
        nameBackSprite.spriteName = GetNameBackSpriteName(spiritData.Grade);
        nameLabel.text = spiritData.Name;
        nameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);
        descLabel.text = spiritData.Description;
    }

    /// <summary>
    /// Grades 1 to 5 map to backgrounds in reverse order (grade 1 uses _05, grade 5 uses _01); any
    /// other grade gives an empty sprite name.
    /// </summary>
    public string GetBackSpriteName(int grade) {
        switch (grade) {
            case 1:
                return "sp_bg_big_05";
            case 2:
                return "sp_bg_big_04";
            case 3:
                return "sp_bg_big_03";
            case 4:
                return "sp_bg_big_02";
            case 5:
                return "sp_bg_big_01";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The same reverse mapping, applied to the name plate.
    /// </summary>
    public string GetNameBackSpriteName(int grade) {
        switch (grade) {
            case 1:
                return "sp_bg_title_05";
            case 2:
                return "sp_bg_title_04";
            case 3:
                return "sp_bg_title_03";
            case 4:
                return "sp_bg_title_02";
            case 5:
                return "sp_bg_title_01";
            default:
                return string.Empty;
        }
    }

    public void ShowFrontBack(bool isFront) {
        frontGroup.SetActive(isFront);
        backGroup.SetActive(!isFront);

        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;
    }
    /// <summary>
    /// Flips to the front. The back shrinks to 0.01 width over 0.2 s at once, then the front grows
    /// to full size after a 0.2 s delay, starting at alpha 0 and width 0.01. The returned total is
    /// 0.4 s.
    /// </summary>
    public float ShowFrontWithAni() {
        frontGroup.SetActive(true);
        backGroup.SetActive(true);

        frontTS.GetComponent<UIWidget>().alpha = 0;
        backTS.GetComponent<UIWidget>().alpha = 1;

        frontTS.transform.localScale = Variable.GetVector3(0.01f, 1f, 1f);
        backTS.transform.localScale = Variable.GetVector3(1f, 1f, 1f);

        frontTS.from = frontTS.transform.localScale;
        backTS.from = backTS.transform.localScale;

        frontTS.to = Variable.GetVector3(1f, 1f, 1f);
        backTS.to = Variable.GetVector3(0.01f, 1f, 1f);

        frontTS.duration = 0.2f;
        backTS.duration = 0.2f;

        frontTS.delay = 0.2f;
        backTS.delay = 0f;

        // After backTS.duration (0.2 s), once the back has collapsed, the front becomes visible
        // and the back group is hidden; the null check skips this if the card was destroyed first.
        GameManager.instance.timeModulator.CreateTimer((obj) => {
                if (backTS == null) return;
                frontTS.GetComponent<UIWidget>().alpha = 1;
                backGroup.SetActive(false);
            }, "DelayShowFrontWithAni", backTS.duration);

        // ResetToBeginning before PlayForward restarts each tween from the new from values, even
        // if it has run before.
        frontTS.ResetToBeginning();
        frontTS.PlayForward();
        backTS.ResetToBeginning();
        backTS.PlayForward();

        return frontTS.duration + backTS.duration;
    }

    /// <summary>
    /// Unlike ShowFrontWithAni, this replays every tweener on both groups as configured with both
    /// faces shown, and about 0.01 s later spawns the spirit-get effect on the parent.
    /// </summary>
    public void StartCardRotationDirection()
    {
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;

        frontGroup.SetActive(true);
        backGroup.SetActive(true);

        foreach (var tw in frontGroup.GetComponents<UITweener>())
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }
        foreach (var tw in backGroup.GetComponents<UITweener>())
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }

        GameManager.instance.timeModulator.CreateTimerToGroup((obj) => {
            if (this.transform != null)
            {
                UIDirectionManager.ShowSpiritGetEff(this.transform.parent.gameObject, 0, 0, 0);
            }
        }, "CommonSpiritBigEff", 0.01f);
    }
    /// <summary>
    /// Stops the rotation tweens, snaps both groups to unit scale and full alpha, and ends on the
    /// front face; both groups must carry a UIWidget.
    /// </summary>
    public void EndCardRotationDirection()
    {
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;

        foreach (var tw in frontGroup.GetComponents<UITweener>())
        {
            tw.enabled = false;
        }
        foreach (var tw in backGroup.GetComponents<UITweener>())
        {
            tw.enabled = false;
        }

        frontGroup.transform.localScale = Vector3.one;
        backGroup.transform.localScale = Vector3.one;
        frontGroup.GetComponent<UIWidget>().alpha = 1.0f;
        backGroup.GetComponent<UIWidget>().alpha = 1.0f;
        frontGroup.SetActive(true);
        backGroup.SetActive(false);
    }

    public void ShowBackEff() {
        if (spiritData == null) return;

        GameObject eff = null;
        // Grades 1 and 2 use BackEff[0], grades 3 and 4 use BackEff[1], and grade 5 or above uses
        // BackEff[2]; grade 3, for example, picks BackEff[1].
        if (spiritData.Grade <= 2) {
            eff = BackEff[0];
        }
        else if (spiritData.Grade <= 4) {
            eff = BackEff[1];
        }
        else {
            eff = BackEff[2];
        }

        // Each call adds a new clone under BackEffRoot, so repeated calls stack effects; the
        // clone's render queue is set through its EFXUIRenderQueue.
        GameObject childClone = NGUITools.AddChild(BackEffRoot, eff);
        childClone.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(0);
    }

    /// <summary>
    /// Shows only the back face with backGroundOver off; spiritInfo and spiritData keep whatever
    /// SetData last stored.
    /// </summary>
    public void SetEmptySpirit()
    {
        Init();
        frontGroup.SetActive(false);
        backGroup.SetActive(true);
        backGroundOver.SetActive(false);
    }
}
