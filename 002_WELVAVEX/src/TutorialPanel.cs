/*
 * Drives an on-screen guide that walks the player through a queue of guide steps. Each step pairs
 * a guide table row with a route of (panel, child path) entries, which the row-based
 * ProcessTutorial fills from the static page-key table. CheckStep looks at the front of the queue
 * and does one of three things: highlights the target on the furthest open route panel, highlights
 * a close or back button that leads there, or shows an NPC dialogue for steps without a page key.
 * The highlight is a clone of the real control placed under TargetRoot; clicking it runs ClickObj,
 * which forwards OnClick to the original and rescans, while UIManager page-show events advance the
 * queue when the player navigates without the clone. When the queue runs dry, the shared end
 * sequence runs EndAction once, closes the panel and asks TutorialManager for the next lobby
 * tutorial.
 */
using System;
using System.Collections.Generic;
using WELVAVEX;
using UnityEngine;

public class TutorialPanel : BasePanel
{
	/// <summary>
	/// Template routes keyed by page key, built once in the static constructor. Each list runs from
	/// the first panel to open to the last one, and the row-based ProcessTutorial copies it into a
	/// step, so trimming a step's route never alters the template.
	/// </summary>
	private static Dictionary<string, List<GuideItem>> tutorialStepList;

	/// <summary>
	/// Holder of the pointing effect. Its UIPanel alpha is zeroed to hide it and faded from 0 to 1
	/// over 0.7 seconds whenever a target is highlighted.
	/// </summary>
	public GameObject FocusEffRoot;

	/// <summary>
	/// Rotated 0 degrees when the clone sits in the upper half of TargetRoot and -180 degrees when
	/// it sits in the lower half.
	/// </summary>
	public GameObject FocusEff;

	/// <summary>
	/// Bounce tween for the pointer, with the sign of its from and to values matching the side
	/// chosen for FocusEff, e.g. -85 to -55 for a target in the upper half.
	/// </summary>
	public TweenPosition FocusTween;

	/// <summary>
	/// Parent of the clickable clone of the highlighted control; its children are removed when the
	/// click or page change is handled.
	/// </summary>
	public Transform TargetRoot;

	public GameObject FocusImage;

	public GameObject GuideGroup;

	public GameObject GuideBack;

	/// <summary>
	/// The real control behind the current clone, or null when nothing is linked. Route targets are
	/// deactivated while the clone stands in for them, and ClickObj reactivates the original and
	/// sends it OnClick.
	/// </summary>
	public GameObject OriginObject;

	/// <summary>
	/// NPC spine visibility saved by OnEscape and restored by OnEscapeReturn.
	/// </summary>
	private bool bEscapeReturnLeftNPCSpineActive;

	public GameObject NPCSpineRoot;

	public UILabel NPCNameLabel;

	public UILabel DescLabel;

	public GameObject DescGroup;

	public GameObject DescBack;

	public UILabel ArrowLabel;

	public GameObject SkipButton;

	public GameObject FullSkipButton;

	/// <summary>
	/// Set when a dialogue step is shown. DirectionEnd clears it, so the first SelectNext only
	/// completes the typed text and the next one advances.
	/// </summary>
	private bool bDirection;

	/// <summary>
	/// Callback run once when the queue is exhausted and cleared afterwards; each ProcessTutorial
	/// call replaces it.
	/// </summary>
	public Action EndAction;

	/// <summary>
	/// Pending steps, with the step on screen at index 0. The row-based ProcessTutorial keeps them
	/// ordered by GuideIndex.
	/// </summary>
	private List<TutorialItem> CurTutorialSteps = new List<TutorialItem>();

	/// <summary>
	/// Created once in Init so that the same instance can be added to a clone's trigger and later
	/// removed by reference in OnShowPanel.
	/// </summary>
	private EventDelegate ClickObjEventDelegate;

	private EventDelegate CloseObjEventDelegate;

	/// <summary>
	/// Stops one page change from being handled twice. Whichever of ClickObj and OnShowPanel runs
	/// first sets it, and it is cleared only when a new highlight is built or rows are queued.
	/// </summary>
	private bool bClickCheck;

	/// <summary>
	/// Set by ClickObj when the Page_Char_Item_Make route is finished. The panel then stays blank
	/// until OnHidePanel sees UI_DIRECTION_PANEL hide and resumes the queue.
	/// </summary>
	private bool bDelayHideDirectionPanel;

	/// <summary>
	/// The click delegates must exist before ProcessTutorial runs, because CheckStep's callbacks
	/// attach them to clones. The relay value is expected to carry the guide step rows to queue.
	/// </summary>
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);
		ClickObjEventDelegate = new EventDelegate(ClickObj);
		CloseObjEventDelegate = new EventDelegate(ClickPopupClose);
		if (data != null && data.relayValue != null)
		{
			ProcessTutorial(data.relayValue as RowDataContainer.GuideStep.DataSegment[]);
		}
	}

	/// <summary>
	/// Fills tutorialStepList with one route per page key. An entry with an empty object name marks
	/// a destination panel: once that panel is open, CheckStep counts the route as walked and
	/// completes the step without highlighting anything.
	/// </summary>
	static TutorialPanel()
	{
		Dictionary<string, List<GuideItem>> dictionary = new Dictionary<string, List<GuideItem>>();
		// Example: Page_Dungeon_1_1 leads from the main panel's battle button through the battle
		// map and stage map to the entry panel's enter button. If the stage map is already open,
		// CheckStep starts at its stage button.
		List<GuideItem> value = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
			new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10101"),
			new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/ButtonGroup/EnterButton")
		};
		dictionary.Add("Page_Dungeon_1_1", value);
		List<GuideItem> value2 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/LuckyShopButton")
		};
		dictionary.Add("Page_Summon_Move", value2);
		List<GuideItem> value3 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/LuckyShopButton"),
			new GuideItem(UI_PANEL.LUCKY_BOX_PANEL, "Anchor_BotRight/A_Bottom/ButtonGroup/FreeButton")
		};
		dictionary.Add("Page_Summon_Use", value3);
		List<GuideItem> value4 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
			new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
			new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/teamSelectButton")
		};
		dictionary.Add("Page_Team_Move", value4);
		List<GuideItem> value5 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
			new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
			new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/teamSelectButton"),
			new GuideItem(UI_PANEL.TEAM_SELECT_PANEL, "Anchor_MidCenter/Center/CharacterListGroup/CharacterScroll View/WrapContent/2")
		};
		// Same first four panels as Page_Team_Move, extended by a target on the team select panel.
		dictionary.Add("Page_Team_Add", value5);
		List<GuideItem> value6 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/AdventureButton"),
			new GuideItem(UI_PANEL.STAGE_MAP_PANEL, "Anchor_MidCenter/StageRoot/1/StageButtonRoot/10102"),
			new GuideItem(UI_PANEL.STAGE_MAP_ENTER_PAENL, "Anchor_MidCenter/Center/teamSelectButton"),
			new GuideItem(UI_PANEL.TEAM_SELECT_PANEL, "Anchor_MidCenter/Center/RBBtnGroup/EnterButton")
		};
		dictionary.Add("Page_Dungeon_1_2", value6);
		// The asset panel's home button is the first entry, so it is highlighted only when none of
		// the later panels shows its target.
		List<GuideItem> value7 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/CharacterButton"),
			new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/10020"),
			new GuideItem(UI_PANEL.CHARACTER_INFO_PANEL, "Anchor_MidCenter/Left/EquipmentItemGorup/Root2/3")
		};
		dictionary.Add("Page_Char_Item_Move", value7);
		// Two consecutive entries sit on CHARACTER_INFO_PANEL. The route trim in CheckStep matches
		// by object name, so each one is removed separately.
		List<GuideItem> value8 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/CharacterButton"),
			new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/10020"),
			new GuideItem(UI_PANEL.CHARACTER_INFO_PANEL, "Anchor_MidCenter/Left/EquipmentItemGorup/Root2/3"),
			new GuideItem(UI_PANEL.CHARACTER_INFO_PANEL, "Anchor_MidCenter/Right/TabItemRoot/CharacterInfoTabEquipment(Clone)/EvolutionGroup/EvolutionButton")
		};
		dictionary.Add("Page_Char_Item_Make", value8);
		List<GuideItem> value9 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotLeft/A_Bottom/LBBtnGroup/CharacterButton"),
			new GuideItem(UI_PANEL.CHARACTER_LIST_PANEL, "Anchor_MidCenter/Center/CharacterList/CharacterScrollView/CharacterWrapContent/10020"),
			new GuideItem(UI_PANEL.CHARACTER_INFO_PANEL, "Anchor_MidCenter/Right/Tab/2")
		};
		dictionary.Add("Page_Char_Skill_Move", value9);
		List<GuideItem> value10 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.ASSET_PANEL, "Anchor_TopRight/A_Top1/Grid/HomeButton"),
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup/TrainButton"),
			new GuideItem(UI_PANEL.TRAINING_PANEL, string.Empty)
		};
		dictionary.Add("Page_Training_Move", value10);
		List<GuideItem> value11 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/HeroesTowerButton"),
			new GuideItem(UI_PANEL.HEROES_TOWER_MAP_PANEL, string.Empty)
		};
		dictionary.Add("Page_SoulTower_Move", value11);
		List<GuideItem> value12 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/PvPButton"),
			new GuideItem(UI_PANEL.PVP_BATTLE_LIST_PAENL, string.Empty)
		};
		dictionary.Add("Page_PvP_Honor_Move", value12);
		List<GuideItem> value13 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/FriendButton"),
			new GuideItem(UI_PANEL.FRIENDBOSS_MAIN_PANEL, string.Empty)
		};
		dictionary.Add("Page_Ruins_Move", value13);
		List<GuideItem> value14 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/WeeklyButton"),
			new GuideItem(UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL, string.Empty)
		};
		dictionary.Add("Page_Ancient_Move", value14);
		List<GuideItem> value15 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/ImmortalButton"),
			new GuideItem(UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, string.Empty)
		};
		dictionary.Add("Page_Immortal_Move", value15);
		List<GuideItem> value16 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/TrainningTicketButton"),
			new GuideItem(UI_PANEL.HEROES_BATTLE_MAIN_PANEL, string.Empty)
		};
		dictionary.Add("Page_HeroSparring_Move", value16);
		List<GuideItem> value17 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/JewelButton"),
			new GuideItem(UI_PANEL.JEWEL_FOREST_PANEL, string.Empty)
		};
		dictionary.Add("Page_GemForest_Move", value17);
		List<GuideItem> value18 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/SpiritSanctum"),
			new GuideItem(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL, string.Empty)
		};
		dictionary.Add("Page_SpritSanctum_Move", value18);
		List<GuideItem> value19 = new List<GuideItem>
		{
			new GuideItem(UI_PANEL.MAIN_PANEL, "Anchor_BotRight/A_Bottom/RBBtnGroup/BattleButton"),
			new GuideItem(UI_PANEL.BATTLE_MAP_PANEL, "Anchor_MidCenter/Scroll View/Center/MultiPVPButton"),
			new GuideItem(UI_PANEL.MULTI_PVP_PANEL, string.Empty)
		};
		dictionary.Add("Page_PvP_Victory_Move", value19);
		tutorialStepList = dictionary;
	}

	/// <summary>
	/// Queues ready-made steps as given, without the duplicate check or GuideIndex ordering of the
	/// row overload, then subscribes to UIManager events and shows the first step.
	/// </summary>
	public void ProcessTutorial(TutorialItem[] tutorialSteps, Action NewEndAction = null)
	{
		EndAction = NewEndAction;
		CurTutorialSteps.AddRange(tutorialSteps);
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
		Singleton<GameManager>.instance.UIManager.OnHidePanel += OnHidePanel;
		CheckStep();
	}

	/// <summary>
	/// Builds one step per guide row, skipping rows whose Index is already queued, and inserts each
	/// before the first queued step with a larger GuideIndex, so equal values keep arrival order.
	/// Example: queued GuideIndex 1, 3, 5 plus a new row with 4 gives 1, 3, 4, 5; a new row with 5
	/// goes after the existing 5.
	/// </summary>
	public void ProcessTutorial(RowDataContainer.GuideStep.DataSegment[] guideStepDatas, Action NewEndAction = null)
	{
		EndAction = NewEndAction;
		// Cleared so that the next click or page show after this call is handled.
		bClickCheck = false;
		for (int i = 0; i < guideStepDatas.Length; i++)
		{
			bool flag = false;
			for (int j = 0; j < CurTutorialSteps.Count; j++)
			{
				if (CurTutorialSteps[j].guideData.Index == guideStepDatas[i].Index)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				TutorialItem tutorialItem = new TutorialItem();
				tutorialItem.guideData = guideStepDatas[i];
				// A row whose page key has no template gets an empty route. CheckStep then shows
				// it as dialogue if its page key is empty or "0", and otherwise completes it
				// straight away.
				if (tutorialStepList.ContainsKey(guideStepDatas[i].PageKey))
				{
					tutorialItem.guideList.AddRange(tutorialStepList[guideStepDatas[i].PageKey].ToArray());
				}
				bool flag2 = false;
				for (int k = 0; k < CurTutorialSteps.Count; k++)
				{
					if (CurTutorialSteps[k].guideData.GuideIndex > tutorialItem.guideData.GuideIndex)
					{
						flag2 = true;
						CurTutorialSteps.Insert(k, tutorialItem);
						break;
					}
				}
				if (!flag2)
				{
					CurTutorialSteps.Add(tutorialItem);
				}
			}
		}
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
		Singleton<GameManager>.instance.UIManager.OnHidePanel += OnHidePanel;
		CheckStep();
	}

	/// <summary>
	/// Resets the overlay, then walks the queue from the front until one step produces something to
	/// show, completing and dropping steps that need nothing shown. Highlights are built in
	/// SetOnShowAnimationEnd callbacks, so they appear only after the owning panel's show
	/// animation, and CheckStep returns as soon as one is scheduled.
	/// </summary>
	private void CheckStep()
	{
		DescGroup.SetActive(false);
		GuideGroup.SetActive(false);
		GuideBack.SetActive(true);
		DescBack.SetActive(false);
		SkipButton.SetActive(false);
		FullSkipButton.SetActive(false);
		// Hides the pointer until a highlight fades it back in.
		FocusEffRoot.GetComponent<UIPanel>().alpha = 0f;
		// Restores the asset panel's top-right group, which a dialogue step hides.
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject
				.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}
		// No control is linked to a clone until a highlight callback sets one.
		OriginObject = null;
		int i = 0;
		while (i < CurTutorialSteps.Count)
		{
			bool bFindPanel = false;
			int j;
			// Scans the route from its last entry backwards, so the open panel furthest along the
			// route wins. Example: on Page_Dungeon_1_1 with both the main panel and the stage map
			// open, j = 2 is tested first and the stage button is highlighted.
			for (j = CurTutorialSteps[i].guideList.Count - 1; j >= 0; j--)
			{
				// For these page keys, the stored last entered normal stage is pinned to a fixed
				// ID before any panel is checked, written only when it differs.
				if (CurTutorialSteps[i].guideData.PageKey == "Page_Dungeon2_1_Team" && Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() != "10201")
				{
					Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID("10201");
				}
				if (CurTutorialSteps[i].guideData.PageKey == "Page_Dungeon2_2_Team")
				{
					if (Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() != "10202")
					{
						Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID("10202");
					}
				}
				else if (CurTutorialSteps[i].guideData.PageKey == "Page_Dungeon2_3_Team" && Singleton<GameManager>.instance.GamedataManager.GetLastEnterNormalStageID() != "10203")
				{
					Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID("10203");
				}
				// An open asset sub page takes priority and its close button is highlighted
				// instead. Clicking that clone runs ClickPopupClose, which closes the page and
				// rescans. If the sub page has no button named CloseButton, the route check below
				// goes ahead.
				GameObject subPagePanel = Singleton<GameManager>.instance.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL);
				if (subPagePanel != null)
				{
					GuideGroup.SetActive(true);
					Transform CloseTargetTrans = null;
					UIButton[] componentsInChildren = subPagePanel.transform.GetComponentsInChildren<UIButton>(true);
					// When several buttons are named CloseButton, the last one found is used.
					foreach (UIButton uIButton in componentsInChildren)
					{
						if (((UnityEngine.Object)uIButton).name == "CloseButton")
						{
							CloseTargetTrans = uIButton.transform;
						}
					}
					if (CloseTargetTrans != null)
					{
						subPagePanel.GetComponent<BasePanel>().SetOnShowAnimationEnd(delegate
						{
							FocusEffRoot.transform.position = CloseTargetTrans.position;
							// Parenting under the original's parent before copying localScale,
							// then moving under TargetRoot, keeps the clone at the original's
							// world scale, because the parent setter preserves world transforms.
							GameObject gameObject2 = Util.CopyGameObject(CloseTargetTrans.gameObject, CloseTargetTrans.position, CloseTargetTrans.rotation, true);
							gameObject2.transform.parent = CloseTargetTrans.parent;
							gameObject2.transform.localScale = CloseTargetTrans.localScale;
							gameObject2.transform.parent = TargetRoot;
							// Flattens z so the clone lies on TargetRoot's plane.
							gameObject2.transform.localPosition = Variable.GetVector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y, 0f);
							UIManager.SetPanelDepth(base.gameObject, base.GetComponent<UIPanel>().depth);
							bClickCheck = false;
							if (gameObject2.GetComponent<UIButton>() != null)
							{
								// Drops click handlers copied with the button so that the clone
								// runs only the tutorial handler.
								gameObject2.GetComponent<UIButton>().onClick.Clear();
							}
							if (gameObject2.GetComponent<UIEventTrigger>() != null)
							{
								gameObject2.GetComponent<UIEventTrigger>().onClick.Clear();
								gameObject2.GetComponent<UIEventTrigger>().onClick.Add(CloseObjEventDelegate);
							}
							else
							{
								gameObject2.AddComponent<UIEventTrigger>().onClick.Add(CloseObjEventDelegate);
							}
							OriginObject = CloseTargetTrans.gameObject;
							// Lets NGUI rebind the clone's widgets to the panel they now sit
							// under.
							NGUITools.MarkParentAsChanged(gameObject2);
							Vector3 localPosition2 = gameObject2.transform.localPosition;
							// Target in the upper half: the pointer keeps its rotation and is
							// lowered by the collider's center plus half its height. Example: a
							// BoxCollider with center y 0 and height 80 moves FocusEffRoot 40
							// units down.
							if (localPosition2.y >= 0f)
							{
								FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 0f);
								FocusTween.to = Variable.GetVector3(0f, -55f, 0f);
								FocusTween.from = Variable.GetVector3(0f, -85f, 0f);
								float num3 = 0f;
								if (CloseTargetTrans.collider != null && CloseTargetTrans.collider is BoxCollider)
								{
									num3 -= (CloseTargetTrans.collider as BoxCollider).center.y + (CloseTargetTrans.collider as BoxCollider).size.y / 2f;
								}
								num3 += FocusEffRoot.transform.localPosition.y;
								FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, num3, 0f);
							}
							else
							{
								// Target in the lower half: the pointer is turned by -180 degrees
								// and raised by the same amount instead.
								FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -180f);
								FocusTween.to = Variable.GetVector3(0f, 55f, 0f);
								FocusTween.from = Variable.GetVector3(0f, 85f, 0f);
								float num4 = 0f;
								if (CloseTargetTrans.collider != null && CloseTargetTrans.collider is BoxCollider)
								{
									num4 += (CloseTargetTrans.collider as BoxCollider).center.y + (CloseTargetTrans.collider as BoxCollider).size.y / 2f;
								}
								num4 += FocusEffRoot.transform.localPosition.y;
								FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, num4, 0f);
							}
							FocusImage.transform.position = gameObject2.transform.position;
							TweenAlpha.Begin(FocusEffRoot, 0.7f, 1f).from = 0f;
						});
						// Only the close button is highlighted this time; the route resumes after
						// ClickPopupClose rescans.
						return;
					}
				}
				// This route panel is not open, so the entry one step earlier is tried.
				if (!(Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[i].guideList[j].panel) != null))
				{
					continue;
				}
				GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[i].guideList[j].panel);
				// An empty object name means the destination panel is open. The entries before it
				// are dropped and the scan ends with bFindPanel set, so the code after the loop
				// completes the step.
				if (string.IsNullOrEmpty(CurTutorialSteps[i].guideList[j].ObjName))
				{
					bFindPanel = true;
					if (j > 0)
					{
						CurTutorialSteps[i].guideList.RemoveRange(0, j);
					}
					j = -1;
					break;
				}
				// On the battle map, each of these page keys sets a focus index before the target
				// is looked up.
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_SoulTower_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(4);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_PvP_Honor_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(5);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_Ruins_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(2);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_Ancient_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(7);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_Immortal_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(1);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_HeroSparring_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(6);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_GemForest_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(8);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_SpritSanctum_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(9);
				}
				if (panel.GetComponent<BattleMapPanel>() != null && CurTutorialSteps[i].guideData.PageKey == "Page_PvP_Victory_Move")
				{
					panel.GetComponent<BattleMapPanel>().SetFocus(10);
				}
				// Main panel button states are refreshed before the target's activeInHierarchy is
				// tested below.
				if (panel.GetComponent<MainPanel>() != null)
				{
					panel.GetComponent<MainPanel>().CheckActiveBtn();
				}
				if (panel.GetComponent<MainPanel>() != null && CurTutorialSteps[i].guideList[j].ObjName.Contains("Anchor_MidLeft/A_Left/MidLeftButtonGroup/LMBtnGroup"))
				{
					panel.GetComponent<MainPanel>().SetLMBtnGroup(false);
				}
				Transform TargetTrans = panel.transform.Find(CurTutorialSteps[i].guideList[j].ObjName);
				// A missing or inactive target sends the scan to the previous entry.
				// TrainingPanel_N is the exception: its target is looked up again once the show
				// animation has ended.
				if (panel.GetComponent<TrainingPanel_N>() == null && (TargetTrans == null || !TargetTrans.gameObject.activeInHierarchy))
				{
					continue;
				}
				// Copied into a local so that the callback can match the route entry by this name.
				string FindObjectName = CurTutorialSteps[i].guideList[j].ObjName;
				panel.GetComponent<BasePanel>().SetOnShowAnimationEnd(delegate
				{
					if (panel.GetComponent<TrainingPanel_N>() != null)
					{
						// If the training target is still missing after the animation, the whole
						// check runs again.
						TargetTrans = panel.transform.Find(FindObjectName);
						if (TargetTrans == null || !TargetTrans.gameObject.activeInHierarchy)
						{
							CheckStep();
							return;
						}
					}
					GuideGroup.SetActive(true);
					FocusEffRoot.transform.position = TargetTrans.position;
					GameObject gameObject = Util.CopyGameObject(TargetTrans.gameObject, TargetTrans.position, TargetTrans.rotation, true);
					// The original is hidden so that only the clone is visible and clickable;
					// ClickObj reactivates it before forwarding the click.
					TargetTrans.gameObject.SetActive(false);
					// The clone keeps no drag-scroll link to the original's scroll view.
					if (gameObject.GetComponent<UIDragScrollView>() != null)
					{
						UnityEngine.Object.Destroy(gameObject.GetComponent<UIDragScrollView>());
					}
					if (panel.GetComponent<BaseGamePanel>() != null)
					{
						EFXUIRenderQueue[] componentsInChildren2 = gameObject.GetComponentsInChildren<EFXUIRenderQueue>(true);
						foreach (EFXUIRenderQueue obj5 in componentsInChildren2)
						{
							obj5.PanelOverRenderQueue = 0;
						}
					}
					gameObject.transform.parent = TargetTrans.parent;
					gameObject.transform.localScale = TargetTrans.localScale;
					gameObject.transform.parent = TargetRoot;
					gameObject.transform.localPosition = Variable.GetVector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0f);
					UIManager.SetPanelDepth(base.gameObject, base.GetComponent<UIPanel>().depth);
					gameObject.GetComponentsInChildren<MonoBehaviour>(true);
					// A fresh highlight re-arms handling of the next click or page change.
					bClickCheck = false;
					if (gameObject.GetComponent<UIButton>() != null)
					{
						gameObject.GetComponent<UIButton>().onClick.Clear();
					}
					// The clone ends up with a UIEventTrigger whose only click handler is
					// ClickObj, and the trigger is added if the original had none.
					if (gameObject.GetComponent<UIEventTrigger>() != null)
					{
						gameObject.GetComponent<UIEventTrigger>().onClick.Clear();
						gameObject.GetComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
					}
					else
					{
						gameObject.AddComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
					}
					OriginObject = TargetTrans.gameObject;
					NGUITools.MarkParentAsChanged(gameObject);
					Vector3 localPosition = gameObject.transform.localPosition;
					if (localPosition.y >= 0f)
					{
						FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 0f);
						FocusTween.to = Variable.GetVector3(0f, -55f, 0f);
						FocusTween.from = Variable.GetVector3(0f, -85f, 0f);
						float num = 0f;
						if (TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
						{
							num -= (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y / 2f;
						}
						num += FocusEffRoot.transform.localPosition.y;
						FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, num, 0f);
					}
					else
					{
						FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -180f);
						FocusTween.to = Variable.GetVector3(0f, 55f, 0f);
						FocusTween.from = Variable.GetVector3(0f, 85f, 0f);
						float num2 = 0f;
						if (TargetTrans.collider != null && TargetTrans.collider is BoxCollider)
						{
							num2 += (TargetTrans.collider as BoxCollider).center.y + (TargetTrans.collider as BoxCollider).size.y / 2f;
						}
						num2 += FocusEffRoot.transform.localPosition.y;
						FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, num2, 0f);
					}
					FocusImage.transform.position = gameObject.transform.position;
					TweenAlpha.Begin(FocusEffRoot, 0.7f, 1f).from = 0f;
					bFindPanel = true;
					// Drops route entries up to and including the first one with this object name,
					// so the remaining route starts after the highlighted target. Example: a
					// four-entry route highlighted at its third entry keeps only the fourth.
					// Highlighting the last entry empties the route, which ClickObj and
					// OnShowPanel treat as the step being finished.
					for (int k = 0; k < CurTutorialSteps[i].guideList.Count; k++)
					{
						if (CurTutorialSteps[i].guideList[k].ObjName == FindObjectName)
						{
							CurTutorialSteps[i].guideList.RemoveRange(0, k + 1);
							break;
						}
					}
				});
				return;
			}
			// No route panel showed a visible target, but the route is not finished, so the asset
			// panel's back button is highlighted as the way back. Its click goes through ClickObj,
			// which keeps the step because its route is not empty, and CheckStep then scans again.
			if (!bFindPanel && CurTutorialSteps[i].guideList.Count > 0)
			{
				GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL);
				if (panel != null)
				{
					panel.GetComponent<BasePanel>().SetOnShowAnimationEnd(delegate
					{
						GuideGroup.SetActive(true);
						Transform transform = panel.transform.Find("Anchor_TopLeft/A_Top1/BackButton");
						FocusEffRoot.transform.position = transform.position;
						GameObject gameObject = Util.CopyGameObject(transform.gameObject, transform.position, transform.rotation, true);
						gameObject.transform.parent = transform.parent;
						gameObject.transform.localScale = transform.localScale;
						gameObject.transform.parent = TargetRoot;
						gameObject.transform.localPosition = Variable.GetVector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, 0f);
						bClickCheck = false;
						if (gameObject.GetComponent<UIButton>() != null)
						{
							gameObject.GetComponent<UIButton>().onClick.Clear();
						}
						if (gameObject.GetComponent<UIEventTrigger>() != null)
						{
							gameObject.GetComponent<UIEventTrigger>().onClick.Clear();
							gameObject.GetComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
						}
						else
						{
							gameObject.AddComponent<UIEventTrigger>().onClick.Add(ClickObjEventDelegate);
						}
						OriginObject = transform.gameObject;
						NGUITools.MarkParentAsChanged(gameObject);
						Vector3 localPosition = gameObject.transform.localPosition;
						if (localPosition.y >= 0f)
						{
							FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 0f);
							FocusTween.to = Variable.GetVector3(0f, -55f, 0f);
							FocusTween.from = Variable.GetVector3(0f, -85f, 0f);
							float num = 0f;
							if (transform.collider != null && transform.collider is BoxCollider)
							{
								num -= (transform.collider as BoxCollider).center.y + (transform.collider as BoxCollider).size.y / 2f;
							}
							num += FocusEffRoot.transform.localPosition.y;
							FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, num, 0f);
						}
						else
						{
							FocusEff.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -180f);
							FocusTween.to = Variable.GetVector3(0f, 55f, 0f);
							FocusTween.from = Variable.GetVector3(0f, 85f, 0f);
							float num2 = 0f;
							if (transform.collider != null && transform.collider is BoxCollider)
							{
								num2 += (transform.collider as BoxCollider).center.y + (transform.collider as BoxCollider).size.y / 2f;
							}
							num2 += FocusEffRoot.transform.localPosition.y;
							FocusEffRoot.transform.localPosition = Variable.GetVector3(FocusEffRoot.transform.localPosition.x, num2, 0f);
						}
						FocusImage.transform.position = gameObject.transform.position;
						TweenAlpha.Begin(FocusEffRoot, 0.7f, 1f).from = 0f;
					});
					return;
				}
			}
			// A page step that gets here has either finished its route or found no asset panel to
			// step back with. It is dropped, after TutorialManager advances when Clear is 1, and
			// the next step then sits at index i.
			if (!string.IsNullOrEmpty(CurTutorialSteps[i].guideData.PageKey) && !(CurTutorialSteps[i].guideData.PageKey == "0"))
			{
				if (CurTutorialSteps[i].guideData.Clear == 1)
				{
					Singleton<GameManager>.instance.TutorialManager.NextTutorial(CurTutorialSteps[i].guideData.GuideIndex);
				}
				CurTutorialSteps.RemoveAt(i);
				i--;
				i++;
				continue;
			}
			// Steps with an empty or "0" page key are NPC dialogue. Each is removed from the queue
			// as soon as it is shown, so the rest of the panel sees the next step at index 0 while
			// the text is on screen.
			SkipButton.SetActive(true);
			RowDataContainer.Guide.DataSegment guideByIndex = TableManager.GetGuideByIndex(CurTutorialSteps[i].guideData.GuideIndex);
			// The full skip button appears only when this step's guide table row has a non-zero
			// FullSkip.
			if (guideByIndex != null && guideByIndex.FullSkip != 0)
			{
				FullSkipButton.SetActive(true);
			}
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject
					.SetActive(false);
			}
			DescGroup.SetActive(true);
			GuideBack.SetActive(false);
			DescBack.SetActive(true);
			bDirection = true;
			UIManager.CreateSpineStoryIcon(CurTutorialSteps[i].guideData.NPCImage, NPCSpineRoot);
			NPCNameLabel.text = CurTutorialSteps[i].guideData.Name;
			DescLabel.text = TextInterpretor.LDStringParser.Format(CurTutorialSteps[i].guideData.Story, new object[0]);
			// With Clear 1, TutorialManager advances as soon as the dialogue is shown, before the
			// player reads it.
			if (CurTutorialSteps[i].guideData.Clear == 1)
			{
				Singleton<GameManager>.instance.TutorialManager.NextTutorial(CurTutorialSteps[i].guideData.GuideIndex);
			}
			CurTutorialSteps.RemoveAt(i);
			if (CurTutorialSteps.Count > 0)
			{
				ArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
			}
			else
			{
				ArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
			}
			// The name label's typewriter is restarted if it has one; the description label gets
			// one if it has none.
			TypewriterEffect typewriterEffect = NPCNameLabel.gameObject.GetComponent<TypewriterEffect>();
			if (typewriterEffect != null)
			{
				typewriterEffect.ResetToBeginning();
			}
			typewriterEffect = DescLabel.gameObject.GetComponent<TypewriterEffect>();
			if (typewriterEffect == null)
			{
				typewriterEffect = DescLabel.gameObject.AddComponent<TypewriterEffect>();
			}
			// Every existing finish handler is removed before DirectionEnd is added, so repeated
			// dialogue steps do not stack handlers.
			typewriterEffect.onFinished.RemoveAll((EventDelegate item) => item != null);
			typewriterEffect.ResetToBeginning();
			typewriterEffect.onFinished.Add(new EventDelegate(DirectionEnd));
			return;
		}
		// Queue exhausted: runs the end sequence that is shared with the click and event handlers.
		if (EndAction != null)
		{
			EndAction();
		}
		EndAction = null;
		CloseClick();
		Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
	}

	/// <summary>
	/// Skip button handler: drops the dialogue steps at the front of the queue, then shows the
	/// first page step through CheckStep. A dialogue step with Clear 1 stops the skip: it is
	/// removed, TutorialManager advances to its GuideIndex, and the method returns without calling
	/// CheckStep. Example: dialogues A and B with Clear 0 followed by page step C removes A and B
	/// and then highlights C.
	/// </summary>
	public void SelectSkip()
	{
		for (int i = 0; i < CurTutorialSteps.Count; i++)
		{
			if (string.IsNullOrEmpty(CurTutorialSteps[i].guideData.PageKey) || CurTutorialSteps[i].guideData.PageKey == "0")
			{
				if (CurTutorialSteps[i].guideData.Clear == 1)
				{
					int guideIndex = CurTutorialSteps[i].guideData.GuideIndex;
					CurTutorialSteps.RemoveAt(i);
					Singleton<GameManager>.instance.TutorialManager.NextTutorial(guideIndex);
					return;
				}
				CurTutorialSteps.RemoveAt(i);
				// Steps back so that the element which moved into slot i is examined next.
				i--;
				continue;
			}
			CheckStep();
			return;
		}
		CheckStep();
	}

	/// <summary>
	/// Asks for confirmation with the Guide_FullSkip_Warning message. The full skip request,
	/// carrying the current guide step, is sent only on confirmation and is answered in
	/// FullSkipAck.
	/// </summary>
	public void SelectFullSkip()
	{
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guide_FullSkip_Warning", null, delegate
		{
			EFGuideFullSkip.Req req = new EFGuideFullSkip.Req();
			req.guide = Singleton<GameManager>.instance.NetdataManager.GetGuide().step;
			req.SetCallBack(FullSkipAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		}, null, false);
	}

	/// <summary>
	/// Applies the server's full skip answer (new guide step, rewards and purchase limits), then
	/// closes the panel without running EndAction or the lobby tutorial check.
	/// </summary>
	private void FullSkipAck(string data)
	{
		EFGuideFullSkip.Ack ack = NJson.Decode<EFGuideFullSkip.Ack>(data);
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject
				.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}
		Singleton<GameManager>.instance.NetdataManager.SetGuideStep(ack.guide);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 3, 0L, 0L, 0L);
		// num counts down so that only the last limit update passes true as its final argument.
		// Example: three keys give 2, 1, 0, so the flag is true on the third call only.
		int num = ack.limits.Count;
		foreach (string key in ack.limits.Keys)
		{
			num--;
			Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(int.Parse(key), ack.limits[key], num <= 0);
		}
		CloseClick();
	}

	/// <summary>
	/// Resumes the queue that ClickObj held back for Page_Char_Item_Make once UI_DIRECTION_PANEL
	/// hides; other hide events are ignored.
	/// </summary>
	private void OnHidePanel(UI_PANEL panel)
	{
		if (bDelayHideDirectionPanel && panel == UI_PANEL.UI_DIRECTION_PANEL)
		{
			bDelayHideDirectionPanel = false;
			if (CurTutorialSteps.Count <= 0)
			{
				if (EndAction != null)
				{
					EndAction();
				}
				EndAction = null;
				CloseClick();
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
			}
			else
			{
				CheckStep();
			}
		}
	}

	/// <summary>
	/// Handles a page or non-stacking page opening without the clone being clicked; if ClickObj
	/// already handled the change, bClickCheck is set and this returns. It reads
	/// CurTutorialSteps[0] without a count check, so it relies on a step being queued while
	/// subscribed.
	/// </summary>
	private void OnShowPanel(BasePanel.PANEL_TYPE panelType)
	{
		if (panelType != BasePanel.PANEL_TYPE.PAGE && panelType != BasePanel.PANEL_TYPE.NOT_STACK_PAGE)
		{
			return;
		}
		if (bClickCheck)
		{
			return;
		}
		bClickCheck = true;
		// A finished route completes the first step. An unfinished one stays queued so that
		// CheckStep continues from the newly opened page.
		if (CurTutorialSteps[0].guideList.Count <= 0)
		{
			if (CurTutorialSteps[0].guideData.Clear == 1)
			{
				Singleton<GameManager>.instance.TutorialManager.NextTutorial(CurTutorialSteps[0].guideData.GuideIndex);
			}
			CurTutorialSteps.RemoveAt(0);
		}
		// Without a clone under TargetRoot, nothing is torn down or rebuilt here.
		if (TargetRoot.childCount <= 0 || (UnityEngine.Object)TargetRoot.GetChild(0) == (UnityEngine.Object)null)
		{
			return;
		}
		// The handler is detached by reference before the clone is destroyed.
		if ((UnityEngine.Object)TargetRoot.GetChild(0).GetComponent<UIButton>() != (UnityEngine.Object)null)
		{
			TargetRoot.GetChild(0).GetComponent<UIButton>().onClick.Remove(ClickObjEventDelegate);
		}
		else if ((UnityEngine.Object)TargetRoot.GetChild(0).GetComponent<UIEventTrigger>() != (UnityEngine.Object)null)
		{
			TargetRoot.GetChild(0).GetComponent<UIEventTrigger>().onClick.Remove(ClickObjEventDelegate);
		}
		NGUITools.RemoveAllChild(TargetRoot.gameObject);
		OriginObject = null;
		if (CurTutorialSteps.Count <= 0)
		{
			if (EndAction != null)
			{
				EndAction();
			}
			EndAction = null;
			CloseClick();
			Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
		}
		else
		{
			CheckStep();
		}
	}

	/// <summary>
	/// Close-button path: removes the clone, sends OnClick to the real close button and rescans.
	/// The route is not trimmed, so the same step continues on the page underneath.
	/// </summary>
	private void ClickPopupClose()
	{
		NGUITools.RemoveAllChild(TargetRoot.gameObject);
		if ((UnityEngine.Object)OriginObject != (UnityEngine.Object)null)
		{
			OriginObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		OriginObject = null;
		CheckStep();
	}

	/// <summary>
	/// Clone click path. The first handled call sets bClickCheck, so OnShowPanel ignores a page
	/// show triggered by the forwarded OnClick, and further clicks before the next highlight do
	/// nothing. A step whose route is now empty is completed and removed; otherwise it stays at the
	/// front for CheckStep.
	/// </summary>
	private void ClickObj()
	{
		if (!bClickCheck)
		{
			bClickCheck = true;
			NGUITools.RemoveAllChild(TargetRoot.gameObject);
			bDelayHideDirectionPanel = false;
			if (CurTutorialSteps[0].guideList.Count <= 0)
			{
				if (CurTutorialSteps[0].guideData.Clear == 1)
				{
					Singleton<GameManager>.instance.TutorialManager.NextTutorial(CurTutorialSteps[0].guideData.GuideIndex);
				}
				if (CurTutorialSteps[0].guideData.PageKey == "Page_Char_Item_Make")
				{
					bDelayHideDirectionPanel = true;
				}
				CurTutorialSteps.RemoveAt(0);
			}
			UIEventTrigger.current = null;
			if ((UnityEngine.Object)OriginObject != (UnityEngine.Object)null)
			{
				// The original was hidden while cloned, so it is shown again before it receives
				// OnClick.
				OriginObject.SetActive(true);
				OriginObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			OriginObject = null;
			if (!bDelayHideDirectionPanel)
			{
				if (CurTutorialSteps.Count <= 0)
				{
					if (EndAction != null)
					{
						EndAction();
					}
					EndAction = null;
					CloseClick();
					Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
				}
				else
				{
					CheckStep();
				}
			}
			else
			{
				// Held for Page_Char_Item_Make: everything is hidden, including the guide
				// background, until OnHidePanel resumes the queue.
				DescGroup.SetActive(false);
				GuideGroup.SetActive(false);
				GuideBack.SetActive(false);
				DescBack.SetActive(false);
				SkipButton.SetActive(false);
				FullSkipButton.SetActive(false);
				FocusEffRoot.GetComponent<UIPanel>().alpha = 0f;
			}
		}
	}

	/// <summary>
	/// Next button: while text is typing it only completes the text; otherwise it runs the end
	/// sequence on an empty queue or shows the next step.
	/// </summary>
	public void SelectNext()
	{
		if (bDirection)
		{
			DirectionEnd();
		}
		else if (CurTutorialSteps.Count <= 0)
		{
			if (EndAction != null)
			{
				EndAction();
			}
			EndAction = null;
			CloseClick();
			Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
		}
		else
		{
			CheckStep();
		}
	}

	private void ProcessNextStep()
	{
		if (!bDelayHideDirectionPanel)
		{
			if (CurTutorialSteps.Count <= 0)
			{
				if (EndAction != null)
				{
					EndAction();
				}
				EndAction = null;
				CloseClick();
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L);
			}
			else
			{
				CheckStep();
			}
		}
		else
		{
			DescGroup.SetActive(false);
			GuideGroup.SetActive(false);
			GuideBack.SetActive(true);
			DescBack.SetActive(false);
			SkipButton.SetActive(false);
			FullSkipButton.SetActive(false);
			FocusEffRoot.GetComponent<UIPanel>().alpha = 0f;
		}
	}

	/// <summary>
	/// Polls each frame for the in-game guide keys while neither dialogue nor the guide background
	/// is showing. For InGameGuide_1 and 2 it reruns CheckStep on every such frame. For 3 and 4 it
	/// reruns it only once the first route entry's object exists and that object's skill slot
	/// returns a condition that is non-empty and not "0".
	/// </summary>
	private void LateUpdate()
	{
		if (CurTutorialSteps != null && CurTutorialSteps.Count > 0 && !DescGroup.activeSelf && !GuideBack.activeSelf && (CurTutorialSteps[0].guideData.PageKey == "InGameGuide_1" || CurTutorialSteps[0].guideData.PageKey == "InGameGuide_2"))
		{
			CheckStep();
		}
		// This check reads guideList[0], so steps with these keys need a non-empty route.
		if (CurTutorialSteps != null && CurTutorialSteps.Count > 0 && !DescGroup.activeSelf && !GuideBack.activeSelf && (CurTutorialSteps[0].guideData.PageKey == "InGameGuide_3" || CurTutorialSteps[0].guideData.PageKey == "InGameGuide_4") && Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[0].guideList[0].panel) != null && Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[0].guideList[0].panel).transform.Find(CurTutorialSteps[0].guideList[0].ObjName) != null)
		{
			string condition = Singleton<GameManager>.instance.UIManager.GetPanel(CurTutorialSteps[0].guideList[0].panel).transform.Find(CurTutorialSteps[0].guideList[0].ObjName).GetComponent<Common_SkillInGame>().ldSlotAgent.ValidateInstaceEffectCondition(false);
			if (!string.IsNullOrEmpty(condition) && condition != string.Empty && condition != "0")
			{
				CheckStep();
			}
		}
	}

	/// <summary>
	/// Completes the typewriter on both labels so that the full text shows. It is also the
	/// description typewriter's finish handler, so after the text ends on its own the next
	/// SelectNext advances, and the bDirection guard makes repeat calls do nothing.
	/// </summary>
	private void DirectionEnd()
	{
		if (!bDirection)
		{
			return;
		}
		bDirection = false;
		if (NPCNameLabel.gameObject.GetComponent<TypewriterEffect>() != null)
		{
			NPCNameLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
		}
		if (DescLabel.gameObject.GetComponent<TypewriterEffect>() != null)
		{
			DescLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
		}
	}

	/// <summary>
	/// Unsubscribes from UIManager so that later page events no longer drive this queue. The asset
	/// panel's top-right group is restored only when no quest or tutorial panel is open or
	/// reserved.
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
		Singleton<GameManager>.instance.UIManager.OnHidePanel -= OnHidePanel;
		NPCSpineRoot.SetActive(false);
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null && !Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) && !Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL) && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject
				.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}
	}

	/// <summary>
	/// Back-key handling: completes any typing text, then remembers and hides the NPC spine. During
	/// an uncleared game it stops time and opens the pause panel; otherwise it opens the ending
	/// popup.
	/// </summary>
	public override void OnEscape()
	{
		if (bDirection)
		{
			DirectionEnd();
		}
		bEscapeReturnLeftNPCSpineActive = NPCSpineRoot.activeSelf;
		NPCSpineRoot.SetActive(false);
		if (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME && !(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear())
		{
			float num = 1f;
			// A timeScale of 0 freezes scaled time while the pause panel is open.
			Time.timeScale = 0f;
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, new BaseUIRelayData(UI_PANEL.PAUSE_PANEL, num, this));
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.ENDING_POPUP_PANEL, this));
		}
	}

	/// <summary>
	/// Restores the NPC spine to the visibility saved in OnEscape.
	/// </summary>
	public override void OnEscapeReturn()
	{
		base.OnEscapeReturn();
		NPCSpineRoot.SetActive(bEscapeReturnLeftNPCSpineActive);
	}
}
