/*
 * Shows a character model in the UI, in one of several title layouts chosen by Type.
 * Set3dCharacter resets the panel through Init, builds a property record and asks the resource
 * manager to load the model asynchronously. The load callback parents, scales and positions the
 * model, fills the chosen title group and sets up the idle or selection animation. After that,
 * drags spin the model around Y through modelCachedEuler. A click plays either a voice selection
 * clip or a random skill clip, guarded by bMutexPlayingAnimation, which the animation-finished
 * callbacks clear. OnDestroy sets bDestroyed so that a load result arriving later is thrown away.
 */
using System;
using System.Linq;
using UnityEngine;

public class Common_3dCharacter : MonoBehaviour
{
    /// <summary>
    /// Picks which branch of the Set3dCharacter load callback lays out the model, and which
    /// vertical offset GetModelHeight and GetModelCenter return.
    /// </summary>
    public enum Type
    {
        //타이틀도 없고 회전도 안돌아감
        NONE_TITLE = 0,
        //타이틀이 없지만 회전도 됨
        NONE_TITLE_ANGLES_BACK,
        //메인 타이틀
        TITLE_MAIN,
        /// <summary>
        /// Title group with name, an empty max-level text and a static grade; the group is placed
        /// at most 550 units up.
        /// </summary>
        TITLE_EVOLUTION,
        /// <summary>
        /// Title group with level, name, advance count and static grade; the group is placed at
        /// most 630 units up.
        /// </summary>
        TITLE_CHARACTER_INFO_EVOLUTION,
        //진화 레벨 타이틀
        TITLE_EVOLUTION_LEVEL,
        
    };

    #region Public Variable
    //TITLE_MAIN
    public GameObject titleMainGroup;
    public UILabel titleMainNameLabel;
    public UILabel titleMainLevelLabel;
    public UISprite titleMainAttributeSprite;
    public LDGrade titleMainGrade;

    //TITLE_EVOLUTION
    public GameObject titleEvolutionGroup;
    public UILabel titleEvolutionNameLabel;
    public UILabel titleEvolutionMaxLevelLabel;
    public LDGrade titleEvolutionGrade;

    //TITLE_CHARACTER_INFO_EVOLTION
    public GameObject titleCharInfoEvolutionGroup;
    public UILabel titleCharInfoEvolutionLevelLabel;
    public UILabel titleCharInfoEvolutionNameLabel;
    public UILabel titleCharInfoEvolutionAdvenceLabel;
    public LDGrade titleCharInfoEvolutionGrade;

    //TITLE_EVOLUTION_LEVEL

    public GameObject titleEvolLevelGroup;
    public UILabel titleEvolLevlNameLabel;
    /// <summary>
    /// Init moves this group back to x=0, and the TITLE_EVOLUTION_LEVEL branch shifts it to x=-40
    /// when the grade is not 1, leaving room for the arrow and next label.
    /// </summary>
    public GameObject titleEvolMaxLevelGroup;
    public UILabel titleEvolMaxLevelLabel;
    public UISprite titleEvolMaxLevelArrowSprite;
    public UILabel titleEvolMaxLevelNextLabel;
    public LDGrade titleEvolLevelGrade;
    /// <summary>
    /// Shown only in TITLE_EVOLUTION_LEVEL, where it is placed at the model centre and given render
    /// queue 40.
    /// </summary>
    public GameObject titleEvolLevelEff;

    //SHARING
    public GameObject CharRoot;
    public UITexture shadowSprite;
    public UISprite attributeCircleSprite;
    public UISprite charTypeSprite;

    //character
    public GameObject modelGameObject;
    public LDPawn modelPawn;
    /// <summary>
    /// Null until the first load finishes; the click and drag handlers check it before touching the
    /// model.
    /// </summary>
    private Transform modelCachedTrans;
    /// <summary>
    /// Running rotation that the drag handlers adjust. SetEulerAngles refreshes it from the
    /// transform after each write.
    /// </summary>
    private Vector3 modelCachedEuler;
    public Transform kCachedTrans
    {
        get
        {
            return modelCachedTrans;
        }
    }

    /// <summary>
    /// Stored before the load starts so that UIOnClick can choose between voice and skill clips.
    /// </summary>
    public Type enPlaceType = Type.NONE_TITLE;

    /// <summary>
    /// True while a selection, direction or skill animation plays. UIOnClick ignores input until an
    /// OnAnimFinished handler or SetIdleAnimation resets it.
    /// </summary>
    public bool bMutexPlayingAnimation = false;

    /// <summary>
    /// Number of skill clips UIOnClick plays between voice clips; once iRandAnimPlayedCount reaches
    /// this, the next click tries a voice clip.
    /// </summary>
    public int iConst_RandAnimPlayCount = 3;
    /// <summary>
    /// Index of the next selection clip to play as a voice clip.
    /// </summary>
    public int iVoiceAnimPlayedCount = 0;
    public int iRandAnimPlayedCount = 0;


    #endregion

    #region Private Variable
    private bool bDestroyed = false;
    #endregion  

    /// <summary>
    /// Replaced on every Set3dCharacter call. Its ClassResource is compared with the name of the
    /// loaded object, so results of older loads are dropped.
    /// </summary>
    public LDCharacterProperty charData;
    public int charLevel;

    #region Init
    /// <summary>
    /// Hides every title group and optional sprite, rebinds drag and click to the UI handlers, and
    /// recentres the max-level group, so each Set3dCharacter call starts from the same state. It
    /// also registers OptionChange with EventListener; OnDestroy removes it.
    /// </summary>
    private void Init()
    {
        titleMainGroup.gameObject.SetActive(false);
        titleEvolutionGroup.gameObject.SetActive(false);
        titleEvolLevelGroup.gameObject.SetActive(false);
        titleCharInfoEvolutionGroup.gameObject.SetActive(false);

        titleEvolMaxLevelArrowSprite.gameObject.SetActive(false);
        titleEvolMaxLevelNextLabel.gameObject.SetActive(false);

        titleEvolLevelEff.gameObject.SetActive(false);

        shadowSprite.gameObject.SetActive(false);
        attributeCircleSprite.gameObject.SetActive(false);

        charTypeSprite.gameObject.SetActive(false);

        // TITLE_MAIN later clears both handlers, which is why they are bound again on every call.
        UIEventListener.Get(gameObject).onDrag = UIOnDrag;
        UIEventListener.Get(gameObject).onClick = UIOnClick;

        // Resets x to 0, undoing the -40 shift that an earlier TITLE_EVOLUTION_LEVEL layout may
        // have applied.
        titleEvolMaxLevelGroup.transform.localPosition = Variable.GetVector3(0.0f, titleEvolMaxLevelGroup.transform.localPosition.y, titleEvolMaxLevelGroup.transform.localPosition.z);

        EventListener.RegistEvent(OptionChange);
    }


    /// <summary>
    /// Empty handler; it is registered in Init and removed in OnDestroy.
    /// </summary>
    private void OptionChange()
    {

    }
    #endregion

    #region Public Function

    /// <summary>
    /// Picks one random index into the skill-cast clip list and installs the same index for the
    /// skill-action clip, so cast and action stay a matching pair. It then plays the cast:
    /// OnAnimFinished_SkillCast chains into the action, and OnAnimFinished_SkillAction returns to
    /// idle. Random.Range with int arguments excludes the upper bound, so with 3 clips the index is
    /// 0, 1 or 2.
    /// </summary>
    public void SetSkillAnimation()
    {
        LDPawn.OverrideClipInfo pOverrideClipInfo = modelPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_SkillCast);

        int iClipIdx = UnityEngine.Random.Range(0, pOverrideClipInfo.ltOverrideClips.Count);
        modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillCast, iClipIdx);
        modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillAction, iClipIdx);


        modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillCast), OnAnimFinished_SkillCast);
        pOverrideClipInfo = null;

    }

    /// <summary>
    /// Destroys any current model, resets the panel, then loads the new model asynchronously.
    /// Layout, animation and spirit setup all happen in the callback, so a caller that needs the
    /// model must wait for LoadDone. A charGrade of 0 only changes the grade used for loading; the
    /// grade widgets still receive the passed charGrade.
    /// </summary>
    public void Set3dCharacter(Type type, int CharGroupID, int charGrade, long costumeID = 0, int icharLevel = 0, WELVAVEX.Spirit spirit = null, System.Action LoadDone = null)
    {
        if (modelGameObject != null)
        {
            UnityEngine.Object.Destroy(modelGameObject);
            modelPawn = null;
        }
        // Cleared because the previous model, and any animation it was playing, has just been
        // destroyed.
        bMutexPlayingAnimation = false;
        Init();

        this.enPlaceType = type;
        charLevel = icharLevel;


        int _charGradeForCalc = charGrade;

        // Grade 0 falls back to the table's Start_Grade for the group; for example, a group whose
        // Start_Grade is 3 loads as grade 3.
        if (_charGradeForCalc == 0)
        {
            RowDataContainer.Char_List.DataSegment unitInfo = TableManager.GetChar_ListByCharGroupIndex(CharGroupID);
            _charGradeForCalc = unitInfo.Start_Grade;
        }

        charData = new LDCharacterProperty(CharGroupID, _charGradeForCalc, costumeID);


        if (charData == null)
        {
            Util.AddCrashLog("NotFound CharData!!!!     GroupID: " + CharGroupID.ToString() + "    Grade: " + charGrade.ToString());
            Debug.LogError("NotFound CharData!!!!"+ "     GroupID: " + CharGroupID.ToString() + "    Grade: " + charGrade.ToString());
        }

        // The callback can run after another Set3dCharacter call or after this component has been
        // destroyed.
        LDResourceManager.LoadCharacterData(charData, delegate (GameObject obj, string Name)
        {
            //Loading중 명령이 내려와서 다시 로딩이 일어났다면 넘어감.
            if (bDestroyed || charData.ClassResource != Name)
            {
                // Discards the loaded object when this component is gone or charData now names a
                // different resource, so only the latest request is ever shown.
                UnityEngine.Object.Destroy(obj);
                return;
            }

            // Removes any model still attached before the new one takes its place.
            if (modelGameObject != null)
            {
                UnityEngine.Object.Destroy(modelGameObject);
                modelPawn = null;
            }
            modelGameObject = obj;

            // Stops before any layout work when the load produced nothing; in that case LoadDone
            // is not invoked.
            if (modelGameObject == null)
            {
                return;
            }

            if (modelGameObject.collider != null)
                modelGameObject.collider.enabled = false;

            Util.AttatchChild(modelGameObject, CharRoot, Vector3.one);
            modelCachedTrans = modelGameObject.transform;
            // Starting rotation for dragging; drag deltas are subtracted from this copy.
            modelCachedEuler = modelCachedTrans.localEulerAngles;



            // NONE_TITLE: the object is placed at z=500 with the attribute circle and a hero or
            // fellow icon. Selection clip 0 is also played right away further down.
            if (type == Type.NONE_TITLE)
            {
                // CharRoot is set to 100 times scale and the model to uiscale. GetModelHeight
                // multiplies these two y scales by the capsule height.
                CharRoot.transform.localScale = Variable.GetVector3(100.0f, 100.0f, 100.0f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);
                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);

                charTypeSprite.gameObject.SetActive(true);
                // A Hero value of 1 selects the hero icon; any other value shows the fellow icon.
                if (charData.Hero == 1)
                {
                    Singleton<GameManager>.instance.UIManager.SetIcon(charTypeSprite, "icon_hero_02");
                }
                else
                {
                    Singleton<GameManager>.instance.UIManager.SetIcon(charTypeSprite, "icon_fellow_02");
                }

                gameObject.transform.localPosition = Variable.GetVector3(0.0f, 0.0f, 500.0f);
            }
            else if (type == Type.NONE_TITLE_ANGLES_BACK)
            {
                CharRoot.transform.localScale = Variable.GetVector3(100.0f, 100.0f, 100.0f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);
                // Turns the root 180 degrees around Y and shows the shadow sprite under the model
                // at depth 2.
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0, -180.0f, 0.0f);

                shadowSprite.gameObject.SetActive(true);
                shadowSprite.depth = 2;
                shadowSprite.transform.localPosition = Variable.GetVector3(shadowSprite.transform.localPosition.x, shadowSprite.transform.localPosition.y, 0.06f);
            }
            else if (type == Type.TITLE_MAIN)
            {
                // TITLE_MAIN: turns off this object's collider and, below, clears the click and
                // drag handlers, so the UI handlers bound in Init no longer fire.
                collider.enabled = false;
                // The title group is filled in below but left hidden.
                titleMainGroup.SetActive(false);


                titleMainGroup.transform.localScale = Vector3.one;
                modelCachedTrans.localScale = Vector3.one * charData.mainscale;
                // The title sits at model height + 20 (see GetModelHeight) and at z -300.
                titleMainGroup.transform.localPosition = Variable.GetVector3(0.0f, GetModelHeight(type), -300.0f);


                titleMainNameLabel.text = Util.GetCharacterName(charData);
                titleMainLevelLabel.text = "Lv. " + charLevel.ToString();
                Singleton<GameManager>.instance.UIManager.SetIcon(titleMainAttributeSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
                // Receives the passed charGrade, not the Start_Grade fallback used for loading.
                titleMainGrade.SetGrade(charGrade, 1.0f, false);


                shadowSprite.gameObject.SetActive(false);
                shadowSprite.transform.localPosition = Variable.GetVector3(shadowSprite.transform.localPosition.x, shadowSprite.transform.localPosition.y, -1.0f);
                gameObject.transform.localPosition = Variable.GetVector3(0.0f, 0.0f, -500.0f);

                UIEventListener.Get(gameObject).onDrag = null;
                UIEventListener.Get(gameObject).onClick = null;


                // Model materials follow the current graphics option.
                CharacterGenerator.InitMaterialByGraphicLevel(modelGameObject, Singleton<GameManager>.instance.OptionManager.enGraphicLevel);


                // Above the low setting, the model gets a projected shadow with a 256 texture. At
                // the low setting, a blob shadow prefab with a projector is attached instead.
                if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel != OptionManager.GraphicLevel.Level_Low)
                {
                    CharacterGenerator.InitShadow(modelGameObject, ProjectionShadowProp.TextureSize.Tex_256, false, 0.25f);
                }
                else
                {
                    GameObject blob = LDResourceManager.LoadBundlePrefab("Effects/Sharing/BlobShadow");
                    if (blob != null)
                    {
                        // The blob is parented to the bip root found under the model, or to the
                        // model itself when none is found.
                        blob.transform.parent = CharacterGenerator.FindBipRoot(modelCachedTrans);
                        if (blob.transform.parent == null)
                        {
                            blob.transform.parent = modelCachedTrans;
                        }
                        Projector proj = blob.GetComponent<Projector>();

                        if (proj != null)
                        {
                            proj.farClipPlane = 7.0f;
                            proj.orthographicSize = 1.35f;
                        }
                    }
                }
            }
            else if (type == Type.TITLE_EVOLUTION)
            {
                titleEvolutionGroup.SetActive(true);
                CharRoot.transform.localScale = Variable.GetVector3(100.0f, 100.0f, 100.0f);
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0, -180.0f, 0.0f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);



                // Example: capsule height 2.5 with uiscale 2 gives 100 × 2 × 2.5 = 500, plus 90 =
                // 590, which the cap lowers to 550.
                float _modelHeight = GetModelHeight(Type.TITLE_EVOLUTION);
                _modelHeight = Mathf.Min(_modelHeight, 550.0f);
                titleEvolutionGroup.transform.localPosition = Variable.GetVector3(0.0f, _modelHeight, 0.0f);


                titleEvolutionNameLabel.text = Util.GetCharacterName(charData);
                titleEvolutionMaxLevelLabel.text = string.Empty;
                titleEvolutionGrade.SetGrade(charGrade, 1.0f, true);

                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);


                gameObject.transform.localPosition = Variable.GetVector3(0.0f, 0.0f, -500.0f);

            }
            else if (type == Type.TITLE_CHARACTER_INFO_EVOLUTION)
            {
                titleCharInfoEvolutionGroup.SetActive(true);
                CharRoot.transform.localScale = Variable.GetVector3(100.0f, 100.0f, 100.0f);
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0, -180.0f, 0.0f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);



                float _modelHeight = GetModelHeight(Type.TITLE_CHARACTER_INFO_EVOLUTION);
                // Same cap as the evolution title but at 630; a measured 600 + 90 = 690 places the
                // group at 630.
                _modelHeight = Mathf.Min(_modelHeight, 630.0f);
                titleCharInfoEvolutionGroup.transform.localPosition = Variable.GetVector3(0.0f, _modelHeight, -100.0f);


                titleCharInfoEvolutionLevelLabel.text = "Lv." + charLevel.ToString();
                titleCharInfoEvolutionNameLabel.text = Util.GetCharacterName(charData);
                // The advance text comes from the player's advance count for this character's
                // evolution group.
                titleCharInfoEvolutionAdvenceLabel.text = Util.GetItemAdvanceString(Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(charData.Evolution_Group_Index));
                titleCharInfoEvolutionGrade.SetGrade(charGrade, 1.0f, true);

                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);


                gameObject.transform.localPosition = Variable.GetVector3(0.0f, 0.0f, -500.0f);
            }
            else if (type == Type.TITLE_EVOLUTION_LEVEL)
            {
                CharRoot.transform.localScale = Variable.GetVector3(100.0f, 100.0f, 100.0f);
                CharRoot.transform.localEulerAngles = Variable.GetVector3(0, -180.0f, 0.0f);
                modelCachedTrans.localScale = Variable.GetVector3(charData.uiscale, charData.uiscale, charData.uiscale);

                // Lowers the whole object by half the model height. The model's centre, and the
                // effect placed at +centre inside this object, then both land at the parent's y=0.
                gameObject.transform.localPosition = Variable.GetVector3(gameObject.transform.localPosition.x, -GetModelCenter(Type.TITLE_EVOLUTION_LEVEL), -500.0f);

                titleEvolLevelEff.SetActive(true);
                titleEvolLevelEff.transform.localPosition = Variable.GetVector3(0.0f, GetModelCenter(Type.TITLE_EVOLUTION_LEVEL), 350.0f);
                GameObject _eff = titleEvolLevelEff;
                // Writes render queue 40 into the effect's EFXUIRenderQueue component, which must
                // be present on it.
                _eff.GetComponent<EFXUIRenderQueue>().iRenderQueue = 40;



                titleEvolLevelGroup.SetActive(true);
                titleEvolLevelGroup.transform.localPosition = Variable.GetVector3(0.0f, GetModelHeight(Type.TITLE_EVOLUTION_LEVEL), 0.0f);

                titleEvolLevlNameLabel.text = charData.ClassName + " Lv." + charLevel.ToString();

                // Grade 1 shows only the current level. Any other grade shows the arrow and
                // next-level label and shifts the group 40 units left.
                if (charGrade == 1)
                {
                    titleEvolMaxLevelLabel.text = string.Empty;
                }
                else
                {
                    titleEvolMaxLevelArrowSprite.gameObject.SetActive(true);
                    titleEvolMaxLevelNextLabel.gameObject.SetActive(true);
                    titleEvolMaxLevelGroup.transform.localPosition = Variable.GetVector3(-40.0f, titleEvolMaxLevelGroup.transform.localPosition.y, titleEvolMaxLevelGroup.transform.localPosition.z);

                    titleEvolMaxLevelLabel.text = string.Empty;
                    titleEvolMaxLevelNextLabel.text = string.Empty;
                }
                // Uses the animated grade display, unlike the static SetGrade calls in the other
                // layouts.
                titleEvolLevelGrade.SetAniGrade(charGrade, 1.0f);

                attributeCircleSprite.gameObject.SetActive(true);
                attributeCircleSprite.color = Util.GetAttriduteColor((ATTRIBUTE)charData.Attribute);
            }

            // The loaded model must carry an LDPawn, since the following lines use it; idle is set
            // to override clip 1.
            modelPawn = modelGameObject.GetComponent<LDPawn>();
            modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Idle, 1);

            // When the model has selection clips, clip 0 is installed and iRandAnimPlayedCount is
            // set to the threshold, so the first click plays a voice clip. In NONE_TITLE, clip 0
            // plays at once instead, and the counters move on so that skill clips come first.
            LDPawn.OverrideClipInfo pOverrideClipInfo = modelPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Selection);
            if (pOverrideClipInfo != null && pOverrideClipInfo.ltOverrideClips.Count > 0)
            {
                iRandAnimPlayedCount = iConst_RandAnimPlayCount;
                modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Selection, 0);

                if (type == Type.NONE_TITLE)
                {
                    modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Selection), OnAnimFinished_Selection);
                    bMutexPlayingAnimation = true;
                    iRandAnimPlayedCount = 0;  //무조건 첫번째는 보이스
                    iVoiceAnimPlayedCount++;        //무조건 첫번째는 보이스
                }
            }

            pOverrideClipInfo = null;

            //정령능력 등록
            if (spirit != null && modelPawn != null)
            {
                // Attaches the spirit to the pawn after the layout is done and before LoadDone
                // runs.
                Util.GenerateSpiritPawn(spirit, modelPawn);
            }

            // Runs last, after layout and animation setup. It does not run when the load was
            // discarded or returned null.
            if(LoadDone != null)
            {
                LoadDone.Invoke();
            }


        }
        );


    }

    /// <summary>
    /// Writes the rotation, then reads it back into modelCachedEuler, so later drags continue from
    /// the angle Unity stores (0 to 360).
    /// </summary>
    public void SetEulerAngles(Vector3 angles)
    {
        modelCachedTrans.localEulerAngles = angles;
        modelCachedEuler = modelCachedTrans.localEulerAngles;
    }

    public void SetPosition(Vector3 position)
    {
        modelCachedTrans.localPosition = position;
    }

    /// <summary>
    /// Plays the direction clip and reuses OnAnimFinished_Selection to return to idle and release
    /// the click lock. Does nothing before the pawn exists.
    /// </summary>
    public void SetDirectionAnimation()
    {
        if (modelPawn != null)
        {
            modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Direction), OnAnimFinished_Selection);
            bMutexPlayingAnimation = true;
        }
    }



    /// <summary>
    /// Scaled height is CharRoot y scale × model y scale × capsule height, or 300 when the model
    /// has no CapsuleCollider; a per-layout margin is then added. Example: root 100, uiscale 1.5
    /// and capsule 2 give 300, and 300 + 120 = 420 for TITLE_EVOLUTION_LEVEL.
    /// NONE_TITLE_ANGLES_BACK falls to the default and gets 1.
    /// </summary>
    public float GetModelHeight(Type type)
    {
        float _height = 300.0f;
        if (modelGameObject.GetComponent<CapsuleCollider>() != null)
        {
            Vector3 scale = CharRoot.transform.localScale;
            _height = scale.y * modelGameObject.transform.localScale.y * modelGameObject.GetComponent<CapsuleCollider>().height;
        }

        switch (type)
        {
            case Type.NONE_TITLE:
            case Type.TITLE_MAIN:
                return _height + 20;

            case Type.TITLE_EVOLUTION:
            case Type.TITLE_CHARACTER_INFO_EVOLUTION:

                return _height + 90;
            case Type.TITLE_EVOLUTION_LEVEL:

                return _height + 120;
            default:
                return 1.0f;
        }
    }

    /// <summary>
    /// Uses the same height calculation as GetModelHeight. Each listed layout returns half of it,
    /// and any other type returns the full height.
    /// </summary>
    public float GetModelCenter(Type type)
    {
        float _height = 300.0f;
        if (modelGameObject.GetComponent<CapsuleCollider>() != null)
        {
            Vector3 scale = CharRoot.transform.localScale;
            _height = scale.y * modelGameObject.transform.localScale.y * modelGameObject.GetComponent<CapsuleCollider>().height;
        }

        switch (type)
        {
            case Type.NONE_TITLE:
            case Type.TITLE_MAIN:
                return _height / 2.0f;

            case Type.TITLE_EVOLUTION:
            case Type.TITLE_CHARACTER_INFO_EVOLUTION:

                return _height / 2.0f;
            case Type.TITLE_EVOLUTION_LEVEL:

                return _height / 2.0f;
            default:
                return _height;
        }
    }

    /// <summary>
    /// Length of the half-extent vector of the model collider's bounds, which is half the bounds
    /// diagonal; 0 when no model is loaded.
    /// </summary>
    public float GetModelSize()
    {
        if (modelGameObject != null)
        {
            return modelGameObject.collider.bounds.extents.magnitude;
        }
        return 0;
    }

    #endregion

    #region Release
    /// <summary>
    /// Removes the OptionChange registration, destroys the model and sets bDestroyed, so a pending
    /// load callback discards its object.
    /// </summary>
    void OnDestroy()
    {
        EventListener.RemoveEvent(OptionChange);
        if (modelGameObject != null) UnityEngine.Object.Destroy(modelGameObject);

        bDestroyed = true;
    }
    #endregion

    #region UI Event
    /// <summary>
    /// Ignored while an animation plays or before a model is loaded. In NONE_TITLE and TITLE_MAIN,
    /// every iConst_RandAnimPlayCount skill clicks are followed by one voice click while unused
    /// selection clips remain. Every other layout always plays a skill clip.
    /// </summary>
    public void UIOnClick(GameObject go)
    {
        if (bMutexPlayingAnimation || modelCachedTrans == null) return;


        LDPawn.OverrideClipInfo pOverrideClipInfo = modelPawn.GetOverrideClipInfo(LDControlState.AnimationState.State_Selection);

        if (enPlaceType == Type.NONE_TITLE || enPlaceType == Type.TITLE_MAIN)
        {
            // With threshold 3, three selection clips and iVoiceAnimPlayedCount at 1: three skill
            // clicks raise the skill count to 3, and the fourth click plays clip 1.
            if (iRandAnimPlayedCount >= iConst_RandAnimPlayCount &&
                    pOverrideClipInfo != null && pOverrideClipInfo.ltOverrideClips.Count > iVoiceAnimPlayedCount)
            {
                modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Selection, iVoiceAnimPlayedCount++);
                modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_Selection), OnAnimFinished_Selection);

                // Clamps the next voice index to the last clip, so once the list is used up the
                // last clip repeats. With 3 clips, playing clip 2 leaves the index at 2 again. A
                // single clip plays only once; after that, only skill clips play.
                if (pOverrideClipInfo.ltOverrideClips.Count > 1 && pOverrideClipInfo.ltOverrideClips.Count >= iVoiceAnimPlayedCount)
                {
                    iVoiceAnimPlayedCount = pOverrideClipInfo.ltOverrideClips.Count - 1;
                }


                iRandAnimPlayedCount = 0;
            }
            else
            {
                SetSkillAnimation();

                iRandAnimPlayedCount++;
            }
        }
        else
        {
            SetSkillAnimation();
            iRandAnimPlayedCount++;
        }
        pOverrideClipInfo = null;
        // Set after either branch; released by OnAnimFinished_SkillAction or
        // OnAnimFinished_Selection.
        bMutexPlayingAnimation = true;
    }

    /// <summary>
    /// Lobby input path; the cast assumes the current app state is APP_STATE_LOBBY. If the lobby
    /// accepts the click on CharRoot, the open main and visit panels receive this model's focus
    /// info. Both outcomes then run UIOnClick.
    /// </summary>
    public void UI3DOnClick(GameObject go)
    {
        if ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_LOBBY).ClickCharacter(CharRoot, FocusCameraEnd))
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().SetFocusInfo(modelGameObject, charData, charLevel);
            }

            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.VISIT_PANEL).GetComponent<VisitPanel>().SetFocusInfo(modelGameObject, charData, charLevel);
            }

            UIOnClick(go);
        }
        else
        {
            UIOnClick(go);
        }
    }

    /// <summary>
    /// Empty callback handed to ClickCharacter.
    /// </summary>
    void FocusCameraEnd()
    {

    }

    /// <summary>
    /// A horizontal drag turns the model around Y; dragging 10 units right lowers the angle by 10
    /// degrees.
    /// </summary>
    public void UIOnDrag(GameObject go, Vector2 v2)
    {
        if (modelCachedTrans != null)
        {
            modelCachedEuler.y -= v2.x;
            SetEulerAngles(modelCachedEuler);
        }
    }

    /// <summary>
    /// Same rotation as UIOnDrag, for the 3D input path.
    /// </summary>
    public void UI3DOnDrag(GameObject go, Vector2 v2)
    {
        if (modelCachedTrans != null)
        {
            modelCachedEuler.y -= v2.x;
            SetEulerAngles(modelCachedEuler);
        }
    }
    #endregion

    #region AnimSet
    /// <summary>
    /// Second step of the skill chain: when the cast ends, the action clip plays, and its end calls
    /// OnAnimFinished_SkillAction.
    /// </summary>
    public void OnAnimFinished_SkillCast(string strAnimStateName)
    {
        modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillAction), OnAnimFinished_SkillAction);
    }

    /// <summary>
    /// Ends the skill chain by returning to idle and unlocking clicks.
    /// </summary>
    public void OnAnimFinished_SkillAction(string strAnimStateName)
    {
        modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle);
        bMutexPlayingAnimation = false;
    }

    public void OnAnimFinished_Selection(string strAnimStateName)
    {
        modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle);
        bMutexPlayingAnimation = false;
    }

    #endregion

    #region Skill Eff

    /// <summary>
    /// Static: hides every object in the scene tagged SPAWNED_FX, not only this character's.
    /// FindGameObjectsWithTag returns active objects only.
    /// </summary>
    public static void HideSkillEff()
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag("SPAWNED_FX");
        for (int i = 0; objects != null && i < objects.Length; i++)
        {
            objects[i].SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Forces idle and unlocks clicks regardless of which animation is running.
    /// </summary>
    public void SetIdleAnimation()
    {
        modelPawn.SetAnimationState(LDControlState.AnimationState.State_Idle);
        bMutexPlayingAnimation = false;
    }
}
