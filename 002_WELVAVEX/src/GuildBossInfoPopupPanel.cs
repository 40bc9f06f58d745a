/*
 * Popup describing the boss of the last selected dungeon stage. Init reads that stage, then
 * ShowPanel fills the name from the stage's first link entry and shows the formatted explanation.
 * SetBossBuff lists the distinct aura buffs of all monsters linked to the stage as icon-and-name
 * items in a scrolling grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBossInfoPopupPanel : BasePanel
{
    public UILabel nameLabel;
    public UIScrollView buffScroll;
    public UIGrid buffIconGrid;
    public GameObject buffItemObj;
    /// <summary>
    /// Set in Init before ShowPanel runs; both display methods read StageID from it.
    /// </summary>
    private RowDataContainer.StageInfo.DataSegment SelectStage;
    public UILabel DescLabel;

    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
        SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        ShowPanel();
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    private void ShowPanel()
    {
        RowDataContainer.LinkInfo.DataSegment curLInfo = TableManager.GetLinkInfosByStageID(SelectStage.StageID)[0];
        // Monster group and rank come from the first link entry only, and the last argument is
        // passed as 0L.
        LDCharacterProperty curCharInfo = new LDCharacterProperty(curLInfo.MonsterGroupID, curLInfo.Monster_Rank, 0L);

        nameLabel.text = curCharInfo.ClassName;

        DescLabel.text = TextInterpretor.LDStringParser.Format(SelectStage.Explanation);

        SetBossBuff();
    }

    private void SetBossBuff()
    {
        // Card ID로 최종 값을 뽑아내는 작업을 수행해 주도록 하자.
        Dictionary<long, LDBuffProperty> uniqueProperty = new Dictionary<long,LDBuffProperty>();

        RowDataContainer.LinkInfo.DataSegment[] curLinkInfos = TableManager.GetLinkInfosByStageID(SelectStage.StageID);

        foreach (RowDataContainer.LinkInfo.DataSegment curLinkInfo in curLinkInfos)
        {
            foreach (long cardID in curLinkInfo.Monster_Aura.Keys)
            {
                LDAuraSkillProperty curAuraSkillProperty = new LDAuraSkillProperty(cardID, curLinkInfo.Monster_Aura[cardID]);

                // Only AURA_BUFF auras are expanded. Each Value entry is parsed as a buff ID (e.g.
                // "1203" becomes 1203) and built with the card's Monster_Aura value.
                if(curAuraSkillProperty != null && curAuraSkillProperty.Type == "AURA_BUFF" && curAuraSkillProperty.Value.Count > 0)
                {
                    for (int iLoop = 0; iLoop < curAuraSkillProperty.Value.Count; ++iLoop)
                    {    
                        LDBuffProperty curBuffProperty = new LDBuffProperty(long.Parse(curAuraSkillProperty.Value[iLoop]), curLinkInfo.Monster_Aura[cardID]);

                        if (!uniqueProperty.ContainsKey(curBuffProperty.BuffID))
                        {
                            uniqueProperty.Add(curBuffProperty.BuffID, curBuffProperty);
                        }
                    }
                }
            }
        }

        foreach (LDBuffProperty curBuffProperty in uniqueProperty.Values)
        {
            if (curBuffProperty.BuffIcon == "0" || string.IsNullOrEmpty(curBuffProperty.BuffIcon))
                continue;//Icon이 없는 buff의 경우 보여주지 않는다.

            // Each shown buff gets a copy of buffItemObj, which must have child objects named Icon
            // and Label.
            GameObject resultObj = NGUITools.AddChild(buffIconGrid.gameObject, buffItemObj);
            UISprite Icon = resultObj.transform.FindChild("Icon").GetComponent<UISprite>();
            UILabel Label = resultObj.transform.FindChild("Label").GetComponent<UILabel>();


            Singleton<GameManager>.instance.UIManager.SetIcon(Icon, curBuffProperty.BuffIcon);
            Label.text = curBuffProperty.BuffName;
        }
        // Reset and reposition run after all items are added, so the grid lays them out and the
        // scroll view returns to its start position.
        buffScroll.ResetPosition();
        buffIconGrid.Reposition();
    }
}
