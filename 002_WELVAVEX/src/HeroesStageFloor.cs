/*
 * Draws one floor of the hero tower: a stage button with a boss character, a background and, on
 * every third floor, an attribute icon with an effect. The floor holds two stage buttons and shows
 * only the one at index stageOrder % 2, so floors alternate sides. Set fills the floor from stage
 * data and stores that data on ExtraObjectScript for SelectStage to read back; SetEmpty draws only
 * the background and icon. Two registered events refresh the remaining entry count label while
 * stage data is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroesStageFloor : BaseUIObject
{
	public UISprite background ;
	public UISprite attributeIcon ;
	public GameObject[] StageButton ;
	public GameObject characterPref ;
	public GameObject[] effPref ;

	/// <summary>
	/// Null after SetEmpty, which makes both event handlers return without touching the labels.
	/// </summary>
	RowDataContainer.StageInfo.DataSegment stageData = null;
	private int stageOrder = 0;

	/// <summary>
	/// Hides both buttons, resets their stars and clears their click handlers, so a reused floor
	/// keeps nothing from the previous stage.
	/// </summary>
	private void Init()
	{
		for(int i = 0; i < StageButton.Length; ++i )			
		{
			StageButton[i].SetActive(false);
			
			StageButton[i].transform.FindChild("StarGroup").GetComponent<GradeGroup>().Init();
			UIEventListener.Get( StageButton[i]).onClick = null;			
		}
	}

	public override void  Start ()
	{
		base.Start ();
		// Kept for the object's lifetime and removed in OnDestroy; both handlers do the same label
		// refresh.
		EventListener.RegistEvent(UpdateEFTowerEnterBuy);
		EventListener.RegistEvent(UpdateTowerInfoGroup);
	}

	public override void  OnDestroy ()
	{
		base.OnDestroy ();
		EventListener.RemoveEvent(UpdateEFTowerEnterBuy);		
		EventListener.RemoveEvent(UpdateTowerInfoGroup);		
	}

	private void UpdateTowerInfoGroup()
	{
		if(stageData == null)
			return;

		int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(stageData.DungeonID,stageData.StageID );
		// Label reads remaining over total, e.g. "2/5".
		StageButton[stageOrder % 2 ].transform.FindChild("EnterCountGroup/Label").GetComponent<UILabel>().text = remainCount.ToString()+"/"+stageData.Count.ToString();
	}

	private void UpdateEFTowerEnterBuy()
	{
		if(stageData == null)
			return;		
		int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(stageData.DungeonID,stageData.StageID );
		StageButton[stageOrder % 2 ].transform.FindChild("EnterCountGroup/Label").GetComponent<UILabel>().text = remainCount.ToString()+"/"+stageData.Count.ToString();
	}

	public void Set(RowDataContainer.StageInfo.DataSegment _stageData ,int _stageOrder, int attribute )
	{
		Init();
		this.stageData = _stageData;
		this.stageOrder = _stageOrder;


		// SelectStage reads this back, so it must be the stage shown on this floor.
		this.gameObject.GetComponent<ExtraObjectScript>().data = this.stageData ;

		StageButton[stageOrder %2 ].SetActive(true);

		GameObject characterRoot = StageButton[stageOrder % 2 ].transform.FindChild("CharacterRoot").gameObject  ;
		GameObject character ;

		// The character is created once and found by its clone name on later calls.
		if(characterRoot.transform.childCount == 0 )
		{			
			character = NGUITools.AddChild(characterRoot, characterPref);		
		}
		else  character = characterRoot.transform.FindChild("Common_Character(Clone)").gameObject;


		character.GetComponent<Common_Character>().SetAttributeType( this.stageData.BossIcon , this.stageData.Icon);
		character.transform.localScale = Vector3.one * 0.7f ;
		character.collider.enabled = false;
		UILabel labelComp = StageButton[stageOrder % 2 ].transform.FindChild("NameGroup/Label").GetComponent<UILabel>();

		labelComp.text = this.stageData.StageName;

		int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(stageData.DungeonID,stageData.StageID );
		StageButton[stageOrder % 2 ].transform.FindChild("EnterCountGroup/Label").GetComponent<UILabel>().text = remainCount.ToString()+"/"+ stageData.Count.ToString();
		
		// Background cycles through three sprites; e.g. stageOrder 5 gives sprite 5%3+1 = 3,
		// button 5%2 = 1 and a visible attribute icon, while stageOrder 4 gives sprite 2, button 0
		// and no icon.
		background.spriteName = "tower_0"+ ((stageOrder%3)+1);

		attributeIcon.gameObject.SetActive((stageOrder%3)+ 1 == 3);
		attributeIcon.spriteName = "tower_of_heroes_attribute_0"+  attribute ;

		if((stageOrder%3)+ 1 ==  3)
		{
			if(attributeIcon.gameObject.transform.childCount > 0 )
				NGUITools.RemoveAllChild(attributeIcon.gameObject);
			
			// Old effects are removed first so refills do not stack them; attribute must be
			// between 1 and effPref.Length.
			NGUITools.AddChild(attributeIcon.gameObject ,effPref[attribute-1]);
		}



		Dictionary<long,WELVAVEX.Tower> accTowerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
		if(Util.EnterAbleHeroStageCheck(this.stageData ))
		{		
			if(accTowerDic.ContainsKey(stageData.DungeonID))
			{
				// Enlarged when this stage comes right after the last cleared one, or whenever
				// clearIdx is 0, which enlarges every enterable stage of that dungeon.
				if( (accTowerDic[stageData.DungeonID].clearIdx +1)  == stageData.StageID || accTowerDic[stageData.DungeonID].clearIdx == 0 )				
				{
					StageButton[stageOrder % 2 ].transform.localScale = Vector3.one * 1.2f;
				}
				else StageButton[stageOrder % 2 ].transform.localScale = Vector3.one ;
			}
			else StageButton[stageOrder % 2 ].transform.localScale = Vector3.one ;
			
			StageButton[stageOrder % 2 ].transform.FindChild("Background").GetComponent<UISprite>().alpha = 1;
			StageButton[stageOrder % 2 ].transform.FindChild("Arrow").GetComponent<UISprite>().alpha = 1;
			
			// Stars show only when the account has a record for this stage.
			if(accTowerDic .ContainsKey(stageData.DungeonID) && accTowerDic[stageData.DungeonID].stages.ContainsKey(stageData.StageID) )
			{
				StageButton[stageOrder % 2 ].transform.FindChild("StarGroup").GetComponent<GradeGroup>().SetGrade(accTowerDic[stageData.DungeonID].stages[stageData.StageID].stars) ;
				StageButton[stageOrder%2 ].transform.FindChild("StarGroupBackgound").gameObject.SetActive(true);
			}
			else
			{				
				StageButton[stageOrder%2 ].transform.FindChild("StarGroupBackgound").gameObject.SetActive(false);
			}
				
			// Only enterable stages get a click handler; locked ones are dimmed to half alpha and
			// stay unclickable because Init cleared the handler.
			UIEventListener.Get( StageButton[stageOrder % 2]).onClick = SelectStage ;
		}
		else
		{
			StageButton[stageOrder % 2 ].transform.localScale = Vector3.one ;
			StageButton[stageOrder % 2 ].transform.FindChild("Background").GetComponent<UISprite>().alpha = 0.5f;
			StageButton[stageOrder % 2 ].transform.FindChild("Arrow").GetComponent<UISprite>().alpha = 0.5f;
			
			StageButton[stageOrder % 2 ].transform.FindChild("StarGroupBackgound").gameObject.SetActive(false);
			
		}

		
		// Pins the character root to y 20 and unit scale on every Set.
		characterRoot.transform.localPosition = Variable.GetVector3( characterRoot.transform.localPosition.x,20,characterRoot.transform.localPosition.z ) ;
		characterRoot.transform.localScale = Vector3.one  ;

	}

	public void SetEmpty(int order ,int attribute)
	{
		Init();
		this.stageData = null;		

		background.spriteName = "tower_0"+ ((order%3)+1);
		
		attributeIcon.gameObject.SetActive((order%3)+ 1 == 3);
		attributeIcon.spriteName = "tower_of_heroes_attribute_0"+  attribute ;

		if((order%3)+ 1 ==  3)
		{
			if(attributeIcon.gameObject.transform.childCount > 0 )
				NGUITools.RemoveAllChild(attributeIcon.gameObject);
			
			NGUITools.AddChild(attributeIcon.gameObject ,effPref[attribute-1]);
		}
	}

	private void SetMaterial()
	{
	}

	public void SelectStage(GameObject go )
	{		
		RowDataContainer.StageInfo.DataSegment _stageData = (RowDataContainer.StageInfo.DataSegment)this.gameObject.GetComponent<ExtraObjectScript>().data;

		// Stores the selection before opening the enter panel, which receives the same data.
		Singleton<GameManager>.instance.GamedataManager.SetSelectStageData( _stageData);
	
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_MAP_ENTER_PAENL, new BaseUIRelayData(UI_PANEL.STAGE_MAP_ENTER_PAENL , _stageData ) ) ;
	}



	
}
