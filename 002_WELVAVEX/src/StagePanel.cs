/*
 * Shows a strip of normal-dungeon stage maps where the player steps to neighbouring dungeons or
 * jumps to another difficulty, over a background sized to the panel. SetStage fills five reused
 * slots around a center ID and stores slot 2 as the selected dungeon in GamedataManager. Arrows,
 * difficulty buttons and the asset panel title are then read back from that selection, so SetStage
 * must run first. Moves animate stageRoot, then rebuild the slots in a callback while button
 * colliders are off.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePanel : BasePanel
{
    public GameObject	positionRoot;
    public GameObject	stageRoot;
    public GameObject	stageMapPref;
	public GameObject	background;
	public GameObject	backgroundRoot;
	public GameObject	cloud1;
	
	public GameObject	nextButton;
    public GameObject	preButton;
	public GameObject   difficultyButton;
	public GameObject[] difficultyButtonGroup;
	
    /// <summary>
    /// Created once in Init; slot 2 is the selected center, slots 0 and 1 sit left of it, and slots
    /// 3 and 4 sit right of it.
    /// </summary>
    List<GameObject>	stageMap = new List<GameObject>();
    int					STAGE_CHILD_MAX = 5;
    Vector3 backSize = new Vector3();
	/// <summary>
	/// Only the first and last entries' IDs bound the strip; SelectDifficulty also scans it in
	/// table order.
	/// </summary>
	RowDataContainer.DungeonInfo.DataSegment[] dungeonDataAarry;
	
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);
	 
		closeDirectionStartActionList.Add (()=>
		{
			stageRoot.SetActive(false);
			background.SetActive(false);	
		});
		
		// Each group button gets a tween from a collapsed spot at the difficulty button's y to its
		// laid-out position. The difficulty button gets one toggling UIPlayTween per group button,
		// so a click fans the group out or folds it back.
		for(int i=0; i<difficultyButtonGroup.Length; i++)
		{
			UIPlayTween t = difficultyButton.AddComponent<UIPlayTween>();
       		t.playDirection = AnimationOrTween.Direction.Toggle;
       		t.tweenTarget = difficultyButtonGroup[i];
			
			TweenPosition pos = difficultyButtonGroup[i].AddComponent<TweenPosition>();
			pos.to = difficultyButtonGroup[i].transform.localPosition;
			pos.from = Variable.GetVector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y +  difficultyButton.transform.localPosition.y ,difficultyButtonGroup[i].transform.localPosition.z);
			pos.method = UITweener.Method.BounceOut;
			pos.duration = 0.4f;
			pos.enabled = false;
			// The button starts collapsed; its laid-out position was already saved in pos.to.
			difficultyButtonGroup[i].transform.localPosition = Variable.GetVector3(difficultyButtonGroup[i].transform.localPosition.x, difficultyButton.transform.parent.transform.localPosition.y +  difficultyButton.transform.localPosition.y ,difficultyButtonGroup[i].transform.localPosition.z);
		}
		
        for (int i = 0; i < STAGE_CHILD_MAX; i++)
        {
            GameObject temp = NGUITools.AddChild(stageRoot, stageMapPref);
            stageMap.Add(temp);
            temp.transform.localScale = Vector3.one * 1.2f;
        }
     
        // long.Parse throws on a non-numeric stored ID; the stage row supplies the dungeon and
        // difficulty to center on.
        long stageID = long.Parse( Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() );
        RowDataContainer.StageInfo.DataSegment data2 = TableManager.GetStageInfoByStageID(stageID);
		dungeonDataAarry = TableManager.GetDungeonInfoByType(DUNGEON_TYPE.NORMAL_DUNGEON);
		SetDungeon(data2.DungeonID, data2.StageDifficulty);
        SetDungeonDirection(nextButton, preButton);
		
		Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = null;	
    }
	
    void Update()
    {
		// The resize work runs only when positionRoot moves. With positionRoot at (-640, 360),
		// backSize is (1280, 720) and the cloud starts at x = 640 + 600 = 1240, y = 360, tweening
		// to x = -1240, outside both edges.
		if(backSize.x != positionRoot.transform.localPosition.x * -2f || backSize.y != positionRoot.transform.localPosition.y * 2f)
		{
			backSize = Variable.GetVector3(positionRoot.transform.localPosition.x * -2f, positionRoot.transform.localPosition.y * 2f, 1);
			
			// Both roots sit one depth below this panel so the strip and background draw behind
			// it.
			stageRoot.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth - 1;
			backgroundRoot.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth - 1;
			background.transform.localScale = backSize;
			cloud1.transform.localPosition = Variable.GetVector3(backSize.x/2f + 600, backSize.y/2, 1);
			
			cloud1.GetComponent<TweenPosition>().from = Variable.GetVector3
				(backSize.x/2f + 600, backSize.y/2, 1);
			cloud1.GetComponent<TweenPosition>().to = Variable.GetVector3
				(-backSize.x/2f - 600, backSize.y/2, 1);
		}
	}

	void SetDungeon(long dungeonID, int difficulty = (int)STAGE_DIFFICULTY.NORMAL)
	{
		SetStage(dungeonID);
        // Negating slot 2's position brings the center slot to stageRoot's origin, the same rule
        // SetMapPositionMove uses.
        stageRoot.transform.localPosition = stageMap[2].transform.localPosition * -1;
        SetDungeonDirection(nextButton, preButton);
		UpdateDifficultyButton(difficulty);
		UpdateDifficultyGroupButton(difficulty);
    }

    void SetStage(long dungeonID)
    {
        // Neighbours step outward from the center but jump to the far side past the table's
        // bounds. With first ID 100 and dungeonID 101, slot 0 would be 99, so it gets 105, while
        // slot 1 gets 100.
        if (dungeonDataAarry[0].DungeonID <= dungeonID - 2)
        {
            stageMap[0].GetComponent<StagePref>().Set(dungeonID - 2);
        }
        else
        {
            stageMap[0].GetComponent<StagePref>().Set(dungeonID + 4);
        }
        if (dungeonDataAarry[0].DungeonID <= dungeonID - 1)
        {
            stageMap[1].GetComponent<StagePref>().Set(dungeonID - 1);
        }
        else
        {
            stageMap[1].GetComponent<StagePref>().Set(dungeonID + 3);
        }
        stageMap[2].GetComponent<StagePref>().Set(dungeonID);
        if (dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID >= dungeonID + 1)
        {
            stageMap[3].GetComponent<StagePref>().Set(dungeonID + 1);
        }
        else
        {
            stageMap[3].GetComponent<StagePref>().Set(dungeonID - 3);
        }
        if (dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID >= dungeonID + 2)
        {
            stageMap[4].GetComponent<StagePref>().Set(dungeonID + 2);
        }
        else
        {
            stageMap[4].GetComponent<StagePref>().Set(dungeonID - 4);
        }
        // Slot 2's ExtraObjectScript data becomes the selected normal dungeon that every later
        // arrow and difficulty check reads.
        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData((RowDataContainer.DungeonInfo.DataSegment)stageMap[2].GetComponent<ExtraObjectScript>().data);
    }

    public void SetEnableButtonCollider(bool frag)
    {
        // Colliders are off during a move so another press can't start a second move before the
        // callback rebuilds the slots.
        nextButton.collider.enabled = frag;
        preButton.collider.enabled = frag;
		for(int i=0; i<difficultyButtonGroup.Length; i++)
		{
			difficultyButtonGroup[i].collider.enabled = frag;
		}
    }
	
    public void SelectNextStage()
    {
        SetEnableButtonCollider(false);
 
        // The strip moves only when the selection isn't the table's last dungeon; the callback
        // recenters the slots on slot 3's ID and restores the arrows and input.
        if ((Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).DungeonID) != dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID)
        {
            SetMapPositionMove(stageMap[3], ()=> {
                SetStage(((RowDataContainer.DungeonInfo.DataSegment)stageMap[3].GetComponent<ExtraObjectScript>().data).DungeonID);
                SetDungeonDirection(nextButton, preButton);
                SetEnableButtonCollider(true);
            });
        }
    }
    public void SelectPreStage()
    {
        SetEnableButtonCollider(false);

        // Same as SelectNextStage, toward slot 1 and the first dungeon.
        if ((Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).DungeonID) != dungeonDataAarry[0].DungeonID)
        {
            SetMapPositionMove(stageMap[1], ()=> {
                SetStage(((RowDataContainer.DungeonInfo.DataSegment)stageMap[1].GetComponent<ExtraObjectScript>().data).DungeonID);            
                SetDungeonDirection(nextButton, preButton);
                SetEnableButtonCollider(true);
            });
        }
    }
	void SetMapPositionMove(GameObject stage, System.Action endCallBack = null)
	{	
        CUSTOM_ANIMATION_DATA customData = new CUSTOM_ANIMATION_DATA();
		// The negated slot position is where stageRoot must sit for that slot to be centered.
		customData.ToPosition = stage.transform.localPosition * -1;	
	
		UIDirectionManager.SetAnimation(stageRoot, UIDirectionManager.ANIMAIONTYPE.CUSTOM_MOVE, endCallBack, customData);
	}
	
    void SetDungeonDirection(GameObject next, GameObject pre)
    {
        // Next hides on the table's last dungeon and previous hides on its first, judged from the
        // selection SetStage stored.
        next.SetActive(!(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).DungeonID == dungeonDataAarry[dungeonDataAarry.Length - 1].DungeonID));
        pre.SetActive(!(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).DungeonID == dungeonDataAarry[0].DungeonID));
		UpdateDifficultyButton(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).Difficulty);
 		UpdateDifficultyGroupButton(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).Difficulty);

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetTitle(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData((int)DUNGEON_TYPE.NORMAL).Name);
		}
	}
	

	public void SetDungeonFocus(long dungeonID)
	{
		RowDataContainer.DungeonInfo.DataSegment dungeonData = TableManager.GetDungeonInfoByDungeonID(dungeonID);
		SetDungeon(dungeonID, dungeonData.Difficulty);
		SetDungeonDirection(nextButton, preButton);
	}
	public void SelectDifficulty(object difficulty)
	{
		//button animation off
		difficultyButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		// Takes the first dungeon in table order with that difficulty, and leaves the strip
		// unchanged if none matches. The (int) cast unboxes, so the argument must be a boxed int
		// like the one UpdateDifficultyGroupButton stores.
		for(int i=0; i< dungeonDataAarry.Length; i++)
		{
			if(dungeonDataAarry[i].Difficulty == (int)difficulty)
			{
				SetDungeon(dungeonDataAarry[i].DungeonID, dungeonDataAarry[i].Difficulty);
				break;
			}
		}	
	}
	 void UpdateDifficultyButton(int difficulty)
	{
		difficultyButton.GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(difficulty);
		difficultyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(difficulty);
		difficultyButton.transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(difficulty);
		difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(difficulty);
		difficultyButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_"+difficulty.ToString(), true);

	}
	 void UpdateDifficultyGroupButton(int currentDifficulty)
	{
		// Assigns ascending difficulties from 1 and skips the current one. With three buttons and
		// current 2 they get 1, 3 and 4; with current 1 they get 2, 3 and 4.
		int difficulty = 0;
		for (int i=0; i<difficultyButtonGroup.Length; i++)
		{
			if(difficulty +1 == currentDifficulty)
			{
				difficulty += 2;	
			}
			else
			{
				difficulty++;	
			}
			difficultyButtonGroup[i].GetComponent<UIButton>().normalSprite = Util.GetDifficultySpriteName(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Background").GetComponent<UISprite>().spriteName = Util.GetDifficultySpriteName(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Icon").GetComponent<UISprite>().color = Util.GetDifficultyLabelColor(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().color = Util.GetDifficultyLabelColor(difficulty);
			difficultyButtonGroup[i].transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Difficulty_"+difficulty.ToString(), true);
			difficultyButtonGroup[i].GetComponent<ExtraObjectScript>().data = difficulty;
		}
	}
}
