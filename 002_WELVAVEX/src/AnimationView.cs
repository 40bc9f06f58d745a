/*
 * Drives an animation preview tool. Awake collects LDPawn components from the objects listed in
 * AnimationViewSources, fills the character list and selects the first character. Choosing a
 * character destroys the previous clone, instantiates a copy of the chosen pawn and lists every
 * override clip that copy carries. Choosing or replaying a clip installs it as the clone's
 * idle-state override, and the pause and step buttons freeze the Animator and nudge its normalized
 * time. The orbit camera's IsBlockUpdate is true except while Left Control is held.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimationView : MonoBehaviour 
{
	// character
	public UIPopupList		kCBCharacter = null;
	public UIPopupList		kCBAnimation = null;

	// animation
	public UIButton			kBtnPlay = null;
	public UIButton			kBtnPlaySlow = null;
	public UIButton			kBtnPause = null;
	public UIButton			kBtnPausePrev = null;
	public UIButton			kBtnPauseNext = null;

	// label for debug
	public UILabel			kLabelCharacter = null;
	public UILabel			kLabelAnimation = null;

	/// <summary>
	/// Found on the main camera in Start, and written every frame in Update.
	/// </summary>
	private CameraOrbit		kOrbitCamera = null;
	
	private GameObject		kCurrentModel = null;

 	private bool			bHoldOnCamera = true;
	/// <summary>
	/// Name of the last requested clip. Play, PlaySlow and both step buttons apply this clip again.
	/// </summary>
	private string			strLastestClipName = string.Empty;
	
	private List<LDPawn>					ltViewModels = new List<LDPawn>();
	/// <summary>
	/// Override clips of the current clone, in the same order as the animation combo items,
	/// searched by name in SetAnimation.
	/// </summary>
	private List<UnityEngine.AnimationClip>	ltAnimationClips = new List<UnityEngine.AnimationClip>();
	
	void Awake()
	{
		// add callback event comboboxes
		EventDelegate.Add(kCBCharacter.onChange, this.ComboClick_Character );
		EventDelegate.Add(kCBAnimation.onChange, this.ComboClick_Animation );
		
		// add callback event buttons
		UIEventListener.Get(kBtnPlay.gameObject).onClick       = this.OnClick_Play;
		UIEventListener.Get(kBtnPlaySlow.gameObject).onClick   = this.OnClick_PlaySlow;
		UIEventListener.Get(kBtnPause.gameObject).onClick	   = this.OnClick_Pause;
		UIEventListener.Get(kBtnPausePrev.gameObject).onClick  = this.OnClick_PausePrev;
		UIEventListener.Get(kBtnPauseNext.gameObject).onClick  = this.OnClick_PauseNext;

		// initialize
		AnimationViewSources kSources = FindObjectOfType<AnimationViewSources>();
		// With no AnimationViewSources in the scene, both lists stay empty and Initialize is never
		// called.
		if( kSources != null )
		{
			foreach( GameObject kGo in kSources.ltViewSources.ToArray() )
			{
				LDPawn kPawn = kGo.GetComponent<LDPawn>();
				if( kPawn != null )
					ltViewModels.Add(kPawn);
			}
			this.Initialize();
		}
	}
	
	void Start()
	{
		kOrbitCamera = Camera.main.gameObject.GetComponent<CameraOrbit>();
	}
	
	void Update()
	{	
       // Pressing Left Control unblocks the orbit camera, and releasing it blocks the camera
       // again.
       if( Input.GetKeyDown(KeyCode.LeftControl) ) 
			bHoldOnCamera = false;
		else if( bHoldOnCamera == false && Input.GetKeyUp(KeyCode.LeftControl) )
			bHoldOnCamera = true;
				
		kOrbitCamera.IsBlockUpdate = bHoldOnCamera;
	}

	void ComboClick_Character()
	{
		OnSelectedCharacter(kCBCharacter.value);
	}
	void ComboClick_Animation()
	{
		SetAnimation(kCBAnimation.value);
	}

	public void OnClick_Play(GameObject go)
	{
		SetAnimation(strLastestClipName);
	}
	public void OnClick_PlaySlow(GameObject go)
	{
		SetAnimation(strLastestClipName);

		Animator kAnimator = kCurrentModel.GetComponent<Animator>();
		if( kAnimator != null )
		{
			// SetAnimation has just reset speed to 1, and this drops it to 0.15, so the clip
			// replays at 15% speed.
			kAnimator.speed = 0.15f;
		}
	}

	public void OnClick_Pause(GameObject go)
	{
		Animator kAnimator = kCurrentModel.GetComponent<Animator>();
		if( kAnimator != null )
		{
			kAnimator.speed = 0.0f;
		}
	}

	public void OnClick_PausePrev(GameObject go)
	{
		Animator kAnimator = kCurrentModel.GetComponent<Animator>();
		if( kAnimator != null )
		{
			// If the clip is still running, the last clip is set again before the Animator is
			// frozen.
			if( kAnimator.speed > 0.0f )
			{
				SetAnimation(strLastestClipName);
			}
			
			kAnimator.speed = 0.0f;
			
			// Layer 0 is the only layer inspected.
			AnimatorStateInfo kStateInfo = kAnimator.GetCurrentAnimatorStateInfo(0);
			if( kStateInfo.normalizedTime > 0.0f )
			{
				// Steps back by 0.5% of the state length in seconds, applied to normalized time.
				// For example, a 2 s state moves back by 0.01. No step is taken at time 0.
				kAnimator.ForceStateNormalizedTime(kStateInfo.normalizedTime-(kStateInfo.length*0.005f));
			}
		}
	}
	public void OnClick_PauseNext(GameObject go)
	{
		Animator kAnimator = kCurrentModel.GetComponent<Animator>();
		if( kAnimator != null )
		{
			if( kAnimator.speed > 0.0f )
			{
				SetAnimation(strLastestClipName);
			}
			
			kAnimator.speed = 0.0f;

			AnimatorStateInfo kStateInfo = kAnimator.GetCurrentAnimatorStateInfo(0);
			// Steps forward only while normalized time is below 1. For example, a 2 s state at 0.5
			// moves to 0.51.
			if( kStateInfo.normalizedTime < 1.0f )
			{
				kAnimator.ForceStateNormalizedTime(kStateInfo.normalizedTime+(kStateInfo.length*0.005f));
			}
			
		}
	}

	/// <summary>
	/// Records and shows the name even when no model is loaded, so Play can use it later. With a
	/// model loaded, this resets speed to 1 and hands the clip whose name matches to the pawn's
	/// idle state. If no clip matches, Find yields null and that null is passed on.
	/// </summary>
	void SetAnimation(string strAnimation)
	{
		strLastestClipName = strAnimation;
		kLabelAnimation.text = strLastestClipName;

		if( kCurrentModel == null )
			return;
		
		Animator kAnimator = kCurrentModel.GetComponent<Animator>();
		if( kAnimator != null )
		{
			kAnimator.speed = 1.0f;

			LDPawn kPawn = kCurrentModel.GetComponent<LDPawn>();
			if( kPawn != null )
			{
				kPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Idle, 
			                          	ltAnimationClips.Find(x=>x.name==strAnimation));
			}
		}
	}

	/// <summary>
	/// Rebuilds the character list from ltViewModels and selects the first entry. With no models,
	/// nothing is selected and the animation list stays empty.
	/// </summary>
	public void Initialize()
	{
		// clear
		kCBCharacter.items.Clear();
		kCBAnimation.items.Clear();

		foreach( LDPawn kPawn in ltViewModels.ToArray() )
		{
			kCBCharacter.AddItem(kPawn.name);
		}

		if(kCBCharacter.items.Count >0)		
			OnSelectedCharacter(kCBCharacter.items[0]);
	}
		
	/// <summary>
	/// Destroys the previous clone first, so only one preview model exists at a time. The character
	/// label is updated before the name is looked up.
	/// </summary>
	public void OnSelectedCharacter(string strCharacter)
	{
		if( kCurrentModel != null )
		{
			DestroyImmediate(kCurrentModel);
		}
		
		kLabelCharacter.text = strCharacter;
				
		// Pawns are matched by GameObject name, and with duplicate names the first one wins.
		LDPawn kPawn = ltViewModels.Find(x=>x.name==strCharacter);	
		
		if( kPawn == null )
			return ;
		
		GameObject kSourceModel = kPawn.gameObject;
		kCurrentModel = Instantiate(kSourceModel) as GameObject;
		
		if( kCurrentModel != null )
		{
			// From this point kPawn is the clone's component, not the source's.
			kPawn = kCurrentModel.GetComponent<LDPawn>();
			if( kPawn == null )
				return ;		
			
			// initialize shadow
			CharacterGenerator.InitShadow(kCurrentModel, ProjectionShadowProp.TextureSize.Tex_512, true, 0.35f);			
			
			// back up original
			kCBAnimation.items.Clear();
			ltAnimationClips.Clear();
			// Clip names and clips are appended together in nested order, so animation item i
			// names ltAnimationClips[i].
			foreach( var kOverrideInfo in kPawn.ltOverrideClipInfos.ToArray() )
			{
				foreach( var kClip in kOverrideInfo.ltOverrideClips.ToArray() )
				{
					kCBAnimation.items.Add( kClip.name );
					ltAnimationClips.Add(kClip);
				}
			}	
		}
	}
}
