/*
 * Keeps a floating head-up widget over one pawn. It tracks the pawn's name, level, HP/MP bars,
 * buff icons and skill-use markers. Awake caches the camera and components and must run before
 * SetPlayer. SetPlayer binds the widget to a pawn's controller and subscribes to its affector add
 * and remove events, which drive the buff icon grid. LateUpdate repositions the widget on the
 * UpdateTime interval by projecting the pawn's position into UI space. It refreshes the bars only
 * when HP or MP change, and the widget destroys itself once the pawn is gone. OnDestroy removes
 * the event subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfoUI : MonoBehaviour
{
	[HideInInspector]
	public GameObject Player;
	[HideInInspector]
	public LDPlayerController ldPlayerController;
	[HideInInspector]
	public Transform PTrans;

	[HideInInspector]
	public Transform CachedTrans;
	[HideInInspector]
	public Transform MainCameraTrans;
	[HideInInspector]
	public UIPanel depthPanel;

	[HideInInspector]
	public UIWidget CachedWidget;

	public GameObject HideRoot;

	public GameObject BuffRoot;
	public UIGrid BuffGrid;
	public GameObject BuffImageItem;

	[HideInInspector]
	public Vector3 LastPosition; // 이전 프레임의 PTrans 위치
	[HideInInspector]
	public float Height;

	public UISlider HPSlider;
	public UISprite HPBase;
	public UISprite HPBar;
	public UISlider MPSlider;
	public UILabel NameLabel;
	public UILabel HPLabel;
	public UILabel SkillNameLabel;
	public UISprite LevelBackImage;
	public UILabel LevelLabel;
	public UISprite AttributeBgSprite;
	public UISprite AttributeIconSprite;
	public GameObject SkillDirectionAttackItemObj;
	public GameObject SkillDirectionBuffItemObj;
	public UISprite LevelUpSprite;

	/// <summary>
	/// Minimum seconds between repositions; with 0 the widget moves whenever Time.time has
	/// advanced.
	/// </summary>
	[HideInInspector]
	public float UpdateTime;
	[HideInInspector]
	public float LastUpdateTime;
	/// <summary>
	/// HPValue and MPValue cache the last shown values so the sliders and labels are updated only
	/// on change.
	/// </summary>
	[HideInInspector]
	public float HPValue;
	[HideInInspector]
	public float MPValue;

	bool mbShowName;
	/// <summary>
	/// Setting true restores full alpha at once; setting false starts a 4-second fade to 0 on the
	/// HP bars and level widgets. The name label is simply enabled or disabled.
	/// </summary>
	public bool bShowName
	{
		get
		{
			return mbShowName;
		}
		set
		{
			mbShowName = value;
			NameLabel.enabled = mbShowName;

			if ( mbShowName )
			{
				HPBase.alpha = 1;
				HPBar.alpha = 1;

				if( LevelBackImage )
					LevelBackImage.alpha = 1;

				if( LevelLabel )
					LevelLabel.alpha = 1;

				// Removing any running fade tween keeps it from pulling the alpha back down after
				// it has just been set to 1.
				Destroy( HPBase.GetComponent<TweenAlpha>() );
				Destroy( HPBar.GetComponent<TweenAlpha>() );

				if( LevelBackImage )
					Destroy( LevelBackImage.GetComponent<TweenAlpha>() );

				if( LevelLabel )
					Destroy( LevelLabel.GetComponent<TweenAlpha>() );
			}
			else
			{
				TweenAlpha.Begin( HPBase.gameObject, 4.0f, 0.0f );
				TweenAlpha.Begin( HPBar.gameObject , 4.0f, 0.0f );

				if( LevelBackImage )
					TweenAlpha.Begin( LevelBackImage.gameObject, 4.0f, 0.0f );

				if( LevelLabel )
					TweenAlpha.Begin( LevelLabel.gameObject, 4.0f, 0.0f );
			}
		}
	}

	/// <summary>
	/// Together with BuildVersion.ISVERSION(1), decides whether HPLabel is visible (alpha 1) or
	/// hidden (alpha 0).
	/// </summary>
	public bool bShowHPPercent = false;

	public enum PositionType
	{
		TYPE_NONE = 0,
		TYPE_TOP,
		TYPE_CENTER,
		TYPE_BOTTOM,
	}
	[HideInInspector]
	public PositionType CurPositionType = PositionType.TYPE_TOP;

	/// <summary>
	/// One icon item per BuffIcon name; buffs that share an icon are stacked into the same item.
	/// </summary>
	public Dictionary<string, IngameBuffItem> buffIconObjDic = new Dictionary<string, IngameBuffItem>();
	/// <summary>
	/// Default of 4 that Awake replaces with the ROW_MAX_BUFF_ICON_COUNT table value when one
	/// exists.
	/// </summary>
	public int buffIconMaxCount = 4;

	/// <summary>
	/// Skill names already marked during the current skill-cast state. The list is cleared when the
	/// state changes, so each cast shows its marker once.
	/// </summary>
	List<string> ltDirectionItemNames = new List<string>();

	bool bPause = false;

	/// <summary>
	/// Squared camera-to-pawn distance, updated in ChangePosition and read through
	/// GetScreenDistance.
	/// </summary>
	private float screenDistance = 0.0f;

	void Awake()
	{
		// The HP slider stays hidden until SetPlayer binds a pawn.
		HPSlider.gameObject.SetActive( false );
		CachedTrans = transform;
		CachedWidget = GetComponent<UIWidget>();
		MainCameraTrans = Camera.main.transform;

		// Buff icons are ordered by remaining time, shortest first.
		BuffGrid.onCustomSort = (x, y) =>
			{
				return x.GetComponent<IngameBuffItem>().BuffRemainTime.CompareTo(y.GetComponent<IngameBuffItem>().BuffRemainTime);
			};

		if (TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT") != null)
		{
			this.buffIconMaxCount = (int)TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT").Value;
		}

		if( LevelUpSprite != null )
			LevelUpSprite.gameObject.SetActive( false );
	}

	public void SetPlayer(GameObject GO)
	{
		HPSlider.gameObject.SetActive( true );
		Player = GO;
		// Requires the GameObject to carry an LDPawn.
		ldPlayerController = Player.GetComponent<LDPawn>().kLDPlayerController;

		// Clears icons from any earlier binding before subscribing to the new controller's buff
		// events.
		this.buffIconObjDic.Clear();
        NGUITools.RemoveAllChild(this.BuffRoot);
		ldPlayerController.affectorController.OnAffectorAdd += this.AddBuff;
		ldPlayerController.affectorController.OnAffectorRemove += this.RemoveBuff;
		PTrans = Player.transform;
		LastPosition = PTrans.position;
		NameLabel.text = ldPlayerController.GetLDPawnStat().Name;
		LevelLabel.text = ldPlayerController.GetLDPawnStat().Level.ToString();
		NameLabel.enabled = bShowName;
		ChangePosition();

		SetAttribute();

		if( HPLabel != null )
		{
			// The label text is emptied in both cases; only its alpha differs.
			if( BuildVersion.ISVERSION( 1 ) || bShowHPPercent )
			{
				HPLabel.text = string.Empty;
				HPLabel.alpha = 1;
			}
			else
			{
				HPLabel.text = string.Empty;
				HPLabel.alpha = 0;
			}
		}
	}

	public virtual void ChangePosition()
	{
		// Projects the pawn's base and a point (extents.y + 1.5) above it. For a collider with
		// extents.y 1, that point is 2.5 units higher. The UI-space difference between them
		// becomes Height.
		Vector3 OriginPosition = WorldToUIPosition( LastPosition, transform, 0.0f );
		Vector3 UpPosition = LastPosition;
		UpPosition.y += ( Player.collider.bounds.extents.y + 1.5f );
		Vector3 UpUIPos = WorldToUIPosition( UpPosition, transform, 0.0f );

		Height = UpUIPos.y - OriginPosition.y;

		// TOP raises the widget by the full Height and CENTER by half. BOTTOM stays at the base,
		// and NONE also keeps the projected z, which is 0 because depth 0 was passed.
		switch( CurPositionType )
		{
			case PositionType.TYPE_NONE:
				break;
			case PositionType.TYPE_TOP:
				OriginPosition.y += Height;
				OriginPosition.z = 0;
				break;
			case PositionType.TYPE_CENTER:
				OriginPosition.y += Height / 2f;
				OriginPosition.z = 0;
				break;
			case PositionType.TYPE_BOTTOM:
				OriginPosition.z = 0;
				break;
		}

		// WorldToUIPosition moved the transform as a side effect, so this final assignment sets
		// the real position.
		CachedTrans.localPosition = OriginPosition;

		screenDistance = ( MainCameraTrans.position - LastPosition ).sqrMagnitude;
	}

	void SetAttribute()
	{
		// The hero flag from the group and grade decides the background ring, and the attribute
		// decides the icon.
		LDCharacterProperty kProperty = new LDCharacterProperty( ldPlayerController.GetLDPawnStat().GroupIdx, ldPlayerController.GetLDPawnStat().Grade, 0 );

		if( AttributeBgSprite != null )
		{
			if( kProperty.Hero == 1 )
				Singleton<GameManager>.instance.UIManager.SetIcon( AttributeBgSprite, "icon_hero_circle" );
			else
				Singleton<GameManager>.instance.UIManager.SetIcon( AttributeBgSprite, "icon_fellow_circle" );
		}

		Singleton<GameManager>.instance.UIManager.SetIcon( AttributeIconSprite, Util.GetAttributeIconName( ( ATTRIBUTE )kProperty.Attribute ) );
	}

	public virtual void Update()
	{
		if( Player != null && ldPlayerController != null )
		{
			// The widget alpha is updated only when the pause state changes: 0.3 while paused, 1
			// otherwise.
			if( ldPlayerController.GetPause() != bPause )
			{
				bPause = ldPlayerController.GetPause();

				if( CachedWidget != null )
					CachedWidget.alpha = ( bPause == false ) ? 1.0f : 0.3f;
			}
		}
	}

	public virtual void LateUpdate()
	{
		// 죽었을 경우에는 제거
		if( Player == null )
		{
			Destroy( gameObject );
			return;
		}

		// Throttles repositioning to once per UpdateTime seconds.
		if( Time.time - LastUpdateTime > UpdateTime )
		{
			LastUpdateTime = Time.time;
			LastPosition = PTrans.position;
			ChangePosition();
		}

		// The slider shows the HP fraction; for example, 350 of 1000 max HP gives 0.35.
		if( HPValue != ldPlayerController.GetLDPawnStat().HP )
		{
			HPValue = ( float )ldPlayerController.GetLDPawnStat().HP;
			HPSlider.value = ( float )ldPlayerController.GetLDPawnStat().HP / ( float )ldPlayerController.GetLDPawnStat().GetMaxHP();
			
			if( HPLabel != null )
			{
				if( BuildVersion.ISVERSION( 1 ) || bShowHPPercent )
				{
					HPLabel.text = string.Empty;
					HPLabel.alpha = 1;
				}
				else
				{
					HPLabel.text = string.Empty;
					HPLabel.alpha = 0;
				}
			
				// When this condition is on, the label shows ATK, DEF and HP/maxHP instead of
				// staying empty.
				if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_SHOW_CHARACTER_STAT) == true)
				{
					HPLabel.text = "Atk : " + ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.ATK) +
						           ", Def : " + ldPlayerController.GetLDPawnStat().GetData(TypeConverter.TYPE.DEF) +
								   ", HP : " + ldPlayerController.GetLDPawnStat().HP + "/" + ldPlayerController.GetLDPawnStat().GetMaxHP();
				}
			}

			// Any HP change restores full alpha, even after bShowName false has faded the bars.
			HPBase.alpha = 1f;
			HPBar.alpha = 1f;

			if( LevelBackImage )
				LevelBackImage.alpha = 1;

			if( LevelLabel )
				LevelLabel.alpha = 1;
		}

		if( MPValue != ldPlayerController.GetLDPawnStat().MP )
		{
			MPValue = ( float )ldPlayerController.GetLDPawnStat().MP;
			if( MPSlider != null )
				MPSlider.value = ( float )ldPlayerController.GetLDPawnStat().MP / ( float )ldPlayerController.GetLDPawnStat().GetMaxMP();
		}

		LDSkillEntity kSkillEntity;

		// While in skill-cast state, each activated skill whose agent reports no effect condition
		// adds a direction marker once per skill name. It uses the attack marker unless the
		// skill's Target_Type contains "FRIEND".
		if( ( ldPlayerController.GetCurrentState() is LDControlState_SkillCast ) )
		{
			kSkillEntity = ( ldPlayerController.GetCurrentState() as LDControlState_SkillCast ).kActivatedSkill;

			if( kSkillEntity != null )
			{
				LDUsableSlotAgent tmpSlotAgent = kSkillEntity.kLDAgentOwner;

				if( tmpSlotAgent != null && string.IsNullOrEmpty( tmpSlotAgent.CheckInstaceEffectCondition() ) )
				{
					// Find returns null when the name is absent, so an empty result means no
					// marker has been shown yet.
					if( string.IsNullOrEmpty( ltDirectionItemNames.Find( x => x == tmpSlotAgent.kLDProperty.GetSkillProperty().Name ) ) )
					{
						AddSkillUseDirectionUI( tmpSlotAgent.kLDProperty.GetSkillProperty().Name, !tmpSlotAgent.kLDProperty.GetSkillProperty().Target_Type.Contains( "FRIEND" ), false );
						ltDirectionItemNames.Add( tmpSlotAgent.kLDProperty.GetSkillProperty().Name );
					}
				}
			}
		}
		else
		{
			ltDirectionItemNames.Clear();
		}

		// The skill name is cleared every frame. It is shown only in the activeness-attack state
		// with a passive slot index above -1 and a non-empty ability name.
		SkillNameLabel.text = string.Empty;

		if( ( ldPlayerController.GetCurrentState() is LDControlState_ActivenessAttack ) )
		{
			string strAbilityName = ( ldPlayerController.GetCurrentState() as LDControlState_ActivenessAttack ).strAbilityName;
			if( ldPlayerController.UsePassiveSkillSlotIndex > -1 && strAbilityName != string.Empty )
			{
				SkillNameLabel.text = strAbilityName;
			}
		}
	}

	public virtual void AddSkillUseDirectionUI( string skillName, bool bAttackSkill, bool bComboSkill )
	{
		GameObject item = null;
		if( bAttackSkill )
		{
			item = NGUITools.AddChild( gameObject, SkillDirectionAttackItemObj );
		}
		else
		{
			item = NGUITools.AddChild( gameObject, SkillDirectionBuffItemObj );
		}

		if( item != null && item.GetComponent<SkillDirectionItem>() != null )
		{
			// The marker is raised 70 units above its prefab position and drawn at half scale.
			item.transform.localPosition = Variable.GetVector3( item.transform.localPosition.x, item.transform.localPosition.y + 70, item.transform.localPosition.z );
			item.transform.localScale = Vector3.one * 0.5f;

			item.GetComponent<SkillDirectionItem>().SetSkillInfo( skillName, bComboSkill );
		}
	}

	/// <summary>
	/// Converts a world point to the local position of uitr under the UI camera. It goes main
	/// camera → viewport → UI camera world point → uitr.localPosition, with z replaced by depth.
	/// This moves uitr as a side effect, and without a main camera it returns the zero vector.
	/// </summary>
	public static Vector3 WorldToUIPosition( Vector3 worldobject, Transform uitr, float depth = 0.0f )
	{
		if( Camera.main == null )
			return Variable.GetVector3( 0.0f,0.0f,0.0f );

		Vector3 viewportposition = Camera.main.WorldToViewportPoint( worldobject );
		uitr.position = Singleton<GameManager>.instance.UIManager.uiCamera.camera.ViewportToWorldPoint( viewportposition );

		// NGUI는 z를 Depth로 사용하므로
		Vector3 pos = uitr.localPosition;
		pos.z = depth;

		return pos;
	}

	/// <summary>
	/// Only stat buffs with an icon name other than "0" or empty are shown. A new icon name creates
	/// an item, and an existing one adds the buff to its item.
	/// </summary>
	public virtual void AddBuff( Affector buff )
	{
		if( false == ( buff is LDAffector_StatBuff ) )
			return;

		LDAffector_StatBuff statBuff = buff as LDAffector_StatBuff;

		if( statBuff.kProperty.BuffIcon == "0" || string.IsNullOrEmpty( statBuff.kProperty.BuffIcon ) )
		{
			return;
		}

		IngameBuffItem buffItem;
		if( buffIconObjDic.ContainsKey( statBuff.kProperty.BuffIcon ) == false )
		{
			buffItem = NGUITools.AddChild( BuffRoot, BuffImageItem ).GetComponent<IngameBuffItem>();
			buffItem.transform.localScale = BuffImageItem.transform.localScale;
			
			Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect( buffItem.IconSprite, statBuff.kProperty.BuffIcon );
			buffItem.IconSprite.depth = HPBar.depth;
			buffItem.AddBuff( statBuff );

			buffIconObjDic.Add( statBuff.kProperty.BuffIcon, buffItem );
		}
		else
		{
			buffItem = buffIconObjDic[ statBuff.kProperty.BuffIcon ];
			buffItem.AddBuff( statBuff );
		}

		Transform tr = BuffGrid.transform;

		// Only the last buffIconMaxCount children stay active. With 6 children and a max of 4,
		// indices 2–5 are shown and 0–1 hidden.
		for( int i = tr.childCount - 1; i >= 0; --i )
		{
			if( i > tr.childCount - 1 - this.buffIconMaxCount )
			{
				tr.GetChild( i ).gameObject.SetActive( true );
			}
			else
			{
				tr.GetChild( i ).gameObject.SetActive( false );
			}
		}

		// Makes the grid lay out and sort its children again.
		BuffGrid.repositionNow = true;
	}

	public virtual void RemoveBuff( Affector buff )
	{
		if( false == ( buff is LDAffector_StatBuff ) )
			return;

		LDAffector_StatBuff statBuff = buff as LDAffector_StatBuff;

		if( buffIconObjDic.ContainsKey( statBuff.kProperty.BuffIcon ) == true )
		{
			GameObject removeObj = null;
			// A false result means the item holds no more buffs, so it leaves the dictionary and
			// is destroyed below.
			if( buffIconObjDic[ statBuff.kProperty.BuffIcon ].RemoveBuff( statBuff ) == false )
			{
				removeObj = buffIconObjDic[ statBuff.kProperty.BuffIcon ].gameObject;
				buffIconObjDic.Remove( statBuff.kProperty.BuffIcon );
			}

			// The removed child does not count toward the visible slots. With 6 children and a max
			// of 4, removing index 5 hides it and raises noShowCount to 1. The threshold then
			// becomes 0, so indices 1–4 stay shown.
			int noShowCount = 0;
			Transform tr = BuffGrid.transform;
			for( int i = tr.childCount - 1; i >= 0; --i )
			{
				if( removeObj == tr.GetChild( i ).gameObject )
				{
					tr.GetChild( i ).gameObject.SetActive( false );
					++noShowCount;
				}
				else if( i > tr.childCount - 1 - this.buffIconMaxCount - noShowCount )
				{
					tr.GetChild( i ).gameObject.SetActive( true );
				}
				else
				{
					tr.GetChild( i ).gameObject.SetActive( false );
				}
			}

			if( removeObj != null )
			{
				// Destroy takes effect only at the end of the frame, so the object is deactivated
				// first to drop it from view at once.
				removeObj.SetActive( false );
				Destroy( removeObj );
			}

			BuffGrid.repositionNow = true;
		}
	}

	public float GetScreenDistance()
	{
		return screenDistance;
	}

	/// <summary>
	/// HideRoot is optional; without it the call does nothing.
	/// </summary>
	public void HideInfoUI()
	{
		if( HideRoot == null )
			return;

		HideRoot.SetActive( false );
	}

	/// <summary>
	/// Activates the level-up sprite and plays its sound; nothing in this class deactivates it
	/// again.
	/// </summary>
	public void ShowLevelup()
	{
		if( LevelUpSprite != null )
		{
			LevelUpSprite.gameObject.SetActive( true );
			
			NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Character_LevelUp] );
		}
	}

	/// <summary>
	/// Unsubscribes from the controller's buff events so they no longer call back into this
	/// destroyed widget.
	/// </summary>
	void OnDestroy()
	{
		if( ldPlayerController != null )
		{
			ldPlayerController.affectorController.OnAffectorAdd -= this.AddBuff;
			ldPlayerController.affectorController.OnAffectorRemove -= this.RemoveBuff;
		}
	}
}
