/*
 * Lets the player browse clan dungeons and pick a difficulty, with a count of open stages on each
 * difficulty button. Init styles each difficulty button, loads the guild dungeon rows, adds the
 * stage map and requests the clan dungeon list. Its reply caches the stage table, selects the
 * dungeon for the remembered difficulty, unlocks buttons whose dungeons have open or enterable
 * stages, and asks for clan info again when the cached clan differs from the joined clan. SetStage
 * moves the map, the stored selected-dungeon data, the arrows and the title together, and
 * dungeonArrayIndex tracks the position in dungeonDataAarry.
 */
using LightDatas;
using System.Collections.Generic;
using UnityEngine;

public class GuildDungeonMapPanel : BasePanel
{
    public GameObject nextButton;
    public GameObject preButton;
    public GameObject[] difficultyButtonGroup;
    public GameObject stageRoot;
    public GameObject stageMapPref;

    private GameObject stageMap;
    private int dungeonArrayIndex;
    /// <summary>
    /// Guild dungeon rows in table order; the lock loops pair row i with difficulty button i.
    /// </summary>
    private RowDataContainer.DungeonInfo.DataSegment[] dungeonDataAarry;

    //static으로 해둬서 리셋이 되지 않음
    private static int diffidulty = 1;

    //==============================================================================



    public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		for (int i = 0; i < difficultyButtonGroup.Length; ++i)
		{
			difficultyButtonGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(i + 1);
			difficultyButtonGroup[i].transform.FindChild("OpenCountLabel").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(i + 1);
			difficultyButtonGroup[i].transform.FindChild("DiffidultyLabel").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(i + 1);
			difficultyButtonGroup[i].transform.FindChild("DiffidultyLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_" + (i + 1).ToString(), true);
			// Button i stands for difficulty i + 1, which is stored in its ExtraObjectScript data.
			difficultyButtonGroup[i].GetComponent<ExtraObjectScript>().data = i + 1;
		}



        dungeonDataAarry = TableManager.GetDungeonInfoByType((int)WELVAVEX.DungeonType.GUILD_DUNGEON);
        // The map is created once per Init, and SetStage only calls Set on it.
        stageMap = NGUITools.AddChild(stageRoot, stageMapPref);
        stageMap.transform.localScale = Vector3.one * 1.2f;

        WELVAVEX.EFClanDungeonList.Req req = new WELVAVEX.EFClanDungeonList.Req();
        req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        req.SetCallBack(ClanDungeonListCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

    public void ClanDungeonListCallBack(string data)
    {
        WELVAVEX.EFClanDungeonList.Ack ack = NJson.Decode<WELVAVEX.EFClanDungeonList.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetClanStage(ack);

        // SetStage at the current index is followed by SelectDifficulty, which re-selects the
        // first dungeon that matches the remembered difficulty.
        SetStage(dungeonDataAarry[dungeonArrayIndex].DungeonID);
        SelectDifficulty(diffidulty);
        // Counts, per dungeon, the stages whose cached state is 1.
        List<int> count = new List<int>();
        foreach (RowDataContainer.DungeonInfo.DataSegment data2 in this.dungeonDataAarry)
        {
            RowDataContainer.StageInfo.DataSegment[] datas = TableManager.GetStageInfoByDungeonID(data2.DungeonID);
            int tempCount = 0;
            foreach (RowDataContainer.StageInfo.DataSegment data3 in datas)
            {
                if (ack.stages.ContainsKey(data3.StageID) && ack.stages[data3.StageID].state == 1)
                {
                    tempCount++;
                }
            }
            count.Add(tempCount);
        }
        
        // A count of 2, for example, hides the lock and shows "2" followed by the UI_24 text.
        for (int i = 0; i < (count.Count); ++i)
        {
            if (count[i] > 0)
            {
                this.difficultyButtonGroup[i].transform.FindChild("LockIcon").gameObject.SetActive(false);
                ((UILabel)this.difficultyButtonGroup[i].transform.FindChild("OpenCountLabel").GetComponent<UILabel>()).text = count[i].ToString();
                ((UILabel)this.difficultyButtonGroup[i].transform.FindChild("OpenCountLabel").GetComponent<UILabel>()).text += TableManager.ParseUICode("Guild_Dungeon_UI_24", true); 
            }
            else
            {
                this.difficultyButtonGroup[i].transform.FindChild("LockIcon").gameObject.SetActive(true);
            }
        }


        // This pass only hides locks for dungeons with an enterable stage and never shows one, so
        // a button unlocked by the first pass stays unlocked.
        List<int> count2 = new List<int>();
        foreach (RowDataContainer.DungeonInfo.DataSegment data2 in this.dungeonDataAarry)
        {
            RowDataContainer.StageInfo.DataSegment[] datas = TableManager.GetStageInfoByDungeonID(data2.DungeonID);
            int tempCount = 0;
            foreach (RowDataContainer.StageInfo.DataSegment data3 in datas)
            {
                if (Util.EnterAbleClanStageCheck(data3))
                    tempCount++;
            }
            count2.Add(tempCount);
        }

        for (int i = 0; i < (count2.Count); ++i)
        {
            if (count2[i] > 0)
            {
                this.difficultyButtonGroup[i].transform.FindChild("LockIcon").gameObject.SetActive(false);
            }
            
        }



        // The clan info reply only stores the clan; nothing on this panel is redrawn from it.
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().gid != Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid)
        {
            //클랜 정보 요청
            WELVAVEX.EFClanInfoGet.Req reqClan = new WELVAVEX.EFClanInfoGet.Req();//클랜 정보를 요청함
            reqClan.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            reqClan.SetCallBack(GetClanInfoAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, reqClan);
            
        }
    }


    private void GetClanInfoAck(string data)
    {
        WELVAVEX.EFClanInfoGet.Ack ack = NJson.Decode<WELVAVEX.EFClanInfoGet.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);
    }


    public void SetStage(long dgID, int difficulty = 1)
    {
        // The map is set first, then the selected dungeon data is stored, and SetDungeonDirection
        // reads that stored data back, so this order must be kept.
        this.stageMap.GetComponent<GuildMapPref>().Set(dgID);
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(dgID));
        this.SetDungeonDirection();
    }

    private void SetDungeonDirection()
    {
        // Arrows are hidden at the ends of the array: next on the last row, previous on the first.
        this.nextButton.SetActive(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)WELVAVEX.DungeonType.GUILD_DUNGEON).DungeonID != this.dungeonDataAarry[this.dungeonDataAarry.Length - 1].DungeonID);
        this.preButton.SetActive(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)WELVAVEX.DungeonType.GUILD_DUNGEON).DungeonID != this.dungeonDataAarry[0].DungeonID);
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
        {
            Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().
                SetTitle(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)WELVAVEX.DungeonType.GUILD_DUNGEON).Name);
        }
    }

    public void SelectNextStage()
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)WELVAVEX.DungeonType.GUILD_DUNGEON).DungeonID != this.dungeonDataAarry[this.dungeonDataAarry.Length - 1].DungeonID)
		{
			// The index moves along with the stored selection, so next and previous step through
			// rows in table order.
			SetStage(this.dungeonDataAarry[++this.dungeonArrayIndex].DungeonID);
		}
    }

    public void SelectPreStage()
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)WELVAVEX.DungeonType.GUILD_DUNGEON).DungeonID != this.dungeonDataAarry[0].DungeonID)
        {
            SetStage(this.dungeonDataAarry[--this.dungeonArrayIndex].DungeonID);
        }
    }

    public void SelectDifficulty(object difficulty)
    {
		// Difficulty 2, for example, turns on button index 1, then selects the first row with
		// Difficulty 2 and remembers it; if no row matches, only the toggle changes.
		this.difficultyButtonGroup[(int)difficulty-1].GetComponent<UIToggle>().value = true;
        for (int i = 0; i < dungeonDataAarry.Length; ++i)
        {
            if (dungeonDataAarry[i].Difficulty == (int)difficulty)
            {
                diffidulty = (int)difficulty;
                dungeonArrayIndex = i;
                SetStage(dungeonDataAarry[i].DungeonID, dungeonDataAarry[i].Difficulty);
                return;
            }
        }
    }

    
}
