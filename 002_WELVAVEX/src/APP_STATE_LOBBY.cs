/// <summary>
/// Runs the lobby scene: on entry it loads atlas bundles, shows the scene's UI group, hides all
/// panels and then opens either a reserved panel or the main panel, and routes terrain clicks to
/// un-focus characters. The six scene object groups are kept mutually exclusive, because each
/// Set*Group method turns one group on and the other five off, and Notify and ReturnNotify map
/// string names onto these methods and a few scene objects. Clicking a character slot moves the
/// main camera toward it and fades the other slots. FocusIndex records the focused slot until a
/// terrain click or SetMainGroup restores them. The static GetStateUsableBundles builds the bundle
/// list to preload for this state and resets the UI atlas list.
/// </summary>
public class APP_STATE_LOBBY : StateBase
{
	public UnityEngine.GameObject UIGroupObj = null;
	public UnityEngine.GameObject MainGroupObj = null;
	public UnityEngine.GameObject LuckShopGroupObj = null;
	public UnityEngine.GameObject SpiritLuckShopGroupObj = null;
	public UnityEngine.GameObject NormalShopGroupObj = null;
	public UnityEngine.GameObject CharGetDirectionGroup = null;
	public UnityEngine.Transform CharGetDirectionPosition = null;
	public LobbyCameraInfo CharGetDirectionCameraInfos;
	public UnityEngine.Camera CharGetDirectionCamera = null;
	/// <summary>
	/// Indexed in step with CameraInfos: SetFocusCamera(i, ...) uses CameraInfos[i] for the slot
	/// CharacterPosition[i], so CameraInfos needs at least as many entries.
	/// </summary>
	public System.Collections.Generic.List<UnityEngine.Transform> CharacterPosition;
	public System.Collections.Generic.List<LobbyCameraInfo> CameraInfos;
	public UnityEngine.Camera MainCamera = null;
	public LobbyCameraInfo MainCameraInfo;
	public UnityEngine.GameObject JewelRoot = null;
	public UnityEngine.GameObject JewelNPC = null;
	public UnityEngine.GameObject JewelCamera = null;
	public UnityEngine.GameObject NomarlShopNPC = null;
	/// <summary>
	/// OnEnter overwrites each input's OnClick with TerrainClick, which replaces any handler set
	/// before rather than adding to it.
	/// </summary>
	public System.Collections.Generic.List<InputObject> TerrainInputs = new System.Collections.Generic.List<InputObject>();
	public System.Action OnInitCharacterList = null;
	/// <summary>
	/// Index into CharacterPosition of the focused slot, or -1 when none is focused. ClickCharacter
	/// sets it, and InitCharacterList and SetMainGroup reset it.
	/// </summary>
	int FocusIndex = -1;
	
	public override void OnEnter(object[] ReserveParameters)
	{
		base.OnEnter(ReserveParameters);
		
		Singleton<BundleManager>.instance.LoadFromAllLoadedAtlasBundles();
		this.SetUIGroup();
		
		Singleton<GameManager>.instance.UIManager.HideAllPanel(true);
		
		Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck = true;
		
		// Reserved parameters are used only when at least one exists and CheckMainQuest returns
		// false. Element 0 is cast to UI_PANEL, element 1 becomes relay data if present, and any
		// further elements are ignored. In every other case MAIN_PANEL receives the whole array,
		// which may be empty.
		if (ReserveParameters.Length > 0 && !Singleton<GameManager>.instance.QuestManager.CheckMainQuest())
		{
			if (ReserveParameters.Length > 1)
				Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)ReserveParameters[0], new BaseUIRelayData((UI_PANEL)ReserveParameters[0], ReserveParameters[1]));
			else
				Singleton<GameManager>.instance.UIManager.ShowPanel((UI_PANEL)ReserveParameters[0]);
			
		}
		else
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL, new BaseUIRelayData(UI_PANEL.MAIN_PANEL, ReserveParameters));
		
		Singleton<GameManager>.instance.GamedataManager.CheckAccLevelUp();
		
		for (int iCount = 0; iCount < TerrainInputs.Count; iCount++)
		{
			TerrainInputs[iCount].OnClick = TerrainClick;
		}
	}
	
	/// <summary>
	/// Unity message sent after a scene finishes loading; it reapplies the level quality options.
	/// </summary>
	void OnLevelWasLoaded(int iLevelIndex)
	{
		OptionManager.ApplyLevelQualityOptions(false);
	}
	
	/// <summary>
	/// Names that match no case are ignored.
	/// </summary>
	public override void Notify(string FuncName)
	{
		switch(FuncName)
		{
		case "SetMainGroup":
			SetMainGroup();
			break;
		case "SetUIGroup":
			SetUIGroup();
			break;
		case "SetLuckyShopGroup":
			SetLuckyShopGroup();
			break;
		case "SetSpiritLuckyShopGroup":
			SetSpiritLuckyShopGroup();
			break;
		case "SetNormalShopGroup":
			SetNormalShopGroup();
			break;	
		case "SetCharGetDirectionGroup":
			SetCharGetDirectionGroup();
			break;	
		}
	}
	
	/// <summary>
	/// The Is* names return a boxed bool and the Get* names return scene objects.
	/// "IsCharGetDirection" returns the group GameObject itself, not a bool, and unknown names
	/// return null.
	/// </summary>
	public override object ReturnNotify(string FuncName)
	{
		switch(FuncName)
		{
		case "IsMainGroup":
			return IsMainGroup();
		case "IsUIGroup":
			return IsUIGroup();
		case "IsLuckyShopGroup":
			return IsLuckyShopGroup();
		case "GetJewelRoot":
			return JewelRoot;
		case "GetJewelNPC":
			return JewelNPC;
		case "GetJewelCamera":
			return JewelCamera;
		case "GetNormalShopNPC":
			return NomarlShopNPC;
		case "IsCharGetDirection":
			return CharGetDirectionGroup;
		}
		
		return null;
	}
	
	public void SetMainGroup()
	{
		// Each activeSelf check skips SetActive when the group is already in the wanted state. The
		// same pattern repeats in every Set*Group method.
		if (true == UIGroupObj.activeSelf)
			UIGroupObj.SetActive(false);
		
		if (true == LuckShopGroupObj.activeSelf)
			LuckShopGroupObj.SetActive(false);
		
		if (true == SpiritLuckShopGroupObj.activeSelf)
			SpiritLuckShopGroupObj.SetActive(false);
		
		if (true == NormalShopGroupObj.activeSelf)
			NormalShopGroupObj.SetActive(false);
		
		if (true == CharGetDirectionGroup.activeSelf)
			CharGetDirectionGroup.SetActive(false);
		
		if (false == MainGroupObj.activeSelf)
			MainGroupObj.SetActive(true);

		// Focus is cleared before the forced reset, so that reset restores alpha and colliders on
		// every slot, with none left out.
		FocusIndex = -1;
		InitCharacterList(true);
		// InputManager is pointed back at Camera.main. The character-get setter also does this,
		// even though it has its own camera.
		GetComponent<InputManager>().GameCamera = UnityEngine.Camera.main;
	}
	
	public bool IsMainGroup()
	{
		return (MainGroupObj.activeSelf);
	}
	
	/// <summary>
	/// Unlike the other setters, this one leaves InputManager's camera unchanged.
	/// </summary>
	public void SetUIGroup()
	{
		if (false == UIGroupObj.activeSelf)
			UIGroupObj.SetActive(true);
		
		if (true == MainGroupObj.activeSelf)
			MainGroupObj.SetActive(false);
		
		if (true == LuckShopGroupObj.activeSelf)
			LuckShopGroupObj.SetActive(false);
		
		if (true == SpiritLuckShopGroupObj.activeSelf)
			SpiritLuckShopGroupObj.SetActive(false);
		
		if (true == NormalShopGroupObj.activeSelf)
			NormalShopGroupObj.SetActive(false);
		
		if (true == CharGetDirectionGroup.activeSelf)
			CharGetDirectionGroup.SetActive(false);
	}
	
	public bool IsUIGroup()
	{
		return (UIGroupObj.activeSelf);
	}
	
	public bool IsLuckyShopGroup()
	{
		return (LuckShopGroupObj.activeSelf);
	}
	
	public void SetLuckyShopGroup()
	{
		if (true == UIGroupObj.activeSelf)
			UIGroupObj.SetActive(false);
		
		if (true == MainGroupObj.activeSelf)
			MainGroupObj.SetActive(false);
		
		if (false == LuckShopGroupObj.activeSelf)
			LuckShopGroupObj.SetActive(true);
		
		if (true == SpiritLuckShopGroupObj.activeSelf)
			SpiritLuckShopGroupObj.SetActive(false);
		
		if (true == NormalShopGroupObj.activeSelf)
			NormalShopGroupObj.SetActive(false);
		
		if (true == CharGetDirectionGroup.activeSelf)
			CharGetDirectionGroup.SetActive(false);
		
		GetComponent<InputManager>().GameCamera = UnityEngine.Camera.main;
	}
	
	public void SetSpiritLuckyShopGroup()
	{
		if (true == UIGroupObj.activeSelf)
			UIGroupObj.SetActive(false);
		
		if (true == MainGroupObj.activeSelf)
			MainGroupObj.SetActive(false);
		
		if (true == LuckShopGroupObj.activeSelf)
			LuckShopGroupObj.SetActive(false);
		
		if (false == SpiritLuckShopGroupObj.activeSelf)
			SpiritLuckShopGroupObj.SetActive(true);
		
		if (true == NormalShopGroupObj.activeSelf)
			NormalShopGroupObj.SetActive(false);
		
		if (true == CharGetDirectionGroup.activeSelf)
			CharGetDirectionGroup.SetActive(false);
		
		GetComponent<InputManager>().GameCamera = UnityEngine.Camera.main;
	}
	
	public void SetNormalShopGroup()
	{
		if (true == UIGroupObj.activeSelf)
			UIGroupObj.SetActive(false);
		
		if (true == MainGroupObj.activeSelf)
			MainGroupObj.SetActive(false);
		
		if (true == LuckShopGroupObj.activeSelf)
			LuckShopGroupObj.SetActive(false);
		
		if (true == SpiritLuckShopGroupObj.activeSelf)
			SpiritLuckShopGroupObj.SetActive(false);
		
		if (false == NormalShopGroupObj.activeSelf)
			NormalShopGroupObj.SetActive(true);
		
		if (true == CharGetDirectionGroup.activeSelf)
			CharGetDirectionGroup.SetActive(false);
		
		GetComponent<InputManager>().GameCamera = UnityEngine.Camera.main;
	}
	
	public void SetCharGetDirectionGroup()
	{
		if(true == UIGroupObj.activeSelf)
				UIGroupObj.SetActive(false);
		
		if (true == MainGroupObj.activeSelf)
			MainGroupObj.SetActive(false);
		
		if (true == LuckShopGroupObj.activeSelf)
			LuckShopGroupObj.SetActive(false);
		
		if (true == SpiritLuckShopGroupObj.activeSelf)
			SpiritLuckShopGroupObj.SetActive(false);
		
		if (true == NormalShopGroupObj.activeSelf)
			NormalShopGroupObj.SetActive(false);
		
		if (false == CharGetDirectionGroup.activeSelf)
			CharGetDirectionGroup.SetActive(true);

		GetComponent<InputManager>().GameCamera = UnityEngine.Camera.main;
	}
	
	public void SetFocusCamera(int Index, UnityEngine.Transform TargetTrans = null, System.Action EndAction = null)
	{
		// Index must be valid for CameraInfos. The target transform and end callback are passed
		// through to the camera controller.
		MainCamera.GetComponent<LobbyCameraController>().SetChangeCameraInfo(CameraInfos[Index], 0.5f, TargetTrans, EndAction);
	}
	
	public void SetFocusCamera(UnityEngine.Transform TargetTrans = null, System.Action EndAction = null)
	{
		// This overload uses the character-get camera and its single camera info, so it needs no
		// slot index.
		CharGetDirectionCamera.GetComponent<LobbyCameraController>().SetChangeCharGetDirCameraInfo(CharGetDirectionCameraInfos, 1.0f, TargetTrans, EndAction);
	}
	
	public bool ClickCharacter(UnityEngine.GameObject GO, System.Action EndAction)
	{
		// Clicking the slot that already has focus returns false and changes nothing.
		if (FocusIndex != -1)
		{
			// 현재 가까이 있는 애를 다시한번 클릭했을 때
			if(CharacterPosition[FocusIndex].gameObject == GO)
			{
				return false;
			}
		}

		for (int i = 0; i < CharacterPosition.Count; i++)
		{
			if (GO == CharacterPosition[i].gameObject)
			{
				// The matched slot itself is never faded. InitCharacterList relies on this when it
				// skips FocusIndex.
				FocusIndex = i;
				UnityEngine.Transform HeadLocator = null;
				LDPawn[] childTrans = CharacterPosition[i].GetComponentsInChildren<LDPawn>(true);
				
				foreach(LDPawn child in childTrans)
				{
					// The first pawn that has a head locator wins. If none has one, the camera
					// gets a null target.
					LDEFXLocator kLocator = child.kLocaleChunk.FindLocator(LDEFXAttachSlot.Attach_Head);
					if (null != kLocator)
					{
						HeadLocator = kLocator.transform;
						break;
					}
				}
				SetFocusCamera(i, HeadLocator, EndAction);
			}
			else
			{
				LDPawn[] childTrans = CharacterPosition[i].GetComponentsInChildren<LDPawn>(true);
				foreach(LDPawn child in childTrans)
				{
					child.SetAlpha(1.0f, 0.3f, 0.5f);
					// Turning off the parent's collider stops faded slots from being clicked until
					// InitCharacterList turns it back on.
					child.transform.parent.collider.enabled = false;
				}
			}
		}
		
		return true;
	}
	
	void TerrainClick(UnityEngine.GameObject go)
	{
		// The clicked terrain object is ignored, and a click un-focuses whatever slot has focus.
		InitCharacterList();
	}
	
	void InitCharacterList(bool bForceReset = false)
	{
		// The main camera always returns to its overview info, even when nothing is focused.
		MainCamera.GetComponent<LobbyCameraController>().SetChangeCameraInfo(MainCameraInfo, 0.5f);
		
		// Without focus and without bForceReset, no slot is touched. SetMainGroup forces the reset
		// so that all slots become visible and clickable.
		if (FocusIndex != -1 || true == bForceReset)
		{
			for (int i = 0; i < CharacterPosition.Count; i++)
			{
				if (FocusIndex == i)
					continue;
				
				LDPawn[] childTrans = CharacterPosition[i].GetComponentsInChildren<LDPawn>(true);
				foreach(LDPawn child in childTrans)
				{
					child.SetAlpha(0.3f, 1.0f, 0.5f);
					child.transform.parent.collider.enabled = true;
				}
			}
		}
		FocusIndex = -1;
		if (null != OnInitCharacterList)
		{
			// The callback fires on every call, whether or not any slot was restored.
			OnInitCharacterList();
		}
	}
	
	// 로딩중 한번 다운로드해서 보관해야하는 번들리스트
	public static System.Collections.Generic.List<string> GetStateUsableBundles()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

		// When bundle loading is off, the list stays empty, but the atlas list below is still
		// reset.
		if (true == Singleton<GameManager>.instance.bBundleLoad)
		{
			// 로비 캐릭터 번들
			int[] carr = Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamCharGroupArray();
			// The last team's character groups are used when there are any, and otherwise the full
			// group list. Each path takes at most the first five and skips characters with grade
			// 0.
			if (carr.Length > 0)
			{
				for (int i = 0; i < carr.Length && i < 5; i++)
				{
					WELVAVEX.Character ch = Singleton<GameManager>.instance.NetdataManager.GetCharacter(carr[i]);
					if (ch.grade == 0)
						continue;
					
					// LoadCharacterBundle receives the list and adds its bundle names to it.
					LDCharacterProperty charProperty = new LDCharacterProperty(ch.charGrp, ch.grade, ch.costume.id);

					//이게 미들웨어에 요청하는 건데 캐릭터번들말고 이펙트번들도 요청함.
					GameLoadingPanel.LoadCharacterBundle(charProperty.ClassResource, false, list);
				}
			}
			else
			{
				int[] list2 = Singleton<GameManager>.instance.NetdataManager.GetCharacterGroupIndexList();
				
				for (int i = 0; i < list2.Length && i < 5; i++)
				{
					WELVAVEX.Character ch = Singleton<GameManager>.instance.NetdataManager.GetCharacter(list2[i]);
					if (ch.grade == 0)
						continue;
					
					LDCharacterProperty charProperty = new LDCharacterProperty(ch.charGrp, ch.grade, ch.costume.id);

					//이게 미들웨어에 요청하는 건데 캐릭터번들말고 이펙트번들도 요청함.
					GameLoadingPanel.LoadCharacterBundle(charProperty.ClassResource, false, list);
				}
			}
			
			// 로비 공용 이펙트 번들		
			if (false == list.Contains("Effects_Sharing"))
				list.Add("Effects_Sharing");
			
			// 로비 공용 아틀라스 번들
			if (false == list.Contains("Atlas_Common"))
				list.Add("Atlas_Common");
			
			// The Contains checks avoid duplicates when the character loads above have already
			// added these shared bundle names.
			if (false == list.Contains("Atlas_Lobby"))
				list.Add("Atlas_Lobby");
		}

		// The UI atlas list is rebuilt from the common and lobby atlas paths, whatever the bundle
		// setting.
		Singleton<GameManager>.instance.UIManager.ClearAtlasList();
		Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/Common");
		Singleton<GameManager>.instance.UIManager.AddAtlasFromPath("Atlas/Lobby");
		
		return list;
	}
}
