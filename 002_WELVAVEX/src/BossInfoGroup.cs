/*
 * Drives a boss status panel: an HP bar, attribute and character icons, stat-buff icons and, in
 * guild dungeons, a row of skill buttons with a countdown to the next skill. SetBossInfo must run
 * first, since it binds the controller and either builds the skill row (guild dungeon) or
 * subscribes AddBuff and RemoveBuff to the controller's affector events. Update refreshes HP and
 * the countdown at most every 0.3 seconds and the casting-skill name every frame. Buff icons are
 * shared per icon name, and only the last buffIconMaxCount children of BuffGrid stay visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossInfoGroup : MonoBehaviour
{
    public UISprite attributeIconSprite;
    public UISprite characterIconSprite;

    public UISlider hpSlider;
	public UILabel SkillNameLabel;
	
	public GameObject BuffRoot;
	public UIGrid BuffGrid;
	public GameObject BuffImageItem;

    public GameObject SkillRoot;
    public UILabel SkillReadyLabel;

    /// <summary>
    /// One item per distinct BuffIcon name; several affectors with the same icon stack on one item
    /// instead of spawning duplicates.
    /// </summary>
    public Dictionary<string, IngameBuffItem> buffIconObjDic = new Dictionary<string, IngameBuffItem>();
    /// <summary>
    /// Default visible-icon cap, replaced in SetBossInfo when the table row exists.
    /// </summary>
    public int buffIconMaxCount = 10;

    /// <summary>
    /// Update compares this against the current HP/MaxHP ratio and only writes the slider when the
    /// two differ.
    /// </summary>
    private float hpValue = 0f;
    private LDPlayerController playerController = null;

    /// <summary>
    /// Time of the last throttled refresh in Update.
    /// </summary>
    private float LastUpdateTime;
    
    // 해당 아이템에 정보를 표시한다.
    public void SetBossInfo(LDPlayerController _playerController)
    {  
		if (TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT_BOSS") != null){
			buffIconMaxCount = (int)TableManager.GetFixCByParameter("ROW_MAX_BUFF_ICON_COUNT_BOSS").Value;
		}

        hpSlider.gameObject.SetActive(true);

        // Unhooks the previously bound boss first, so rebinding never leaves handlers firing for
        // an old controller.
        if (playerController != null)
        {
            playerController.affectorController.OnAffectorAdd -= AddBuff;
            playerController.affectorController.OnAffectorRemove -= RemoveBuff;
        }

        playerController = _playerController;
        // Clearing the map and destroying the icon children together keeps the dictionary and the
        // visible icons in step for the new boss.
        buffIconObjDic.Clear();

        NGUITools.RemoveAllChild(BuffRoot);
        // In guild dungeons the buff events are not subscribed at all; the panel shows skills
        // instead of buffs.
        if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_TYPE.GUILD_DUNGEON)
        {
            SetSkillUI();
        }
        else
        {
            playerController.affectorController.OnAffectorAdd += AddBuff;
            playerController.affectorController.OnAffectorRemove += RemoveBuff;
        }
                
        LDCharacterProperty APtags = new LDCharacterProperty(playerController.GetLDPawnStat().GroupIdx, playerController.GetLDPawnStat().Grade, 0);
        hpValue = playerController.GetLDPawnStat().HP;
        // The float casts keep the division fractional, e.g. 300 HP of 1200 gives 0.25 rather than
        // 0.
        hpSlider.value = (float)playerController.GetLDPawnStat().HP / (float)playerController.GetLDPawnStat().GetMaxHP();

        // On the else branch the whole panel is hidden.
        if (APtags != null && APtags != null)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)APtags.Attribute));
            Singleton<GameManager>.instance.UIManager.SetIcon(characterIconSprite, APtags.CharacterIcon_C);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps only slots whose skill type is Attack or TargetingActive, then spawns one half-scale
    /// BOSS_SKILL_INGAME object per kept slot, binds it to that slot index and routes presses to
    /// its SkillOnPress.
    /// </summary>
    void SetSkillUI()
    {
        List<int> slotIndexList = new List<int>();
        foreach (int key in playerController.skillController.dicSlotAgents.Keys)
        {
            if ((playerController.skillController.dicSlotAgents[key] as LDUsableSlotAgent).kLDProperty.GetSkillProperty().Type == (int)LDSkillType.Attack
                || (playerController.skillController.dicSlotAgents[key] as LDUsableSlotAgent).kLDProperty.GetSkillProperty().Type == (int)LDSkillType.TargetingActive)
            {
                slotIndexList.Add(key);
            }
        }

        // Old buttons are removed first so calling SetBossInfo again does not duplicate them.
        NGUITools.RemoveAllChild(SkillRoot);
        for (int i = 0; i < slotIndexList.Count; i++)
        {
            GameObject skillObj = NGUITools.AddChild(SkillRoot, Singleton<GameManager>.instance.UIManager.LoadUIObj(UI_OBJECT.BOSS_SKILL_INGAME));
            skillObj.transform.localScale = Vector3.one * 0.5f;

            Common_SkillInGame commonSkill = skillObj.GetComponent<Common_SkillInGame>();
            commonSkill.SetSkillSlotAgent(slotIndexList[i], playerController);

            UIEventListener.Get(commonSkill.gameObject).onPress = commonSkill.SkillOnPress;
        }

        SkillRoot.GetComponent<UIGrid>().repositionNow = true;
    }
    
    void Update()
    {
        // Throttles HP and countdown work to about three times a second; the skill-name block
        // below runs every frame.
        if (Time.time - LastUpdateTime > 0.3f)
        {
            LastUpdateTime = Time.time;

            // The return leaves Update entirely, so on these frames the skill-name refresh is
            // skipped too.
            if (playerController == null || playerController.GetLDPawnStat().HP <= 0)
            {
                hpSlider.gameObject.SetActive(false);
                return;
            }


            if (hpValue != ((float)playerController.GetLDPawnStat().HP / (float)playerController.GetLDPawnStat().GetMaxHP()))
            {
                hpValue = ((float)playerController.GetLDPawnStat().HP / (float)playerController.GetLDPawnStat().GetMaxHP());

                // A living boss never shows an empty bar: 1 HP of 10000 gives 0.0001, which is
                // raised to 0.0011.
                if (hpValue < 0.0011f)
                    hpValue = 0.0011f;

                hpSlider.value = hpValue;
            }


            if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == DUNGEON_TYPE.GUILD_DUNGEON)
            {
                // Outside the skill and cast states, picks the Attack or TargetingActive auto
                // skill with the lowest remaining cooldown; the first match seeds the choice and
                // ties keep the earlier entry.
                if (playerController.GetCurrentState() is LDControlState_Skill == false && playerController.GetCurrentState() is LDControlState_SkillCast == false)
                {
                    int skillIndex = -1;
                    for (int i = 0; i < playerController.skillController.SkillAutoList.Count; i++)
                    {
                        if (playerController.skillController.SkillAutoList[i].kLDProperty.GetSkillProperty().Type == (int)LDSkillType.Attack
                        || playerController.skillController.SkillAutoList[i].kLDProperty.GetSkillProperty().Type == (int)LDSkillType.TargetingActive)
                        {
                            if (skillIndex == -1)
                            {
                                skillIndex = i;
                                continue;
                            }

                            if (playerController.skillController.SkillAutoList[i].fRemainCoolTime < playerController.skillController.SkillAutoList[skillIndex].fRemainCoolTime)
                            {
                                skillIndex = i;
                            }
                        }
                    }

                    if (skillIndex != -1)
                    {
                        // Under one second the ready text is shown; otherwise the countdown is
                        // rounded up, so 2.3 seconds reads as 3.
                        if (playerController.skillController.SkillAutoList[skillIndex].fRemainCoolTime < 1.0f)
                        {
                            SkillReadyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guildboss_Skill_UI_02", true), playerController.skillController.SkillAutoList[skillIndex].kLDProperty.GetSkillProperty().Name);
                        }
                        else
                        {
                            SkillReadyLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guildboss_Skill_UI_01", true), playerController.skillController.SkillAutoList[skillIndex].kLDProperty.GetSkillProperty().Name, Mathf.CeilToInt(playerController.skillController.SkillAutoList[skillIndex].fRemainCoolTime).ToString());
                        }
                    }
                    else
                    {
                        SkillReadyLabel.text = string.Empty;
                    }
                }
                else
                {
                    SkillReadyLabel.text = string.Empty;
                }

            }
        }
        

        if (SkillNameLabel != null && playerController != null)
        {
            // The state is matched by its type name string here, unlike the type checks above.
            if (playerController.GetCurrentState().ToString() == "LDControlState_SkillCast" || playerController.GetCurrentState().ToString() == "LDControlState_Skill")
            {
                // Shows the skill of whichever slot the controller is currently using.
                LDUsableSlotAgent slot = playerController.skillController.GetUsableAgent(playerController.UseSkillSlotIndex) as LDUsableSlotAgent;
                SkillNameLabel.text = slot.kLDProperty.GetSkillProperty().Name;
            }
            else
            {
                SkillNameLabel.text = string.Empty;
            }
        }

    }


    /// <summary>
    /// Ignores anything that is not a stat buff or whose icon is "0" or empty; a new icon gets an
    /// item cloned from BuffImageItem at the template's scale, drawn at the character icon's depth.
    /// </summary>
    public virtual void AddBuff( Affector buff )
	{
		if(buff is LDAffector_StatBuff == false)
			return;
		
		LDAffector_StatBuff affector = buff as LDAffector_StatBuff;
		if(affector.kProperty.BuffIcon=="0" || string.IsNullOrEmpty(affector.kProperty.BuffIcon))
            return;

        if (!buffIconObjDic.ContainsKey( affector.kProperty.BuffIcon ))
		{
			IngameBuffItem BuffImage;
			BuffImage = NGUITools.AddChild(BuffRoot, BuffImageItem).GetComponent<IngameBuffItem>();
			BuffImage.transform.localScale = BuffImageItem.transform.localScale;
			Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(BuffImage.IconSprite, affector.kProperty.BuffIcon );
            BuffImage.IconSprite.depth = characterIconSprite.depth;
            BuffImage.AddBuff(affector);
            buffIconObjDic.Add(affector.kProperty.BuffIcon, BuffImage);
		}
		else
		{
			buffIconObjDic[affector.kProperty.BuffIcon].AddBuff(affector);
		}

        // Shows only the newest buffIconMaxCount children: with 12 children and a cap of 10,
        // indices 2 to 11 pass the test and 0 and 1 are hidden.
        Transform objTransform = BuffGrid.transform;
        for (int i = objTransform.childCount - 1; i >= 0; i--)
        {
            if (i > objTransform.childCount - 1 - buffIconMaxCount)
            {
                objTransform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                objTransform.GetChild(i).gameObject.SetActive(false);
            }
        }

        BuffGrid.repositionNow = true;
	}

    /// <summary>
    /// Detaches the affector from its icon item; when the item's RemoveBuff returns false the item
    /// is dropped from the map and destroyed.
    /// </summary>
    public virtual void RemoveBuff( Affector buff )
	{
		if(buff is LDAffector_StatBuff == false)
			return;
		
		LDAffector_StatBuff affector = buff as LDAffector_StatBuff;
		if(buffIconObjDic.ContainsKey( affector.kProperty.BuffIcon ))
		{
            GameObject removeObj = null;
            if (!buffIconObjDic[affector.kProperty.BuffIcon].RemoveBuff(affector))
            {
                removeObj = buffIconObjDic[affector.kProperty.BuffIcon].gameObject;
                buffIconObjDic.Remove(affector.kProperty.BuffIcon);
            }


            // The removed item is still a child this frame, so removeCount shifts the window: with
            // 12 children, a cap of 10 and index 11 removed, indices 1 to 10 stay visible and 0 is
            // hidden.
            int removeCount = 0;
            Transform objTransform = BuffGrid.transform;
            for (int i = objTransform.childCount - 1; i >= 0; i--)
            {
                if (removeObj == objTransform.GetChild(i).gameObject)
                {
                    objTransform.GetChild(i).gameObject.SetActive(false);
                    removeCount++;
                }
                else
                {
                    if (i > objTransform.childCount - 1 - buffIconMaxCount - removeCount)
                    {
                        objTransform.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        objTransform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }

            // Destroy only takes effect at the end of the frame, so the item is also deactivated
            // to vanish at once.
            if (removeObj != null)
            {
                removeObj.SetActive(false);
                GameObject.Destroy(removeObj);
            }
            
            BuffGrid.repositionNow = true;
		}
	}

    /// <summary>
    /// Unsubscribes so the controller's events stop calling into this destroyed component.
    /// </summary>
    void OnDestroy()
	{
        if (playerController != null)
        {
            playerController.affectorController.OnAffectorAdd -= AddBuff;
            playerController.affectorController.OnAffectorRemove -= RemoveBuff;
        }
	}
}
