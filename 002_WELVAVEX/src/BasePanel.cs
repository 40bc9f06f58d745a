/*
 * Base class for UI panels shown by UIManager. Init records the panel id and relay data, starts
 * the open animations, retargets anchors, localizes text, and pushes PAGE panels onto the
 * UIManager page stack that BackClick walks. Open and close animations are counted in
 * ShowAnimationCount and HideAnimationCount; each finished animation decrements its counter, and
 * the matching callback fires once when the counter reaches zero. Hide runs the close-start
 * actions, plays either the per-group slide animations or the configured close direction, and
 * disables child colliders. It then removes the panel from UIManager.activePanel, either at once
 * or through DelayDestroy. Subclasses override Init, Hide, Destroy and GetPanelData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BasePanel : MonoBehaviour
{
    /// <summary>
    /// Shortcut to the GameManager singleton for subclasses.
    /// </summary>
    protected GameManager myGM { get { return Singleton<GameManager>.instance; } }
    public enum PANEL_TYPE
    {
        NONE = 0,
        PAGE = 1,
        NOT_STACK_PAGE = 5, // pageStack에 넣지 않는 panel, 게임내 Alram panel등, popup창이 아니며, 나가기키를 누를 경우 marketPage로 가지 않음
        POPUP = 3,
        INDICATOR = 4,

        SUB_PAGE = 2, // 메인페이지에서 하위 페이지로 이동되는 Panel
        ENDING_POPUP = 6, // 더이상 팝업이 뜰 수 없다는 경고 팝업창
    }

    /// <summary>
    /// Decides how Init and BackClick treat the panel; only PAGE panels are pushed onto the page
    /// stack.
    /// </summary>
    public PANEL_TYPE panelType = PANEL_TYPE.PAGE;
    private UI_PANEL panel;				// Panel ID
    public BaseUIRelayData data;		// Panel에 필요한 Data

    public enum HIDE_TYPE
    {
        HIDE_AUTO = 0,
        HIDE_MANUAL = 1,
    }
    public HIDE_TYPE panelHideType;			// Hide 방법

    public bool bSavedNextScene;		// 씬이동 Flag
	
	[HideInInspector]
	public PANEL_STATE panelState;			
    public enum PANEL_STATE
    {
        SHOW, // 초기 detail panel Show 상태 
		OPEN_ANI,
		CLOSE_ANI,
        HIDE, // detail panel Hide 상태 
    }

    public enum DIRECTERTYPE
    {
        NONE = 0,
        FADEIN,
        FADEOUT,
        FADEIN_AND_ZOOMIN,
        FADEOUT_AND_ZOOMOUT,
        FADEIN_AND_MOVE_FROM_RIGHT,
        FADEOUT_AND_MOVE_TO_RIGHT,
        FAST_FADEIN_AND_MOVE_FROM_RIGHT,
        POPUP_SCALE_PUNCH,
    }

    public DIRECTERTYPE openDirecterType = DIRECTERTYPE.FADEIN;
    public DIRECTERTYPE closeDirecterType = DIRECTERTYPE.FADEOUT;
	/// <summary>
	/// Actions run at the start of Hide, before any close animation; Init refills the list on each
	/// show and Hide clears it after running it.
	/// </summary>
	protected List<Action> closeDirectionStartActionList = new List<Action>();
    
    public Action OnShowAnimationEnd; // Panel on animation end call back
    public Action OnHideAnimationEnd; // Panel off animation end call back
    /// <summary>
    /// Counts open animations still running plus one placeholder that LateUpdate releases;
    /// OnShowAnimationEnd fires when it drops to zero or below.
    /// </summary>
    [HideInInspector]
    public int ShowAnimationCount = 0;
    [HideInInspector]
    public int HideAnimationCount = 0;
    /// <summary>
    /// Counts LateUpdate calls up to 2. The second call releases the placeholder added in Init, so
    /// the show callback cannot fire before two LateUpdates even when nothing animates.
    /// </summary>
    int iLateUpdateCall = 0;
    protected bool bDestroy = false;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void LateUpdate()
    {
        if (iLateUpdateCall < 2)
        {
            iLateUpdateCall++;
            if (iLateUpdateCall >= 2)
            {
                // Example: the open direction is set, and two A_Left groups plus the fade animate.
                // Init leaves 2 and InitAnimation adds 3, for 5. The four callbacks bring the
                // count to 1 and the second LateUpdate to 0, firing OnShowAnimationEnd once and
                // clearing it.
                ShowAnimationCount--;
                if (ShowAnimationCount <= 0 && OnShowAnimationEnd != null)
                {
                    OnShowAnimationEnd();
                    OnShowAnimationEnd = null;
                }
            }
        }
    }

    public UI_PANEL GetPanel()
    {
        return panel;
    }

    /// <summary>
    /// Asks the UIManager to hide this panel by its id; subclasses call this to close themselves.
    /// </summary>
    public virtual void CloseClick()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(panel);
    }

    public virtual void BackClick()
    {
		// With an empty page stack, back navigation opens the main panel.
		if(Singleton<GameManager>.instance.UIManager.pagePanelStack.Count == 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
			return;
		}

        // When the current page is a PAGE, the first pop drops the top entry and the second gives
        // the page to show, which its Init pushes again. With fewer than two entries it falls back
        // to the main panel. For a non-PAGE current panel a single pop is shown, since Init pushes
        // only PAGE panels.
        if (Singleton<GameManager>.instance.UIManager.GetCurPagePanel().GetComponent<BasePanel>().panelType == PANEL_TYPE.PAGE)
        {
            if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count >= 2)
            {
                BaseUIRelayData data = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                data = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                Singleton<GameManager>.instance.UIManager.ShowPanel(data.panel, data);
            }
            else
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
            }
        }
        else
        {
            if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count >= 1)
            {
                BaseUIRelayData data = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                Singleton<GameManager>.instance.UIManager.ShowPanel(data.panel, data);
            }
        }
    }

    public virtual void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        this.panel = panel;
        this.data = data;

            // Resets to SHOW and cancels any pending DelayDestroy, so a panel reused while its
            // close was delayed is not destroyed.
            panelState = PANEL_STATE.SHOW;
            StopCoroutine("DelayDestroy");
            // Starts at 2: one placeholder that LateUpdate releases, and one for the open
            // direction animation, which is taken back below if it could not be set.
            ShowAnimationCount = 1;
            ShowAnimationCount++;
			// The completion callback returns the state to SHOW and counts the direction animation
			// as done.
			bool isSettingSuccess = UIDirectionManager.SetAnimationDirection(this.gameObject, openDirecterType, () =>
				{
                    panelState = PANEL_STATE.SHOW;
					ShowAnimationEnd();
				});
			if(isSettingSuccess)
				panelState = PANEL_STATE.OPEN_ANI;
			else
				ShowAnimationCount--;
            // Group slide animations, anchor targets and text localization follow; InitAnimation
            // adds to ShowAnimationCount.
            InitAnimation();
            InitAnchor();
            InitParseText();
		
            // Close-start actions hide child 3D character portraits and UI effect objects,
            // inactive ones included, before the close animation.
            closeDirectionStartActionList.Clear();
			closeDirectionStartActionList.Add(()=>
				{
					// CharacterPortrait을 끈다.
					foreach(Common_3dCharacter _charPortrait in transform.GetComponentsInChildren<Common_3dCharacter>(true))
						_charPortrait.gameObject.SetActive(false);
				});
			closeDirectionStartActionList.Add(()=>
				{
					foreach(EFXUIRenderQueue _efxui in transform.GetComponentsInChildren<EFXUIRenderQueue>(true))
						_efxui.gameObject.SetActive(false);
				});

        // Showing the main panel empties the page stack, so main becomes the bottom entry if it is
        // a PAGE.
        if (panel == UI_PANEL.MAIN_PANEL)
            Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();

        // pageStack에 page를 넣는다.
        if (panelType == PANEL_TYPE.PAGE)
        {
            Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(data);
            // The tutorial check runs only for PAGE panels, once an account, a guide and a
            // nickname exist, and while neither the tutorial nor the main panel is open.
            if (Singleton<GameManager>.instance.NetdataManager.GetAccount() != null
                && Singleton<GameManager>.instance.NetdataManager.GetGuide() != null
                && !string.IsNullOrEmpty(Singleton<GameManager>.instance.NetdataManager.GetNickName())
                && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) == null
                && Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) == null)
            {
                Singleton<GameManager>.instance.TutorialManager.CheckTutorialByPanel(panel);
            }
        }
    }

    public virtual void OnDestroy()
    {
        // Marks the panel destroyed before calling the Destroy hook, which subclasses override to
        // release subscriptions.
        bDestroy = true;
        Destroy();
    }

    public virtual void Destroy()
    {
    }

    public virtual void Hide()
    {
        // A panel that is already closing or hidden ignores repeated Hide calls.
        if (panelState == PANEL_STATE.CLOSE_ANI || panelState == PANEL_STATE.HIDE)
            return;

		foreach(System.Action action in closeDirectionStartActionList)
		{
			if(action != null)
				action();
		}

		// When A_Left, A_Right, A_Top or A_Bottom groups exist, their slide-out animations are
		// used and the close direction is ignored. An inactive object cannot start a coroutine, so
		// it is destroyed at once.
		if (DestroyAnimation())	// Animation type 강제
		{
			if(!gameObject.activeSelf)
			{
				DestroyImmediate();
			}
			else
			{
				StartCoroutine ("DelayDestroy");
			}
		}
		else					// Animation type 설정 가능
		{
			// Without groups, the configured close direction is tried; if it cannot be set, the
			// panel is removed immediately.
			panelState = PANEL_STATE.HIDE;
			bool isSettingSuccess = UIDirectionManager.SetAnimationDirection(this.gameObject, closeDirecterType, () =>
				{
					panelState = PANEL_STATE.HIDE;
				});
			if(isSettingSuccess)
			{
				if(!gameObject.activeSelf)
				{
					DestroyImmediate();
				}
				else
				{
					panelState = PANEL_STATE.CLOSE_ANI;
					StartCoroutine ("DelayDestroy");
				}
			}
			else
				DestroyImmediate();
		}
		
		// Cleared after running; Init adds the actions again on the next show.
		closeDirectionStartActionList.Clear();
		
		// Disables every child collider, inactive ones included, so nothing in the closing panel
		// can be hit.
		foreach(Collider child in transform.GetComponentsInChildren<Collider>(true))
		{
			child.enabled = false;
		}
    }

	public void DestroyImmediate()
	{
        // Skipped when the GameManager singleton reports no references; otherwise the panel object
        // is destroyed and its entry removed from activePanel.
        if (Singleton<GameManager>.HasReferences())
		{
            ResourceManager.Destroy(Singleton<GameManager>.instance.UIManager.activePanel[panel], 0);
			Singleton<GameManager>.instance.UIManager.activePanel[panel] = null;
			Singleton<GameManager>.instance.UIManager.activePanel.Remove(panel);
		}
	}

    private IEnumerator DelayDestroy() {
        // The entry leaves activePanel at once, so UIManager lookups no longer find the panel. The
        // object survives one second of real time, unaffected by Time.timeScale, for the close
        // animation, and is then destroyed; a missing entry means nothing happens.
        if (Singleton<GameManager>.instance.UIManager.activePanel.ContainsKey(panel))
        {
            GameObject panelGO = Singleton<GameManager>.instance.UIManager.activePanel[panel];
            Singleton<GameManager>.instance.UIManager.activePanel[panel] = null;
            Singleton<GameManager>.instance.UIManager.activePanel.Remove(panel);

            float fStartTime = Time.realtimeSinceStartup;
            while ((Time.realtimeSinceStartup - fStartTime) < 1.0f)
                yield return null;

            ResourceManager.Destroy(panelGO, 0);
        }
    }

    private void InitAnimation()
    {
        bool bAni = false;
        // Each direction group gets its slide-in; every animation that could be set adds one to
        // ShowAnimationCount and later calls ShowAnimationEnd.
        GameObject[] aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Left");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_FROM_SCLEFT, ShowAnimationEnd) == true)
                    ShowAnimationCount++;
            }
            bAni = true;
        }

        aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Right");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_FROM_SCRIGHT, ShowAnimationEnd) == true)
                    ShowAnimationCount++;
            }
            bAni = true;
        }

        aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Top");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_FROM_SCTOP, ShowAnimationEnd) == true)
                    ShowAnimationCount++;
            }
            bAni = true;
        }

        aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Bottom");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_FROM_SCBOTTOM, ShowAnimationEnd) == true)
                    ShowAnimationCount++;
            }
            bAni = true;
        }

        // The whole panel fades in only if at least one group was found.
        if (bAni == true)
        {
            if (UIDirectionManager.SetAnimation(this.gameObject, UIDirectionManager.ANIMAIONTYPE.FADE_IN, ShowAnimationEnd) == true)
            {
                ShowAnimationCount++;
            }
        }
    }

    /// <summary>
    /// Callback for each finished open animation; the show callback fires once and is then cleared.
    /// </summary>
    private void ShowAnimationEnd()
    {
        ShowAnimationCount--;
        if (ShowAnimationCount <= 0 && OnShowAnimationEnd != null)
        {
            OnShowAnimationEnd();
            OnShowAnimationEnd = null;
        }
    }

    public virtual void InitParseText()
    {
        // Runs only after LDRepository has loaded. It replaces UI code keys in input default text,
        // labels and popup items with TableManager text, inactive children included; empty strings
        // are left alone.
        if (Singleton<GameManager>.instance.LDRepository.isLoadDone) {
            UIInput[] _UIInputs = transform.GetComponentsInChildren<UIInput>(true);
            foreach (UIInput _UIInput in _UIInputs) {
                if (!string.IsNullOrEmpty(_UIInput.defaultText))
                    _UIInput.defaultText = TableManager.ParseUICode(_UIInput.defaultText);
            }

            UILabel[] labels = transform.GetComponentsInChildren<UILabel>(true);

            foreach (UILabel label in labels)
            {
                if (!string.IsNullOrEmpty(label.text))
                    label.text = TableManager.ParseUICode(label.text);
            }
		
		    UIPopupList[] popupLists = transform.GetComponentsInChildren<UIPopupList>(true);
            foreach (UIPopupList popupList in popupLists)
		    {
			    for(int i = 0; i < popupList.items.Count; ++i)
			    {
				    if (!string.IsNullOrEmpty(popupList.items[i]))
					    popupList.items[i] = TableManager.ParseUICode(popupList.items[i]);
			    }
			    // A popup list takes the font of its first child label, if it has one.
			    UILabel[] _UILabels = popupList.GetComponentsInChildren<UILabel>(true);
			    if(_UILabels != null && _UILabels.Length > 0)
				    popupList.trueTypeFont = _UILabels[0].trueTypeFont;
            }
        }
    }

    /// <summary>
    /// Collects direct children named exactly aniGroupName, descending only into children whose
    /// names contain "Anchor_". It returns null rather than an empty array when nothing matches,
    /// and callers use that to tell whether a group exists.
    /// </summary>
    private GameObject[] GetChildAniGroupGameObject(GameObject go, string aniGroupName)
    {
        List<GameObject> listObject = new List<GameObject>();
        
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = (go.transform.GetChild(i)).gameObject;
            if (child.name == aniGroupName)
            {
                listObject.Add(child);
            }
            else if (child.name.Contains("Anchor_") && GetChildAniGroupGameObject(child, aniGroupName) != null)
            {
                listObject.AddRange(GetChildAniGroupGameObject(child, aniGroupName));
            }
        }

        if (listObject.Count == 0)
        {
            listObject = null;
            return null;
        }
        return listObject.ToArray();
    }

    /// <summary>
    /// true : force animation type
    /// false : setting group animation type
    /// </summary>
    /// <returns></returns>
    private bool DestroyAnimation()
    {
        // Mirrors InitAnimation with slide-out types and HideAnimationCount, which restarts at 0.
        // It returns whether any group exists, which Hide uses to pick its close path.
        bool bAni = false;
        GameObject[] aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Left");
        HideAnimationCount = 0;
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_TO_SCLEFT, HideAnimationEnd) == true)
                    HideAnimationCount++;
            }
            bAni = true;
        }

        aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Right");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_TO_SCRIGHT, HideAnimationEnd) == true)
                    HideAnimationCount++;
            }
            bAni = true;
        }

        aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Top");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_TO_SCTOP, HideAnimationEnd) == true)
                    HideAnimationCount++;
            }
            bAni = true;
        }

        aniGroupGo = GetChildAniGroupGameObject(this.gameObject, "A_Bottom");
        if (aniGroupGo != null)
        {
            for (int i = 0; i < aniGroupGo.Length; i++)
            {
                if (UIDirectionManager.SetAnimation(aniGroupGo[i], UIDirectionManager.ANIMAIONTYPE.CENTER_TO_SCBOTTOM, HideAnimationEnd) == true)
                    HideAnimationCount++;
            }
            bAni = true;
        }

        if (bAni == true)
        {
            if (UIDirectionManager.SetAnimation(this.gameObject, UIDirectionManager.ANIMAIONTYPE.FADE_OUT, HideAnimationEnd) == true)
            {
                HideAnimationCount++;
            }
        }

        return bAni;
    }

    /// <summary>
    /// Fires OnHideAnimationEnd once when the last close animation finishes, then clears it.
    /// </summary>
    private void HideAnimationEnd()
    {
        HideAnimationCount--;
        if (HideAnimationCount <= 0 && OnHideAnimationEnd != null)
        {
            OnHideAnimationEnd();
            OnHideAnimationEnd = null;
        }
    }

    public void SetOnShowAnimationEnd(Action OnAnimationEnd)
    {
        // Runs the callback now if no open animation is pending; otherwise it waits until
        // ShowAnimationCount reaches zero.
        if (ShowAnimationCount <= 0)
        {
            OnAnimationEnd();
        }
        else
        {
            OnShowAnimationEnd += OnAnimationEnd;
        }
    }

    public void SetOnHideAnimationEnd(Action OnAnimationEnd)
    {
        // Same rule for close animations and HideAnimationCount.
        if (HideAnimationCount <= 0)
        {
            OnAnimationEnd();
        }
        else
        {
            OnHideAnimationEnd += OnAnimationEnd;
        }
    }

    private void InitAnchor()
    {
       // Direct children whose names contain "Anchor_" and that have a UIWidget get all four
       // anchors pointed at the panel's own transform.
       for (int i=0; i < this.transform.childCount; i++)
       {
            GameObject child = (this.transform.GetChild(i)).gameObject;
            if (child.name.Contains("Anchor_"))
            {
                UIWidget widget = child.GetComponent<UIWidget>();
                if (widget != null)
                {
                    widget.leftAnchor.target = this.transform;
                    widget.rightAnchor.target = this.transform;
                    widget.topAnchor.target = this.transform;
                    widget.bottomAnchor.target = this.transform;
                }
            }
       }
    }
    
    /// <summary>
    /// int KeyPress Check
    /// </summary>
    public virtual void OnEscape() {
        Debug.Log("OnEscape : " + this.name);
    }

    /// <summary>
    /// after OnEscape return
    /// </summary>
    public virtual void OnEscapeReturn() {
        Debug.Log("OnEscapeBack : " + this.name);
    }

    /// <summary>
    /// Relay data saved for returning to this panel; the base returns null, and AutoPlayPanel
    /// overrides it to keep its state and count.
    /// </summary>
    public virtual BaseUIRelayData GetPanelData() { return null; }
}
