/*
 * Plays a short UI effect whose kind comes from a TYPE constant in the relay array, then runs an
 * optional end callback and closes itself. Init unpacks the relay data, caches the UIPanel and
 * calls StartDirection, which starts sound, effects and a lifetime measured in real time. The two
 * fast types instead spawn a child material-make panel and feed it one list entry per
 * StartDirection call; they end only after a later call finds the list empty. Update polls
 * IsAbleDirectionEnd every 0.05 seconds, and DirectionEnd, also reached from SelectSkip, runs the
 * callback once and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDirectionPanel : BasePanel
{
	#region Public Member Variable

	public GameObject SkipButton;
    public UISprite SparkSprite;
	#endregion

	#region Memeber Variable

	private UIPanel cachedPanel;
	private System.Action endCallback;
	private float startTime;
	private float livingTime;
	private bool isEnd;
	/// <summary>
	/// Starts at 0, so the first Update normally passes the 0.05 second gate at once.
	/// </summary>
	private float LastUpdateTime;
	/// <summary>
	/// Stays -1 until Init reads relay[0]. -1 matches no TYPE, so StartDirection only logs a
	/// warning and IsAbleDirectionEnd reports done on the first check.
	/// </summary>
	private int directionType = -1;

    EvolAssist evolAssist = new EvolAssist();
	#endregion Memeber Variable

	#region Constant Method
    /// <summary>
    /// Holds state shared by the two fast types across repeated StartDirection calls. A null
    /// makePanel marks the first call, and IsEnd lets IsAbleDirectionEnd finish the sequence.
    /// </summary>
    sealed class EvolAssist
    {
        public LDCharacterProperty charData;        //进化对应的人物
        public int partsData;                       //进化部件
        public WELVAVEX.Character.Equip equipInfo;        //可以继续进化的装备信息
        public int needCount;                       //急速进化时的 进化需求数量

        public CharacterInfoMaterialMakePanel makePanel;            //制作原材料界面
        public List<MaterialNeedCount> FastEvolMaterialList;        //急速进化时的进化材料列表
        public bool IsEnd;                          //是否全部结束
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        base.Init(panel, data);

        // data.relayValue must be an object array such as the params constructor of
        // BaseUIRelayData builds. Index 0 must hold a boxed int type and index 1 must exist but
        // may be null; the int casts throw if a slot holds another type.
        object[] relay = data.relayValue as object[];

        directionType = (int)relay[0];
        if (relay[1] != null)
        {
            endCallback = (relay[1] as System.Action);
        }

        // The two fast types use different layouts. MATERIAL_FAST_MAKE reads character, equip,
        // need count and material list at 2 to 5; EQUIP_FAST_EVOL reads character, part number and
        // equip at 2 to 4. Absent or null slots leave the defaults.
        if (directionType == TYPE.MATERIAL_FAST_MAKE)
        {
            if (relay.Length > 2 && relay[2] != null)
            {
                evolAssist.charData = relay[2] as LDCharacterProperty;
            }
            if (relay.Length > 3 && relay[3] != null)
            {
                evolAssist.equipInfo = relay[3] as WELVAVEX.Character.Equip;
            }
            if (relay.Length > 4 && relay[4] != null)
            {
                evolAssist.needCount = (int)relay[4];
            }
            if (relay.Length > 5 && relay[5] != null)
            {
                evolAssist.FastEvolMaterialList = relay[5] as List<MaterialNeedCount>;
            }
        }
        else if (directionType == TYPE.EQUIP_FAST_EVOL)
        {
            if (relay.Length > 2 && relay[2] != null)
            {
                evolAssist.charData = relay[2] as LDCharacterProperty;
            }
            if (relay.Length > 3 && relay[3] != null)
            {
                evolAssist.partsData = (int)relay[3];
            }
            if (relay.Length > 4 && relay[4] != null)
            {
                evolAssist.equipInfo = relay[4] as WELVAVEX.Character.Equip;
            }
        }

        // Must be cached before StartDirection, because the material and fast cases read
        // cachedPanel.depth.
        cachedPanel = GetComponent<UIPanel>();
		StartDirection();
	}


    /// <summary>
    /// 演出开始
    /// </summary>
    public void StartDirection()
    {
        switch (directionType)
        {
            case TYPE.EQUIP_MAKE:
                {
                    NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Upgrade01]);
                    // Real time is used so the lifetime keeps running when Time.timeScale is 0 or
                    // changed.
                    startTime = Time.realtimeSinceStartup;
                    livingTime = 0.5f;
                }
                break;

            case TYPE.MATERIAL_MAKE:
                {
                    NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.GetReward]);

                    // The effect depth is 10 above this panel so it draws over it.
                    UIDirectionManager.ShowCommonEff(this.gameObject, Variable.GetVector3(175f, 65f, -200f), TableManager.ParseUICode("Hero_UI_70"), 20, this.cachedPanel.depth + 10, 0);  

                    startTime = Time.realtimeSinceStartup;
                    livingTime = 1.0f;
                }
                break;

            case TYPE.ADVANCE_UP:
                {
                    GameObject characterInfoPanel = GameManager.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_INFO_PANEL);
                    // The advancement effect is attached only when the character info panel is
                    // open; sound and sparkle play either way.
                    if (characterInfoPanel != null)
                    {
                        UIDirectionManager.ShowUIEff(characterInfoPanel, ResourceManager.LoadPrefap("UI/Effect/eff_UI_advancement"), Vector3.zero, Vector3.zero, 1.0f, 50);
                    }

                    NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Character_Evolve]);

                    // sprite effect start
                    var tweeners = this.SparkSprite.GetComponents<UITweener>();
                    foreach (UITweener tween in tweeners)
                    {
                        // Resetting first makes the sparkle replay from its start each time this
                        // type runs.
                        tween.ResetToBeginning();
                        tween.PlayForward();
                    }

                    startTime = Time.realtimeSinceStartup;
                    livingTime = 1.5f;
                }
                break;

            case TYPE.MATERIAL_FAST_MAKE:
                {
                    // First call: creates the make panel 80 depth steps above this one and starts
                    // the head of the relayed list. That list must be non-null and hold at least
                    // one entry.
                    if (evolAssist.makePanel == null)
                    {
                        evolAssist.makePanel = NGUITools.AddChild(this.gameObject, ResourceManager.ResourcesLoad("UI/CharacterInfo/CharacterInfoMaterialMakePanel") as GameObject).GetComponent<CharacterInfoMaterialMakePanel>();
                        evolAssist.makePanel.openDirecterType = DIRECTERTYPE.NONE;
                        evolAssist.makePanel.closeDirecterType = DIRECTERTYPE.NONE;
                        evolAssist.makePanel.GetComponent<UIPanel>().depth = cachedPanel.depth + 80;
                        evolAssist.makePanel.Init(UI_PANEL.CHARACTER_INFO_MATERIAL_MAKE_PANEL, null);

                        ItemAutoMakeAniStart();
                    }
                    else if (evolAssist.FastEvolMaterialList.Count == 0)
                    {//最后材料制作结束
                        evolAssist.IsEnd = true;
                        startTime = Time.realtimeSinceStartup;
                        livingTime = 0.5f;
                    }
                    else
                    {
                        ItemAutoMakeAniStart();
                    }
                }
                break;
            case TYPE.EQUIP_FAST_EVOL:
                {//连续用材料制作
                    if (evolAssist.makePanel == null)
                    {
                        // Unlike MATERIAL_FAST_MAKE, the list is built here from the character's
                        // evolution group, the part and the equip grade. So charData and equipInfo
                        // must have been relayed for this type.
                        evolAssist.FastEvolMaterialList = Util.GetEquipmentFastEvolMaterialList(evolAssist.charData.Evolution_Group_Index, evolAssist.partsData, evolAssist.equipInfo.grade);
                        evolAssist.makePanel = NGUITools.AddChild(this.gameObject, ResourceManager.ResourcesLoad("UI/CharacterInfo/CharacterInfoMaterialMakePanel") as GameObject).GetComponent<CharacterInfoMaterialMakePanel>();
                        evolAssist.makePanel.openDirecterType = DIRECTERTYPE.NONE;
                        evolAssist.makePanel.closeDirecterType = DIRECTERTYPE.NONE;
                        evolAssist.makePanel.GetComponent<UIPanel>().depth = cachedPanel.depth + 80;
                        evolAssist.makePanel.Init(UI_PANEL.CHARACTER_INFO_MATERIAL_MAKE_PANEL, null);

                        ItemAutoMakeAniStart();
                    }
                    else if (evolAssist.FastEvolMaterialList.Count == 0)
                    {//最后材料制作结束
                        evolAssist.IsEnd = true;
                        startTime = Time.realtimeSinceStartup;
                        livingTime = 0.5f;
                    }
                    else
                    {
                        // Entries after the first start after a 0.3 second pause instead of
                        // immediately.
                        StartCoroutine(DelayItemAutoMakeAniStart());
                    }
                }
                break;

            default:
                Debug.LogWarning("StartDirection Not DefineCase: " + directionType);
                break;
        }
    }

    /// <summary>
    /// 延时开始自动制作动画
    /// </summary>
    IEnumerator DelayItemAutoMakeAniStart()
    {
        // WaitForSeconds uses scaled time, unlike the real-time lifetimes above.
        yield return new WaitForSeconds(0.3f);
        // Skips the step if bDestroy was set during the wait, so a closing panel no longer drives
        // its child.
        if (!bDestroy)
        {
            ItemAutoMakeAniStart();
        }
    }

    /// <summary>
    /// 自动合成动画开始
    /// </summary>
    void ItemAutoMakeAniStart()
    {
        // Consumes the head of the queue: the make panel gets entry 0's item list and need count,
        // starts on it, and the entry is removed. Example: a list of three entries takes three
        // calls, and the fourth StartDirection sees Count 0 and ends.
        evolAssist.makePanel.SetData(evolAssist.charData, evolAssist.equipInfo, TableManager.GetItemListByItemID(evolAssist.FastEvolMaterialList[0].materialItemID), evolAssist.FastEvolMaterialList[0].needCount);
        evolAssist.makePanel.ItemAutoMakeStart(evolAssist.FastEvolMaterialList[0]);
        evolAssist.FastEvolMaterialList.RemoveAt(0);
    }

	private bool IsAbleDirectionEnd()
	{
		switch (directionType)
		{
			case TYPE.EQUIP_MAKE:
			case TYPE.MATERIAL_MAKE:
			case TYPE.ADVANCE_UP:
				{
					if (Time.realtimeSinceStartup - startTime >= livingTime)
					{
						return true;
					}
				}
				break;
            case TYPE.MATERIAL_FAST_MAKE:
            case TYPE.EQUIP_FAST_EVOL:
                {
                    // Fast types need both the finished flag and the 0.5 second linger; before
                    // IsEnd is set they never time out.
                    if (evolAssist.IsEnd && Time.realtimeSinceStartup - startTime >= livingTime)
                    {
                        return true;
                    }
                }
                break;

			default:
				Debug.LogWarning("IsDirectionEnd Not DefineCase: " + directionType);
				// Unknown types count as done at once, so the panel does not stay open.
				return true;
		}

		return false;
	}

    /// <summary>
    /// 跳过
    /// </summary>
    void SelectSkip(GameObject go)
    {
        DirectionEnd();
    }

    /// <summary>
    /// 演出结束
    /// </summary>
    void DirectionEnd()
    {
        // Set first so Update stops polling even while the callback and close run.
        isEnd = true;

        if (endCallback != null)
        {
            endCallback();
            // Cleared after the call so the callback runs at most once if DirectionEnd is reached
            // again.
            endCallback = null;
        }

        CloseClick();
    }

    //===========================================================================
    // Unity Life Cycle
    //===========================================================================

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
		if(isEnd)
		{
			return;
		}
		
		// Checks at most about 20 times per second of real time.
		if(Time.realtimeSinceStartup - this.LastUpdateTime > 0.05f)
		{
			this.LastUpdateTime = Time.realtimeSinceStartup;

			if(IsAbleDirectionEnd())
			{
				DirectionEnd();
			}
		}   
    }

    /// <summary>
    /// Does nothing, so escape does not end the effect; it ends only by timer, completion or skip.
    /// </summary>
    public override void OnEscape()
    {  
    }

    public override void OnDestroy()
    {
		base.OnDestroy();		
    }

    #region TYPE
    /// <summary>
    /// Values for relay[0]; any other int falls to the default cases.
    /// </summary>
    public struct TYPE
    {
        public const int EQUIP_MAKE = 1;
        public const int MATERIAL_MAKE = 2;
        public const int ADVANCE_UP = 3;
        public const int MATERIAL_FAST_MAKE = 4;
        public const int EQUIP_FAST_EVOL = 5;
    }
    #endregion


    #endregion Constant Method
}
