/*
 * Shows a selection box listing the reward characters tied to one item ID, and hands the chosen
 * character's value back through a callback. Init expects an object array in the relay data:
 * element 0 is the box ID as a long and element 1 is an Action<int>. ShowSelectBox loads and sorts
 * the rows, fills a wrap list of eight reused entries, and clears the left detail area. Clicking
 * an entry moves the highlight to it and rebuilds the detail labels and the 3D model. Clicks are
 * ignored while the model loads, and OK only acts once something is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelectBoxPanel : BasePanel
{
	public UIScrollView ScrollView;
	public EFUIWrapContent Wrapcontent;
	public GameObject CommonCharacterSimpleObj;
	public GameObject LeftRoot;
	public UILabel LeftEmptyLabel;
	public UILabel CharacterName;
	public UISprite Type;
	public UILabel  TypeValue;
	public UISprite Attridute;
	public UILabel  AttriduteValue;
	public UISprite Position;
	public UILabel  PositionValue;
	public UISprite RangeType;
	public UILabel  RangeTypeValue;
	public UILabel  BattlePointLabel;

	public GameObject Character3DRoot;
	public GameObject Character3DPrefab;
	
	public GameObject OkButton;


	/// <summary>
	/// Receives the selected row's Value cast to int; when null, OK just closes the panel.
	/// </summary>
	System.Action<int> selectCallback;
	List<RowDataContainer.Reward_Character.DataSegment> rewardCharList = new List<RowDataContainer.Reward_Character.DataSegment>();
	
	[HideInInspector]
	public Common_3dCharacter Common3dChar = null;
	
	/// <summary>
	/// -1 means nothing is selected, so SelectOk does nothing; otherwise it holds the realIndex of
	/// the highlighted row.
	/// </summary>
	int selectRealIndex = -1;
	/// <summary>
	/// False from the start of a 3D model load until Com3dCharacterLoadDone runs; clicks on entries
	/// are dropped meanwhile.
	/// </summary>
	[HideInInspector]
	public bool isLoadDone = true;
	
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
		
		object[] _params = data.relayValue as object[];

		// Runs before the callback is stored; an empty box calls CloseClick inside it.
		ShowSelectBox((long)_params[0]);
		selectCallback = _params[1] as System.Action<int>;
		
		UIEventListener.Get(OkButton).onClick = SelectOk;
	}
	
	private void ShowSelectBox(long selectBoxID)
	{
		// Clearing first keeps rows from an earlier box out of the list.
		rewardCharList.Clear();
		rewardCharList.AddRange(TableManager.GetRewardCharacterByItemID(selectBoxID));
		if (rewardCharList.Count == 0)
		{
			CloseClick();
			return;
		}
		
		// Ascending by Sorting, so realIndex 0 is the row with the lowest Sorting value; every
		// later index lookup relies on this order.
		rewardCharList.Sort(delegate(RowDataContainer.Reward_Character.DataSegment x, RowDataContainer.Reward_Character.DataSegment y)
			{ return x.Sorting.CompareTo(y.Sorting); }
		);
		
		InitWrapContent();
		// Null hides the detail root and OK button and shows the empty label until a row is
		// picked.
		SetLeftInfoByCharacter(null);
		
	}
	
	private void InitWrapContent()
	{
		// One depth above this panel, so the list draws over the panel's own widgets.
		ScrollView.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
		NGUITools.RemoveAllChild(Wrapcontent.gameObject);
		Wrapcontent.SetMinMaxIndex(rewardCharList.Count);
		// Always eight pooled children, whatever the row count; with 3 rows, OnInitializeItem
		// hides the other 5.
		for (int i = 0; i < 8; ++i)
		{
			GameObject child = NGUITools.AddChild(Wrapcontent.gameObject, CommonCharacterSimpleObj);
			child.GetComponent<BoxCollider>().size = Variable.GetVector3(390f, 240f, 0f);
			UIEventListener.Get(child).onClick = CharacterSimpleClicked;
		}
		
		Wrapcontent.SortBasedOnScrollMovement();
		// Set before UpdateChildren so the first binding pass already fills the children.
		Wrapcontent.onInitializeItem = OnInitializeItem;
		Wrapcontent.UpdateChildren();
		Wrapcontent.ResetClipping();
	}
	
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (rewardCharList.Count > realIndex)
		{
			go.SetActive(true);
			// The row index is stored in the name; CharacterSimpleClicked parses it back and
			// FindChild uses it to locate the old highlight.
			go.name = realIndex.ToString();
			Common_CharacterSimple charInfo = go.GetComponent<Common_CharacterSimple>();
			bool isUnlock = false;
			// Unlocked only when the player owns the character and its grade is above zero.
			if ((Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)rewardCharList[Mathf.Abs(realIndex)].Value) != null) && 
			    (Singleton<GameManager>.instance.NetdataManager.GetCharacter((int)rewardCharList[Mathf.Abs(realIndex)].Value).grade > 0))
			{
				isUnlock = true;
			}
			charInfo.SetRewardCharacter(rewardCharList[Mathf.Abs(realIndex)], isUnlock);
			
			// Children are reused while scrolling, so the highlight is set again on every bind
			// rather than kept on the object.
			if (selectRealIndex == realIndex)
			{
				charInfo.SetSelectSpriteActive(true);
			}
			else
			{
				charInfo.SetSelectSpriteActive(false);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}
	
	
	private void CharacterSimpleClicked(GameObject go)
	{
		// The sound plays even when the click is then ignored.
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		if (isLoadDone == false)
		{
			return;
		}
		
		int realIndex = int.Parse(go.name);
		if (selectRealIndex == realIndex)
		{
			return;
		}
		
		// If no child carries that name, the lookup returns null and nothing is cleared; the
		// highlight is reapplied when a child is rebound.
		Transform lastComp = Wrapcontent.transform.FindChild(selectRealIndex.ToString());
		if (lastComp != null)
		{
			lastComp.GetComponent<Common_CharacterSimple>().SetSelectSpriteActive(false);
		}
		
		go.GetComponent<Common_CharacterSimple>().SetSelectSpriteActive(true);
		selectRealIndex = realIndex;
		
		SetLeftInfoByCharacter(rewardCharList[Mathf.Abs(realIndex)]);
		
		
	}
	
	public void Com3dCharacterLoadDone()
	{
		isLoadDone = true;
	}
	
	private void SetLeftInfoByCharacter(RowDataContainer.Reward_Character.DataSegment rewardCharData)
	{
		LeftRoot.SetActive(rewardCharData != null);
		LeftEmptyLabel.gameObject.SetActive(rewardCharData == null);
		OkButton.SetActive(rewardCharData != null);
		if (rewardCharData == null)
		{
			return;
		}
		
		LDCharacterProperty characterData = new LDCharacterProperty((int)rewardCharData.Value);
		int startGrade = characterData.Start_Grade;
		// The preview always shows the table's start grade at level 1.
		int level = 1;
		// The first selection creates the model under Character3DRoot; later selections reuse it.
		// Both paths block clicks until the load callback.
		if (null == Common3dChar)
		{
			GameObject console5DObj = NGUITools.AddChild(Character3DRoot, Character3DPrefab);
			Common3dChar = console5DObj.GetComponent<Common_3dCharacter>();
			isLoadDone = false;
			Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, characterData.Evolution_Group_Index, startGrade, characterData.CostumeID, level, null, Com3dCharacterLoadDone);
		}
		else
		{
			isLoadDone = false;
			Common3dChar.Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, characterData.Evolution_Group_Index, startGrade, characterData.CostumeID, level, null, Com3dCharacterLoadDone);
		}
		
		CharacterName.text = Util.GetCharacterName(characterData) + " " + TableManager.ParseUICode("Acc_Level_Up_3", true) + level;
		Type.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)characterData.Hero);
		TypeValue.text = Util.GetCharacterTypeString((CHARACTER_TYPE)characterData.Hero);
		Singleton<GameManager>.instance.UIManager.SetIcon(Attridute, Util.GetAttributeIconName((ATTRIBUTE)characterData.Attribute));
		AttriduteValue.text = Util.GetAttriduteString((ATTRIBUTE)characterData.Attribute, false);
		Position.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION)characterData.Position);
		PositionValue.text = Util.GetPositionString((CHARACTER_POSITION)characterData.Position);
		Singleton<GameManager>.instance.UIManager.SetIcon(RangeType, Util.GetCharacterRangeTypeSpriteName(characterData.TypeID));
		RangeTypeValue.text = Util.GetCharacterRangeTypeString(characterData.TypeID);
		
		// A temporary character with start grade, level 1 and itemAdvance 1, used only to compute
		// the battle point value.
		WELVAVEX.Character charData = new WELVAVEX.Character();

		
        charData.charGrp = characterData.Evolution_Group_Index;
        charData.grade = startGrade;
        charData.level = level;

        charData.itemAdvance = 1;
		
        LDPawnStatInfo statData = CharacterGenerator.GenerateStatInfo(characterData, charData, 0);

		BattlePointLabel.text = TableManager.ParseUICode("Battle_Point_2", true) + ": " + Util.GetCharacterStatStrength(charData, characterData, statData, -1);

		// Once the new model is requested, character bundles no longer in use are unloaded when
		// bundle loading is on.
		if (Singleton<GameManager>.instance.bBundleLoad)
		{
			LDResourceManager.UnloadUnusedCharacterBundle();
		}
	}
	
	private void SelectOk(GameObject go)
	{
		if (selectRealIndex != -1)
		{
			if (selectCallback != null)
			{
				// The value passed back is the row's Value, the same ID used to build
				// LDCharacterProperty.
				selectCallback((int)rewardCharList[Mathf.Abs(selectRealIndex)].Value);
			}
			
			CloseClick();
		}
	}

	public override void OnEscape()
	{
		base.OnEscape();
		CloseClick();
	}
}
