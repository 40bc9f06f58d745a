/*
 * Plays a quest's story dialogue as a sequence of table rows while game data is paused, with an
 * optional episode title card first. SetQuest loads the rows for a quest step and shows the first
 * one through NextStep. Each SelectNext either completes the running title fade or typewriter
 * through DirectionEnd, or consumes the next row. When the rows run out, CurrentStepEnd reports
 * the step to the quest manager. Ending step 0, the title phase, reloads the panel with the step
 * number the manager returns, while ending any other step hides the panel.
 */
using System.Collections.Generic;

public class QuestPanel : BasePanel
{
	public UnityEngine.GameObject	TitleGroup;
	public UILabel					TitleLabel;
	public UILabel					SubTitleLabel;
	
	public UnityEngine.GameObject	LeftNPCGroup;
	public UnityEngine.GameObject	LeftNPCSpineRoot;
	public UILabel					LeftNPCNameLabel;
	public UnityEngine.GameObject	LeftTextGroup;
	public UILabel					LeftTextLabel;
	public UILabel					LeftArrowLabel;
	
	public UnityEngine.GameObject	RightNPCGroup;
	public UnityEngine.GameObject	RightNPCSpineRoot;
	public UILabel					RightNPCNameLabel;
	public UILabel					RightArrowLabel;
	public UnityEngine.GameObject	RightTextGroup;
	public UILabel					RightTextLabel;
	
	public UnityEngine.GameObject	SkipButton;

	private int							CurrentQuestIndex;
	/// <summary>
	/// 0 is the title phase; NextStep turns it into 1 when the quest has no episode number.
	/// </summary>
	private int							CurrentStep;
	/// <summary>
	/// Rows still to be shown for the current step; NextStep removes each row as it displays it, so
	/// an empty list means the step is finished.
	/// </summary>
	private List<RowDataContainer.Questtex.DataSegment>		CurrentStepQuestTexList = new List<RowDataContainer.Questtex.DataSegment>();
	/// <summary>
	/// True from when NextStep shows an entry until DirectionEnd completes its animation;
	/// SelectNext and OnEscape use it to complete the animation instead of advancing.
	/// </summary>
	private bool						bDirection = false;
	/// <summary>
	/// Set by Hide so that taps arriving after the panel is hidden do nothing.
	/// </summary>
	private bool						bDestroyed = false;
	/// <summary>
	/// Spine visibility saved by OnEscape and restored by OnEscapeReturn.
	/// </summary>
	private bool						bEscapeReturnLeftNPCSpineActive;
	private bool						bEscapeReturnRightNPCSpineActive;

	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// Subscribed here and removed in both Hide and Destroy, so the handler is not kept after
		// the panel goes away.
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnNewPanelShow;
		Singleton<GameManager>.instance.GamedataManager.SetPause(true);

		// The relay is read as {questIndex, step}; any other relay leaves the panel empty until
		// SetQuest is called directly.
		if (data != null && data.relayValue is object[])
		{
			object[] relays = data.relayValue as object[];
			SetQuest((int)relays[0], (int)relays[1]);
		}
	}
	
	void OnNewPanelShow(BasePanel.PANEL_TYPE panelType)
	{
		// Indicator and ending popup panels do not move this panel, and neither does any panel
		// shown while the app is in the game state.
		if(panelType == BasePanel.PANEL_TYPE.INDICATOR || panelType == BasePanel.PANEL_TYPE.ENDING_POPUP)
			return;

		if ( Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME )
			return;

		// Places the panel 1000 below the last indicator depth and uses the negated value as its
		// panel depth; e.g. a last indicator depth of 500 gives z = -500 and panel depth 500.
		float depth = Singleton<GameManager>.instance.UIManager.GetLastPanelDepth(BasePanel.PANEL_TYPE.INDICATOR) + -1000;
		this.transform.localPosition = Variable.GetVector3(0, 0, depth);
		UIManager.SetPanelDepth(this.gameObject, -(int)depth);
	}

	public void SetQuest(int QuestIndex, int Step = 0)
	{
		LoadQuestTexData(QuestIndex, Step);
		
		// NextStep returns false when the step has no rows, so the step is closed at once instead
		// of leaving an empty panel.
		if(NextStep(true) == false)
			CurrentStepEnd();
	}

	void LoadQuestTexData(int QuestIndex, int Step)
	{
		CurrentStepQuestTexList.Clear();
        // Step 0 reads the rows of step 1 but CurrentStep keeps 0, so NextStep can tell the title
        // phase apart from step 1 itself.
        CurrentStepQuestTexList.AddRange(TableManager.GetQuesttex(QuestIndex, Step != 0 ? Step : (int)1));
		CurrentQuestIndex = QuestIndex;
		CurrentStep = Step;
	}
	
	public bool NextStep(bool bFirstStep = false)
	{
		// Everything is hidden first so that only the group for the entry about to be shown stays
		// visible.
		TitleGroup.SetActive(false);
		LeftNPCGroup.SetActive(false);
		RightNPCGroup.SetActive(false);
		LeftTextGroup.SetActive(false);
		RightTextGroup.SetActive(false);
		SkipButton.SetActive(false);

		// The asset panel's top element is shown again here and is hidden below only while a
		// dialogue row is on screen.
		if( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null )
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}

		if (CurrentStepQuestTexList != null && (CurrentStepQuestTexList.Count > 0))
		{
			bDirection = true;

            RowDataContainer.Quest.DataSegment data = TableManager.GetQuestByIndex(CurrentQuestIndex);
			if (CurrentStep == 0 && data.EpisodeIndex != 0)
			{
				// Outside the first call, the title phase shows nothing but still returns true.
				if (bFirstStep)
				{
					TitleGroup.SetActive(true);
					TitleLabel.text = "Episode " + data.EpisodeIndex.ToString();
					SubTitleLabel.text = "~ " + TextInterpretor.LDStringParser.Format(CurrentStepQuestTexList[0].Title) + " ~";

					// A 3-second fade whose curve holds alpha at 0 for the first half and rises to
					// 1 over the second half.
					TweenAlpha tween = TweenAlpha.Begin(TitleGroup, 3, 1);
					tween.animationCurve = new UnityEngine.AnimationCurve(
						new UnityEngine.Keyframe(0.00f, 0.00f),
						new UnityEngine.Keyframe(0.50f, 0.00f),
						new UnityEngine.Keyframe(1.00f, 1.00f)
						);
					tween.from = 0;
					tween.SetOnFinished(new EventDelegate.Callback(DirectionEnd));

					// Removes every non-null row, so the list is empty after the title and the
					// next SelectNext ends step 0.
					CurrentStepQuestTexList.RemoveAll(item => item != null);
				}
			}
			else
			{
				if (CurrentStep == 0)
					CurrentStep = 1;

				TypewriterEffect tweener = null;

				SkipButton.SetActive(true);

				if( Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null )
					Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(false);
				// ImagePosition 0 fills the left speaker and 1 fills the right speaker.
				switch (CurrentStepQuestTexList[0].ImagePosition)
				{
					case 0:
						LeftNPCGroup.SetActive(true);
						LeftTextGroup.SetActive(true);

						UIManager.CreateSpineStoryIcon(CurrentStepQuestTexList[0].Image, LeftNPCSpineRoot);

						LeftNPCNameLabel.text	= TextInterpretor.LDStringParser.Format(CurrentStepQuestTexList[0].Name);
						LeftTextLabel.text		= TextInterpretor.LDStringParser.Format(CurrentStepQuestTexList[0].Story);
						tweener = LeftTextLabel.gameObject.GetComponent<TypewriterEffect>();
						if (tweener == null)
						{
							tweener = LeftTextLabel.gameObject.AddComponent<TypewriterEffect>();
						}
						if (CurrentStepQuestTexList != null && (CurrentStepQuestTexList.Count > 1))
						{
							LeftArrowLabel.text		= TableManager.ParseUICode("Common_UI_12");
						}
						else
						{
							LeftArrowLabel.text		= TableManager.ParseUICode("Common_UI_12");
						}
						break;
					case 1:
						RightNPCGroup.SetActive(true);
						RightTextGroup.SetActive(true);

						UIManager.CreateSpineStoryIcon(CurrentStepQuestTexList[0].Image, RightNPCSpineRoot);

						RightNPCNameLabel.text	= TextInterpretor.LDStringParser.Format(CurrentStepQuestTexList[0].Name);
						RightTextLabel.text		= TextInterpretor.LDStringParser.Format(CurrentStepQuestTexList[0].Story);
						tweener = RightTextLabel.gameObject.GetComponent<TypewriterEffect>();
						if (tweener == null)
						{
							tweener = RightTextLabel.gameObject.AddComponent<TypewriterEffect>();
						}
						if (CurrentStepQuestTexList != null && (CurrentStepQuestTexList.Count > 1))
						{
							RightArrowLabel.text	= TableManager.ParseUICode("Common_UI_12");
						}
						else
						{
							RightArrowLabel.text	= TableManager.ParseUICode("Common_UI_12");
						}
						break;
				}
                // Callbacks left from the previous row are removed before DirectionEnd is added,
                // so each finished typewriter calls DirectionEnd once.
                tweener.onFinished.RemoveAll(item => item !=null);
                tweener.ResetToBeginning();
                tweener.onFinished.Add(new EventDelegate(new EventDelegate.Callback(DirectionEnd)));
                // The shown row is consumed here; the next SelectNext shows the following row or,
                // when none remains, returns false.
                CurrentStepQuestTexList.RemoveAt(0);
            }
			return true;
		}

		return false;
	}

	public void SelectSkip()
	{
		// Drops every remaining row so that the step ends right away.
		CurrentStepQuestTexList.RemoveRange(0, CurrentStepQuestTexList.Count);
		CurrentStepEnd();
	}

	private void DirectionEnd()
	{
		if (!bDirection)
			return;
		
		// Cleared before finishing the animation, so a callback that reaches DirectionEnd again
		// returns at the guard.
		bDirection = false;

		if (TitleGroup.activeSelf)
		{
			if (TitleLabel.gameObject.GetComponent<TweenAlpha>() != null)
				TitleLabel.gameObject.GetComponent<TweenAlpha>().enabled = false;
			if (SubTitleLabel.gameObject.GetComponent<TweenAlpha>() != null)
				SubTitleLabel.gameObject.GetComponent<TweenAlpha>().enabled = false;

			// Alpha is forced to 1 so that a title cut short is still fully visible.
			TitleLabel.alpha = 1;
			SubTitleLabel.alpha = 1;
		}
		else if (LeftNPCGroup.activeSelf)
		{
			if (LeftTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
				LeftTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
		}
		else if (RightNPCGroup.activeSelf)
		{
			if (RightTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
				RightTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
		}
	}

	public void SelectNext()
	{
		if (bDestroyed)
			return;

		// A tap during an animation only completes it; the following tap advances.
		if (bDirection)
		{
			DirectionEnd();
		}
		else
		{
			if (NextStep() == false)
				CurrentStepEnd();
		}
	}


	private void CurrentStepEnd()
	{
		// EndStep's return value is the step to load after the title phase; for other steps it is
		// not used.
		int memory = Singleton<GameManager>.instance.QuestManager.EndStep(CurrentQuestIndex, CurrentStep);

		if (CurrentStep == 0)
		{
			SetQuest(CurrentQuestIndex, memory);
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.QUEST_PANEL);
		}
	}

	public override void Hide()
	{
		base.Hide();
		
		// Blocks later SelectNext calls and undoes the pause and subscription made in Init.
		bDestroyed =  true;
		Singleton<GameManager>.instance.GamedataManager.SetPause(false);
		Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnNewPanelShow;
		LeftNPCSpineRoot.SetActive(false);
		RightNPCSpineRoot.SetActive(false);
		// The top element is restored only when no quest or tutorial panel is open or reserved to
		// open.
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.QUEST_PANEL) == null
			&& Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null
		    && Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.QUEST_PANEL) == false
		    && Singleton<GameManager>.instance.UIManager.IsReservedPopup(UI_PANEL.TUTORIAL_PANEL) == false
		    && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL) != null )
		{
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).transform.Find("Anchor_TopRight/A_Top1").gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel>().SetGroup();
		}
	}
	
	public override void Destroy()
	{
		base.Destroy();
		
		// Guarded because the GameManager singleton or its UIManager may already be gone when the
		// panel is destroyed.
		if( Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.UIManager != null )
		{
			Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnNewPanelShow;
		}
	}
	
	public override void OnEscape()
	{
        if (bDirection)
        {
            DirectionEnd();
        }
		// Visibility is saved before the spines are hidden so that OnEscapeReturn can restore the
		// same state.
		bEscapeReturnLeftNPCSpineActive = LeftNPCSpineRoot.activeSelf;
		bEscapeReturnRightNPCSpineActive = RightNPCSpineRoot.activeSelf;
		LeftNPCSpineRoot.SetActive(false);
		RightNPCSpineRoot.SetActive(false);
		// During a game that is not yet cleared, time is frozen and the pause panel opens with
		// this panel passed along; otherwise the ending popup opens.
		if ( Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() is APP_STATE_GAME 
			&& !(Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.IsGameClear() )
		{
			float time = 1f;
			
			
			UnityEngine.Time.timeScale = 0;
			
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PAUSE_PANEL, new BaseUIRelayData(UI_PANEL.PAUSE_PANEL, new object[]{time, this}));
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.ENDING_POPUP_PANEL, this));
		}
	}

	public override void OnEscapeReturn()
	{
		base.OnEscapeReturn();
		
			LeftNPCSpineRoot.SetActive(bEscapeReturnLeftNPCSpineActive);
			RightNPCSpineRoot.SetActive(bEscapeReturnRightNPCSpineActive);
	}
}
