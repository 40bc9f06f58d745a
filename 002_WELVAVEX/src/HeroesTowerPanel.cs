/*
 * Shows one attribute tower's stages as a scrolling column of floors, with buttons to pick a tower
 * and a difficulty and a countdown to the next reset. Init registers SetTowerPanel for events,
 * builds the fold-out tweens for the difficulty buttons, then calls SetTowerPanel. SetTowerPanel
 * enables the buttons of today's unlocked towers, resolves a dungeon ID from the selected
 * attribute, loads its stages through SetStage and scrolls to the last entered stage. SetStage
 * fills StageInfoDataArray, which OnInitializeItem reads whenever EFUIWrapContent recycles a
 * floor, so the array must be filled before the wrap content refreshes. The selected attribute
 * lives in GamedataManager and is read back by several methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroesTowerPanel : BasePanel
{

    public GameObject stageRoot;
    public GameObject stagePref;
    public GameObject[] attributeTower;
    public GameObject difficultyButton;
    public GameObject[] difficultyButtonGroup;
    public GameObject effectRoot;
    public GameObject[] effetPref;
    public UILabel timeLabel;

    /// <summary>
    /// Total rows given to the wrap content: the stage count plus empty rows, never below
    /// minTowerCount.
    /// </summary>
    private int TowerFloorCount;
    /// <summary>
    /// Number of empty rows below the first stage, so row 2 shows stage 0.
    /// </summary>
    private int bottomEmptyFloor = 2;
    /// <summary>
    /// Empty rows added on top of the stage count when computing TowerFloorCount.
    /// </summary>
    private int emptyTowerCount = 4;
    /// <summary>
    /// Number of floor objects created once, and also the minimum row count.
    /// </summary>
    private int minTowerCount = 8;  
    private List<RowDataContainer.StageInfo.DataSegment> StageInfoDataArray = new List<RowDataContainer.StageInfo.DataSegment>();

    /// <summary>
    /// Tower button currently enlarged; it is restored when another one is selected.
    /// </summary>
    private GameObject SelectButton;
    /// <summary>
    /// Cleared once the countdown reaches zero, so Update stops writing the label; SetTowerPanel
    /// sets it again.
    /// </summary>
    private bool bUpdate = true; 

    void Update()
    {
        if (bUpdate == false)
            return;
        // Time left until one day after the reset date, measured on the server clock. For example,
        // a reset date at midnight and a server time of 21:30 leaves 2:30:00.
        TimeSpan remainTime = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1d) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
        // The [FF0000]...[-] tags are NGUI color markup for red text.
        timeLabel.text = string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
        // Total seconds divided down to whole hours: anything under one hour gives 0 and turns the
        // label red, and it goes back to white once an hour or more remains.
        if ((int)((remainTime).TotalSeconds / 60 / 60) == 0)
        {
            timeLabel.color = Color.red;
        }
        else if ((int)((remainTime).TotalSeconds / 60 / 60) != 0 && timeLabel.color == Color.red)
            timeLabel.color = Color.white;
        // When remainTime is zero or negative, the label freezes until SetTowerPanel runs again.
        bUpdate = remainTime.TotalSeconds > 0 ? true : false;
           
    }

	public override void Init(UI_PANEL panel, BaseUIRelayData data){
		base.Init(panel,data);

        EventListener.RegistEvent(SetTowerPanel);

        closeDirectionStartActionList.Add(() => { stageRoot.SetActive(false);});

        // For each group button, a toggle UIPlayTween on difficultyButton targets it. A
        // TweenPosition runs from difficultyButton's height (its parent's local y plus its own)
        // out to the button's layout position. Clicking difficultyButton therefore slides the
        // group out with a bounce, and clicking again folds it back.
        for (int i = 0; i < difficultyButtonGroup.Length; ++i )
        {
            UIPlayTween tween = difficultyButton.gameObject.AddComponent<UIPlayTween>();
            tween.playDirection = AnimationOrTween.Direction.Toggle;
            tween.tweenTarget = difficultyButtonGroup[i];
            TweenPosition pos = difficultyButtonGroup[i].gameObject.AddComponent<TweenPosition>();
            // The layout position must be recorded here, before the last line of the loop moves
            // the button to the collapsed start.
            pos.to = difficultyButtonGroup[i].transform.localPosition;
            pos.from = new Vector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y + difficultyButton.transform.localPosition.y, difficultyButtonGroup[i].transform.localPosition.z);
            pos.method = UITweener.Method.BounceOut;
            pos.duration = 0.4f;
            pos.enabled = false;
            // Starts each group button collapsed at the difficulty button's height.
            difficultyButtonGroup[i].transform.localPosition = new Vector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y + difficultyButton.transform.localPosition.y, difficultyButtonGroup[i].transform.localPosition.z);
        }
        
        SetTowerPanel();
	}

    public override void Hide()
    {
        base.Hide();
        EventListener.RemoveEvent(SetTowerPanel);
    }

    public void SetTowerPanel()
    {
        // Restarts the countdown in case it had stopped at zero.
        bUpdate = true;
        var todayAttribute = TableManager.GetDailyStageInAttributeByAvailable_Day(1, Singleton<GameManager>.instance.NetdataManager.GetWeekID());
        // All tower buttons are disabled first. Today's attributes are then enabled (attribute n
        // is attributeTower[n-1]), and the unlock loop below can disable some of them again.
        foreach(var tower in attributeTower)
        {
            tower.collider.enabled = false;
            tower.GetComponent<UIButton>().EnableColor(false);
        }
        for(int i = 0; i < todayAttribute.Count; ++i)
        {
                attributeTower[todayAttribute[i] - 1].collider.enabled = true;
                attributeTower[todayAttribute[i] - 1].GetComponent<UIButton>().EnableColor(true);
        }

        List<RowDataContainer.DungeonInfo.DataSegment> towerInfos = new List<RowDataContainer.DungeonInfo.DataSegment>();
        towerInfos.AddRange(TableManager.GetDungeonInfoByType((int)EnterDungeonType.heroesTower));
        towerInfos.Sort((RowDataContainer.DungeonInfo.DataSegment x, RowDataContainer.DungeonInfo.DataSegment y) => { return x.DungeonID.CompareTo(y.DungeonID); });
        // As on the map panel, the i-th dungeon sorted by ID is matched to attributeTower[i].
        for (int i = 0; i < towerInfos.Count; ++i)
        {
            if (towerInfos[i].Need_Stage != 0 &&
                !Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(towerInfos[i].Need_Stage))
            {
                attributeTower[i].collider.enabled = false;
                attributeTower[i].GetComponent<UIButton>().EnableColor(false);
            }
        }
        // GetDungeonID may replace the stored attribute with today's first one before returning.
        long dungeonID = GetDungeonID(Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute());
        // The last entered stage ID is stored as a string keyed by the dungeon ID string;
        // long.Parse throws if it is not numeric.
        long StageID = long.Parse(Singleton<GameManager>.instance.GamedataManager.GetLastEnterTowerStageID(dungeonID.ToString() ));
        SetStage(dungeonID);
        // The single-argument SetFocusStage reads StageInfoDataArray, so it has to run after
        // SetStage.
        SetFocusStage(StageID);
        // Draws the stage column one depth above this panel.
        stageRoot.transform.parent.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
        
    }


    /// <summary>
    /// If the attribute is not available today, it falls back to today's first attribute; that
    /// attribute is stored and its button highlighted. Daily stages are then scanned from last to
    /// first and each match in the account tower dictionary overwrites data, so the result is the
    /// lowest-index match. For example, with entries A, B, C where B and C are keys, B wins. With
    /// no match, or a null dictionary, entry 0 is used. An empty today list or stage list makes the
    /// [0] index throw.
    /// </summary>
    public long GetDungeonID(int attribute)
    {
        var todayAttribute = TableManager.GetDailyStageInAttributeByAvailable_Day(1, Singleton<GameManager>.instance.NetdataManager.GetWeekID());
        if (todayAttribute.Contains(attribute) == false)
            attribute = todayAttribute[0];

        Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(attribute);
        SelectTowerButton(attribute);

        Dictionary<long, WELVAVEX.Tower> towerAccData = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
        List<RowDataContainer.DailyStage.DataSegment> dailyStageInfo = TableManager.GetDailyStageByAttribute(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), attribute);
        RowDataContainer.DailyStage.DataSegment data = null;

        if (towerAccData != null)
        {
            for (int i = dailyStageInfo.Count - 1; i >= 0; --i)
            {
                if (towerAccData.ContainsKey(dailyStageInfo[i].Value))
                {
                    data = dailyStageInfo[i];
                }
            }
        }
        if (data == null)
            data = dailyStageInfo[0];

        return data.Value;
    }

    /// <summary>
    /// Returns 0 when the table has no daily stage for this week, the selected attribute and the
    /// given difficulty.
    /// </summary>
    public long GetDungeonIDByDifficulty(int difficuty)
    {
        RowDataContainer.DailyStage.DataSegment dailyData = TableManager.GetDailyStageByAttributeAndDifficulty(Singleton<GameManager>.instance.NetdataManager.GetWeekID(), Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute(), difficuty);
        if (dailyData != null)
            return dailyData.Value;
        else
            return 0;
    }

    /// <summary>
    /// Replaces the stage list and swaps the background effect for the selected attribute. It
    /// resizes and refreshes the wrap content, syncs the difficulty buttons to the first stage and
    /// stores the dungeon data for the title.
    /// </summary>
    public void SetStage(long dungeonID)
    {
        StageInfoDataArray.Clear();
        StageInfoDataArray.AddRange(TableManager.GetStageInfoByDungeonID(dungeonID));

        // Floor objects are created and the callback hooked only on the first call; later calls
        // reuse the same objects.
        if (stageRoot.transform.childCount == 0)
        {
            for(int i = 0; i < minTowerCount; ++i)
            {
                NGUITools.AddChild(stageRoot, stagePref);    
            }
            stageRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItem;
        }

        if(effectRoot.transform.childCount > 0)
            NGUITools.RemoveAllChild(effectRoot);

        NGUITools.AddChild(effectRoot, effetPref[Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute() - 1]);


        // minTowerCount - (n+4) + (n+4) equals minTowerCount, so the result is max(n+4, 8). With 3
        // stages that gives 8 rows; with 10 stages, 14.
        if (StageInfoDataArray.Count + emptyTowerCount < minTowerCount)
            TowerFloorCount = minTowerCount - (StageInfoDataArray.Count + emptyTowerCount) + (StageInfoDataArray.Count + emptyTowerCount);
        else
            TowerFloorCount = StageInfoDataArray.Count + emptyTowerCount;


        // The row range is set before UpdateChildren, so recycled items receive realIndex values
        // inside it.
        stageRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(TowerFloorCount);
        stageRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
        stageRoot.GetComponent<EFUIWrapContent>().ResetClipping();

        // Takes the difficulty from the first stage, which requires at least one stage row; an
        // empty list throws here.
        UpdateDifficultyButton(StageInfoDataArray[0].StageDifficulty);
        UpdateDifficultyGroupButton(StageInfoDataArray[0].StageDifficulty);

        RowDataContainer.DungeonInfo.DataSegment data = TableManager.GetDungeonInfoByDungeonID(dungeonID);
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(data);

        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
        {
            // The asset panel title comes from the dungeon data stored just above.
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetTitle(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)EnterDungeonType.heroesTower).Name);
        }
    }

     /// <summary>
     /// Names the row after realIndex. Rows from bottomEmptyFloor through bottomEmptyFloor+n-1 show
     /// stage realIndex-2, and every other row is filled empty. For example, with 5 stages: rows
     /// 0–1 are empty, rows 2–6 show stages 0–4, and rows 7–8 are empty.
     /// </summary>
     public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
         go.name = realIndex.ToString();
        if (realIndex >= bottomEmptyFloor && realIndex - bottomEmptyFloor < StageInfoDataArray.Count)
        {
            // 층에 클래스 설정 
            go.SetActive(true);
            go.GetComponent<HeroesStageFloor>().Set(StageInfoDataArray[realIndex - bottomEmptyFloor], realIndex, Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute());
        }
        else
        {
            // 설정 없이 묵을 채우는 무언가. . . 
            go.SetActive(true);
            go.GetComponent<HeroesStageFloor>().SetEmpty(realIndex, Singleton<GameManager>.instance.GamedataManager.GetSelectTowerAttribute());
        }
    }

     /// <summary>
     /// Looks up the daily stage row for the dungeon, selects its attribute and reloads the stages,
     /// then focuses as the single-argument version does.
     /// </summary>
     public void SetFocusStage(long dungeonID, long stageID)
    {
        RowDataContainer.DailyStage.DataSegment data = TableManager.GetDailyStageByValue(dungeonID);
        Singleton<GameManager>.instance.GamedataManager.SetSelectTowerAttribute(data.Attribute);
        SetStage(data.Value);
        int Pivot = 0;
        for(int i = 0; i < StageInfoDataArray.Count; ++i)
        {
            if(StageInfoDataArray[i].StageID == stageID)
            {
                Pivot = -i;
            }
        }
        // The index i of the last matching stage becomes a clamped pivot. i of 0 or 1 gives 0, and
        // i above count-3 gives -(count-3); otherwise the pivot is -(i-1). With 10 stages, i=5
        // gives -4 and i=9 gives -7. A stage that is not found leaves 0.
        if (Pivot > -2)
            Pivot = 0;
        else if (Pivot < -(StageInfoDataArray.Count - 3))
            Pivot = -(StageInfoDataArray.Count - 3);
        else
            ++Pivot;
        stageRoot.GetComponent<EFUIWrapContent>().SetFocus(Pivot);
    }

    /// <summary>
    /// Same pivot arithmetic as above, but on the stages already loaded, without reloading.
    /// </summary>
    public void SetFocusStage(long stageID)
    {
        int Pivot = 0;
        for (int i = 0; i < StageInfoDataArray.Count; ++i)
        {
            if (StageInfoDataArray[i].StageID == stageID)
            {
                Pivot = -i;
            }
        }
        if (Pivot > -2)
            Pivot = 0;
        else if (Pivot < -(StageInfoDataArray.Count - 3))
            Pivot = -(StageInfoDataArray.Count - 3);
        else
            ++Pivot;
        stageRoot.GetComponent<EFUIWrapContent>().SetFocus(Pivot);
    }

    public void TowerButtonClick(GameObject go)
    {
        // The button's name is its attribute number. GetDungeonID may still switch to today's
        // first attribute if this one is unavailable.
        SelectTowerButton(int.Parse(go.name));
        SetStage(GetDungeonID(int.Parse(go.name)));
       
    }

    /// <summary>
    /// Restores the previous button to normal scale with its plain attribute label. It then
    /// enlarges the button whose name matches to 1.2× and shows its tower name. If no name matches,
    /// SelectButton stays on the restored button.
    /// </summary>
    public void SelectTowerButton(int attribute)
    {
        if (SelectButton != null)
        {
            SelectButton.transform.localScale = Vector3.one;
            SelectButton.transform.FindChild("Label").GetComponent<UILabel>().text = Util.GetAttriduteString((ATTRIBUTE)int.Parse(SelectButton.name), false);
        }


        for (int i = 0; i < attributeTower.Length; ++i)
        {
            if (attributeTower[i].name == attribute.ToString())
            {
                attributeTower[i].transform.localScale = Vector3.one * 1.2f;
                attributeTower[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Tower_Name_" + attributeTower[i].name, true);
                SelectButton = attributeTower[i];
                break;
            }
        }    
    }

    public void SelectTodayTowerInfo()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_TODAY_PANEL);
    }



    /// <summary>
    /// difficulty arrives boxed and must be an int, or the cast throws. Sending OnClick to
    /// difficultyButton fires its toggle tweens, folding the group back.
    /// </summary>
    public void SelectDifficulty(object difficulty)
    {
        difficultyButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        SetStage(GetDungeonIDByDifficulty((int)difficulty));
    }

    public void UpdateDifficultyButton(int difficulty)
    {
        difficultyButton.GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(difficulty);
        difficultyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(difficulty);
        difficultyButton.transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(difficulty);
        difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(difficulty);
        difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_" + difficulty.ToString(), true);
    }

    /// <summary>
    /// Gives the group buttons the difficulties counting up from 1, skipping the current one. With
    /// current 2: 1, 3, 4. With current 1: 2, 3, 4.
    /// </summary>
    public void UpdateDifficultyGroupButton(int currentDifficulty)
    {
        int stage_idx = 0;
        for (int i = 0; i < difficultyButtonGroup.Length; ++i)
        {
            if (stage_idx + 1 == currentDifficulty)
                stage_idx += 2;
            else
                ++stage_idx;

            difficultyButtonGroup[i].GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(stage_idx);
            difficultyButtonGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(stage_idx);
            difficultyButtonGroup[i].transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(stage_idx);
            difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(stage_idx);
            difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_" + stage_idx.ToString(), true);
            // The difficulty shown is kept on the button's ExtraObjectScript.
            difficultyButtonGroup[i].GetComponent<ExtraObjectScript>().data = stage_idx;
        }
    }
}
