/*
 * Plays the intro sequence row by row from the intro table, then marks the intro as seen and asks
 * the server for the character list. Init resets the panel and schedules the first NextStep
 * through DelayNextStep. NextStep lays out each row as centered fading lines or as a left or right
 * NPC speech box with a typewriter, and it sets bDirection while that animation runs. Clicks go
 * through SelectNext: the first click completes a running animation via DirectionEnd, and the next
 * one advances via CurrentStepEnd. SelectSkip jumps to a row's FullSkip target, and rows 1, 2 and
 * 4 carry special camera, sound and effect handling.
 */
using UnityEngine;
using System.Collections;

public class IntroEndPanel : BasePanel
{
	public Collider	EventButton;
	public GameObject CenterGroup;
	public UIGrid CenterTextGrid;
	public GameObject ArrowObject;
	public GameObject NextLabel;
	public GameObject NextGroup;
	public GameObject EffectRoot;

	public GameObject LeftNPCGroup;
	public GameObject LeftNPCSpineRoot;
	public UILabel LeftNPCNameLabel;
	public GameObject LeftNPCIconImage;
	public GameObject LeftEffectRoot;
	public GameObject LeftTextGroup;
	public UILabel LeftTextLabel;
	public UILabel LeftArrowLabel;
	
	public GameObject RightNPCGroup;
	public GameObject RightNPCSpineRoot;
	public UILabel RightNPCNameLabel;
	public GameObject RightTextGroup;
	public UILabel RightTextLabel;
	public UILabel RightArrowLabel;
	
	/// <summary>
	/// Row index passed to TableManager.GetIntroByIndex. It is 0 before the first step and NextStep
	/// increments it before the lookup, so the first row shown is 1. DelayNextStep timers compare
	/// against it to tell whether the step has already changed.
	/// </summary>
	private int CurrentIntroIndex = 0;
	
	/// <summary>
	/// True from NextStep until DirectionEnd, while the current step's text animation is still
	/// playing. It decides whether a click finishes the animation or advances to the next step.
	/// </summary>
	private bool bDirection = false;
	/// <summary>
	/// Visibility of the spine roots, saved by OnEscape and restored by OnEscapeReturn.
	/// </summary>
	private bool bEscapeReturnLeftNPCSpineActive;
	private bool bEscapeReturnRightNPCSpineActive;
	
	public GameObject	IntroTextLabel;
	public GameObject	StartEffect;
	public GameObject	StartEffectStay;
	public GameObject	NPCDirectionEffect;

	public GameObject	FadeInPanel;
	public GameObject	WillFadeBackPanel;

	/// <summary>
	/// Looping fire effect instance stored by MakeFireEffect. Leaving row 1 attaches an
	/// auto-destruct to it so it fades out.
	/// </summary>
	public GameObject kSenarioFireStayEffect;

	/// <summary>
	/// Found by name in Init and may stay null. Rows 2 and 4 use it to enable the camera and to
	/// drive its animator and vignette.
	/// </summary>
	GameObject	kIntroCamera;
	/// <summary>
	/// Set by the first IntroEndExit so the seen-flag write and the character list request happen
	/// only once.
	/// </summary>
	bool bIntroEndReq = false;
	public GameObject SkipButton;
	/// <summary>
	/// All groups are hidden before the first step. FadeInEnd is called directly, so the first row
	/// appears after 0.5 s, the same moment the fire effect spawns.
	/// </summary>
	public override void Init(UI_PANEL panel, BaseUIRelayData data)
	{
		base.Init(panel, data);

		// 변수 초기화.
		CurrentIntroIndex = 0;
		LeftNPCGroup.SetActive(false);
		LeftTextGroup.SetActive(false);
		RightNPCGroup.SetActive(false);
		RightTextGroup.SetActive(false);
		CenterGroup.SetActive(false);

		// Event Listener
		UIEventListener.Get(EventButton.gameObject).onClick 	   = SelectNext;

		kIntroCamera = GameObject.Find("intro_Camera");
		if(kIntroCamera != null)
		{
			kIntroCamera.camera.enabled = true;
		}
		StartCoroutine(MakeFireEffect(0.5f));
		FadeInEnd();
	}

	#region Fade
	/// <summary>
	/// Fades FadeInPanel from opaque to clear over 1 s after a 0.5 s delay and respawns the fire
	/// effect. FadeInEnd then hides the panel and schedules the next step.
	/// </summary>
	void FadeIn()
	{
		FadeInPanel.SetActive(true);
		TweenAlpha talpha = TweenAlpha.Begin(FadeInPanel, 1f, 0);
		talpha.from = 1;
		talpha.delay = 0.5f;
		StartCoroutine(MakeFireEffect(0.5f));
		talpha.onFinished.Add(new EventDelegate(FadeInEnd));
	}
	void FadeInEnd()
	{
		FadeInPanel.SetActive(false);
		StartCoroutine(DelayNextStep(0.5f));
	}
	/// <summary>
	/// Clears EffectRoot after the wait so a repeated call does not stack effects. It then spawns
	/// the one-shot start effect and the stay effect 560 units lower, and keeps the stay effect for
	/// a later fade-out.
	/// </summary>
	IEnumerator MakeFireEffect(float DelayTime)
	{
		yield return new WaitForSeconds(DelayTime);
		NGUITools.RemoveAllChild(EffectRoot);
		UIDirectionManager.ShowUIEff(EffectRoot, ResourceManager.LoadPrefap(StartEffect), Vector3.zero, Vector3.zero, 50, 2);
		kSenarioFireStayEffect = UIDirectionManager.ShowUIEff(EffectRoot, ResourceManager.LoadPrefap(StartEffectStay), Variable.GetVector3(0, -560, 0), Vector3.zero, 50, 1);
	}
	#endregion


	/// <summary>
	/// Advances CurrentIntroIndex and builds that row's screen. It returns false without touching
	/// the screen when no row exists, which leaves the index one past the last row; the following
	/// click then reaches CurrentStepEnd with no row and ends the intro.
	/// </summary>
	bool NextStep()
	{
		CurrentIntroIndex++;
		RowDataContainer.Intro.DataSegment data = TableManager.GetIntroByIndex(CurrentIntroIndex);

		// 다음 안내가 있을때
		if(data != null)
		{
			bDirection = true;
			TypewriterEffect tween = null;

			// Every group is hidden first so only the layout chosen below for this row stays
			// visible.
			LeftNPCGroup.SetActive(false);
			LeftTextGroup.SetActive(false);
			RightNPCGroup.SetActive(false);
			RightTextGroup.SetActive(false);
			CenterGroup.SetActive(false);
			LeftEffectRoot.SetActive(false);

			SkipButton.SetActive(true);
			// 가운데 정렬
			if(data.PositionType == 1)
			{
				CenterGroup.SetActive(true);
				ArrowObject.SetActive( true );
				NextGroup.SetActive( false );
				// Center text is only rebuilt when Image is "0". Other values leave the grid
				// content unchanged and start no fade that would call DirectionEnd.
				if("0" != data.Image)
				{
					
				}
				else
				{				
					// Row 1 uses an orange bottom gradient; other centered rows use green.
					if(data.Index == 1)
					{
						MakeTextLsit(TextInterpretor.LDStringParser.Format(data.Story), Color.white, new Color(0.84f,0.58f,0.35f));
					}
					else
					{
						MakeTextLsit(TextInterpretor.LDStringParser.Format(data.Story), Color.white, new Color(0.52f,0.86f,0.35f));
					}
				}

				// Row 1 hides the arrow and the next prompt, and EndDirectionCheck shows NextGroup
				// once its text has finished.
				if(data.Index == 1)
				{
					Singleton<SoundManager>.instance.PlaySoundsByKey("Senario_Burning");
					ArrowObject.SetActive( false );
					NextGroup.SetActive( false );
				}
				else if(data.Index == 2)
				{
					Singleton<SoundManager>.instance.StopSoundsByKey("Dungeon_hard");
					SkipButton.SetActive(false);
					// Row 2 hides skip and advances by itself after 5 s, unless the index changes
					// first.
					StartCoroutine(DelayNextStep(5f));

					ArrowObject.SetActive(false);

					kIntroCamera.camera.enabled = true;
					TweenColor tcolor = WillFadeBackPanel.GetComponent<TweenColor>();
					if(tcolor != null)
					{
						tcolor.enabled = true;
					}
				}
			}
			// 대상 캐릭터가 있을때. 좌우
			else
			{
				// 좌
				if( data.ImagePosition == 0 )
				{
					LeftNPCGroup.SetActive( true );
					LeftNPCIconImage.SetActive( true );
					LeftTextGroup.SetActive( true );

					// Builds the speaker's spine icon from the row's Image under the left root.
					UIManager.CreateSpineStoryIcon(data.Image, LeftNPCSpineRoot);

					LeftNPCNameLabel.text = TextInterpretor.LDStringParser.Format(data.Name);
					LeftTextLabel.text = TextInterpretor.LDStringParser.Format(data.Story);
					tween = LeftTextLabel.gameObject.GetComponent<TypewriterEffect>();
					if(tween == null)
					{
						tween = LeftTextLabel.gameObject.AddComponent<TypewriterEffect>();
					}
					if(TableManager.GetIntroByIndex(CurrentIntroIndex + 1) != null)
					{
						LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
					}
					else
					{
						LeftArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
					}
				}
				// 우
				else if( data.ImagePosition == 1 )
				{
					RightNPCGroup.SetActive( true );
					RightTextGroup.SetActive( true );

					UIManager.CreateSpineStoryIcon(data.Image, RightNPCSpineRoot);

					RightNPCNameLabel.text = TextInterpretor.LDStringParser.Format(data.Name);
					RightTextLabel.text = TextInterpretor.LDStringParser.Format(data.Story);
					tween = RightTextLabel.gameObject.GetComponent<TypewriterEffect>();
					if(tween == null)
					{
						tween = RightTextLabel.gameObject.AddComponent<TypewriterEffect>();
					}
					if(TableManager.GetIntroByIndex(CurrentIntroIndex + 1) != null)
					{
						RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
					}
					else
					{
						RightArrowLabel.text = TableManager.ParseUICode("Common_UI_12");
					}
				}
				// Row 4 is a transition. It retriggers the intro camera animation and the
				// vignette, fades the back panel, and clears the left speaker's name and text. It
				// then advances by itself after 1.5 s.
				if(data.Index == 4)
				{
					kIntroCamera.camera.enabled = true;
					Animator pAni = kIntroCamera.GetComponent<Animator>();
					if(pAni!=null)
					{
						pAni.SetTrigger("NextCamera");
					}
					IPS_Vignette pVig = kIntroCamera.GetComponent<IPS_Vignette>();
					if(pVig != null)
					{
						pVig.PlayTweenAnimation(IPS_Vignette.TweenStyle.Style_PingPong);
					}
					TweenColor tcolor = WillFadeBackPanel.GetComponent<TweenColor>();
					if(tcolor != null)
					{
						UISprite pSprite =  WillFadeBackPanel.GetComponent<UISprite>();
						if(pSprite != null)
						{
							// Restarts the color tween from the sprite's current alpha down to
							// 0.005 over 1 s, played once.
							tcolor.tweenFactor = 0.0f;
							tcolor.from.a = pSprite.color.a;
							tcolor.to.a = 0.005f;
							tcolor.duration = 1.0f;
							tcolor.style = UITweener.Style.Once;
							tcolor.Play(true);
						}
					}
					Singleton<SoundManager>.instance.PlaySoundsByKey("Senario_Goddess");
					LeftNPCIconImage.SetActive(false);
					LeftNPCNameLabel.text = string.Empty;
					LeftTextLabel.text = string.Empty;
					SkipButton.SetActive(false);
					StartCoroutine(DelayNextStep(1.5f));
					LeftEffectRoot.SetActive(true);
					UIDirectionManager.ShowUIEff(LeftEffectRoot, ResourceManager.LoadPrefap(NPCDirectionEffect), Vector3.zero, Vector3.zero, 50, 2);
				}
			}

			// 타입라이터 이팩트
			if(null != tween)
			{
				// Clears delegates left from earlier steps so the reused TypewriterEffect calls
				// DirectionEnd only once per step, then restarts typing.
				tween.onFinished.RemoveAll( item => item != null );
				tween.ResetToBeginning();
				tween.onFinished.Add( new EventDelegate( DirectionEnd ) );
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 중앙 텍스트
	/// </summary>
	/// <param name="NewText"></param>
	void MakeTextLsit(string NewText, Color colorTop, Color colorBottom)
	{
		// Builds one label per line of the centered story, and the lines fade in one after another
		// over 1.5 s each. With three lines the fades start at 0, 1.5 and 3 s, and the last ends
		// at 4.5 s, when its tween calls DirectionEnd. Empty lines are dropped, so text with no
		// lines makes no labels and no DirectionEnd call.
		NGUITools.RemoveAllChild(CenterTextGrid.gameObject);
		string[] strArr = NewText.Split(new string[]{"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < strArr.Length; i++)
		{
			GameObject newObj = NGUITools.AddChild(CenterTextGrid.gameObject, IntroTextLabel);
			newObj.GetComponent<UILabel>().text = strArr[i];
			newObj.GetComponent<UILabel>().gradientTop = colorTop;
			newObj.GetComponent<UILabel>().gradientBottom = colorBottom;
			newObj.GetComponent<UILabel>().alpha = 0.0f;
			TweenAlpha talpha = TweenAlpha.Begin(newObj, 1.5f, 1f);
			talpha.from = 0.0f;
			talpha.delay = i*1.5f;
			if (i == strArr.Length-1)
			{
				talpha.onFinished.Add(new EventDelegate(DirectionEnd));
			}
		}
		CenterTextGrid.Reposition();
	}

	/// <summary>
	/// DelayNextStep
	/// </summary>
	IEnumerator DelayNextStep(float fTime)
	{
		// Records the index at scheduling time, and the step is only taken if no click or skip has
		// moved the index during the wait. For example, row 2 schedules with index 2; if the user
		// moves to 3 first, the timer sees 3 and does nothing, so a stale timer never advances
		// twice.
		int nStartIndex = CurrentIntroIndex;
		yield return new WaitForSeconds(fTime);
		if(nStartIndex == CurrentIntroIndex)
			NextStep();
	}

	/// <summary>
	/// 연출 종료.
	/// </summary>
	void DirectionEnd()
	{
		// 셀렉트 처리를 했다면, 연출이 종료된것.
		if( !bDirection )
			return;

		// 가운데 텍스트가 바로 있다.
		if(CenterGroup.activeSelf)
		{
			bool bSuccess = true;
			for(int i = 0; i < CenterTextGrid.transform.childCount; i++)
			{
				Transform pTransChild = CenterTextGrid.transform.GetChild(i);
				// Removes every still-running fade and sets its label fully opaque, so all lines
				// appear at once. bDirection is cleared below, so any late callback returns at the
				// guard.
				if(pTransChild.GetComponent<TweenAlpha>() != null && pTransChild.GetComponent<TweenAlpha>().enabled)
				{
					Destroy(pTransChild.GetComponent<TweenAlpha>());
					if(pTransChild.GetComponent<UILabel>() != null)
					{
						pTransChild.GetComponent<UILabel>().alpha = 1.0f;
					}
				}
			}
			if(bSuccess)
			{
				bDirection = false;
				EndDirectionCheck();
			}
		}
		else if(LeftNPCGroup.activeSelf)
		{
			// bDirection is cleared before Finish, so if finishing the typewriter raises
			// onFinished, the re-entered DirectionEnd returns at the guard.
			bDirection = false;
			if(LeftTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
			   LeftTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
			EndDirectionCheck();
		}
		else if(RightNPCGroup.activeSelf)
		{
			bDirection = false;
			if(RightTextLabel.gameObject.GetComponent<TypewriterEffect>() != null)
			   RightTextLabel.gameObject.GetComponent<TypewriterEffect>().Finish();
			EndDirectionCheck();
		}
	}

	/// <summary>
	/// 연출이 종료될때 처리 사항
	/// </summary>
	void EndDirectionCheck()
	{
		// Only row 1 reacts when its text is done, by showing the NextGroup prompt that NextStep
		// hid.
		RowDataContainer.Intro.DataSegment data = TableManager.GetIntroByIndex(CurrentIntroIndex);
		if(data != null)
		{
			switch(data.Index)
			{
				case 1:
					NextGroup.SetActive( true );

					break;
			}
		}
	}

	/// <summary>
	/// Click handler for EventButton. A click during an animation only completes it; a click after
	/// it advances.
	/// </summary>
	public void SelectNext( GameObject kGameobject )
	{
		if(bDirection)
		{
			DirectionEnd();
		}
		else
		{
			CurrentStepEnd();
		}
	}
	/// <summary>
	/// Completes any running animation, then jumps to the row named by FullSkip. When the row is
	/// missing or is already its own FullSkip target, the intro ends.
	/// </summary>
	public void SelectSkip()
	{
		if(bDirection)
		{
			DirectionEnd();
		}
		RowDataContainer.Intro.DataSegment data = TableManager.GetIntroByIndex(CurrentIntroIndex);
		SkipButton.SetActive(false);
		if(data != null && data.Index !=  data.FullSkip)
		{
			if(data.Index == 1)
			{
				// Row 1 only skips while its centered text is visible. It fades the fire stay
				// effect over 0.5 s before the delayed step.
				if(CenterGroup.activeSelf)
				{
					CenterGroup.SetActive(false);
					NcAutoDestruct fireStayDeco = kSenarioFireStayEffect.AddComponent<NcAutoDestruct>();
					if(fireStayDeco != null)
					{
						fireStayDeco.m_fLifeTime = 0.5f;		
						fireStayDeco.m_fSmoothDestroyTime = 0.5f;
					}
					// Setting the index to FullSkip-1 lets NextStep's increment land on FullSkip:
					// FullSkip 5 sets 4, and the next step shows row 5. DelayNextStep starts after
					// this assignment, so its captured index matches and the step fires.
					CurrentIntroIndex = data.FullSkip-1;
					StartCoroutine(DelayNextStep(1.75f));
				}
			}
			else
			{
				// 연출, 시연 이펙트가 발생하는경우 이펙트 제거.
				if(data.Index == 4)
				{
					NGUITools.RemoveAllChild(EffectRoot);
				}
				CurrentIntroIndex= data.FullSkip-1;
				NextStep();
			}
		}
		else
		{
			IntroEndExit();
		}
	}

	/// <summary>
	/// Records the intro as seen in PlayerPrefs under a key built from the account uid, then
	/// requests the character list.
	/// </summary>
	void IntroEndExit()
	{
		if( bIntroEndReq )
			return;

		bIntroEndReq = true;

		WELVAVEX.Account dbAccount = Singleton<GameManager>.instance.NetdataManager.GetAccount();
		PlayerPrefs.SetString("ShowIntro_"+dbAccount.uid,"1");
		Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
	}
	/// <summary>
	/// Advances normally, without a jump. Row 1 fades out the fire and moves on after 1.75 s, row 4
	/// clears EffectRoot first, other rows advance at once, and a missing row ends the intro.
	/// </summary>
	void CurrentStepEnd()
	{
		RowDataContainer.Intro.DataSegment data = TableManager.GetIntroByIndex(CurrentIntroIndex);
		if(data != null)
		{
			if(data.Index == 1)
			{
				if(CenterGroup.activeSelf)
				{
					CenterGroup.SetActive(false);
					NcAutoDestruct fireStayDeco = kSenarioFireStayEffect.AddComponent<NcAutoDestruct>();
					if(fireStayDeco != null)
					{
						fireStayDeco.m_fLifeTime = 0.5f;		
						fireStayDeco.m_fSmoothDestroyTime = 0.5f;
					}
					StartCoroutine(DelayNextStep(1.75f));
				}
			}
			else
			{
				// 연출, 시연 이펙트가 발생하는경우 이펙트 제거.
				if(data.Index == 4)
				{
					NGUITools.RemoveAllChild(EffectRoot);
				}
				NextStep();
			}
		}
		else
		{
			IntroEndExit();
		}
	}
	public override void OnEscape()
	{
		if(bDirection)
		{
			DirectionEnd();
		}
		// Hides the spine roots while the ending popup is open; the popup receives this panel.
		// Their prior visibility is kept for OnEscapeReturn.
		bEscapeReturnLeftNPCSpineActive = LeftNPCSpineRoot.activeSelf;
		bEscapeReturnRightNPCSpineActive = RightNPCSpineRoot.activeSelf;

		LeftNPCSpineRoot.SetActive(false);
		RightNPCSpineRoot.SetActive(false);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, new BaseUIRelayData(UI_PANEL.ENDING_POPUP_PANEL, this));
	}

	public override void OnEscapeReturn()
	{
		base.OnEscapeReturn();
		
		LeftNPCSpineRoot.SetActive(bEscapeReturnLeftNPCSpineActive);
		RightNPCSpineRoot.SetActive(bEscapeReturnRightNPCSpineActive);
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	/// <summary>
	/// Hiding the panel also hides both spine roots.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		LeftNPCSpineRoot.SetActive(false);
		RightNPCSpineRoot.SetActive(false);
	}
}
