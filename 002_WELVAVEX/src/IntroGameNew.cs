/*
 * Runs the scripted intro battle from setup to the closing movie. Start registers the HP listener,
 * builds the team in GameInit, then DelayStart runs GameStart and the first dialogue check.
 * GameInit reads the tutorial intro character rows, groups them by position, spawns each character
 * around the start link, and gives each one stats, skill slots and auras. A link clear goes
 * through CheckIntroDialogue and then NextLink, either at once or by way of endIntroDialougeAction
 * when a dialogue is shown. Once CurrentLink reaches UseLinkList.Count, ClearGame fades out, hides
 * units and links, and plays the intro movie, whose finish callback shows the intro end panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SharedData.RefData;

public class IntroGameNew : GameBase
{
    /// <summary>
    /// Dialogue event of CheckIntroDialogue: 0 at a link start, 1 after its clear.
    /// </summary>
    public enum DungeonType { DUNGEONTYPE_LINK = 1 }
    /// <summary>
    /// Turned on by PlayIntroMovies; when this is null no movie plays and OnEvent_LoadFinished is
    /// never hooked, so this class never shows the intro end panel.
    /// </summary>
    public GameObject introMoviePlayer;

    /// <summary>
    /// LinkClear sets this to NextLink when a clear dialogue is shown and to null otherwise;
    /// nothing in this class invokes it.
    /// </summary>
    public System.Action endIntroDialougeAction;

    public override void Start()
    {
        //Input event Listner 추가하기
        EventListener.RegistEvent(GetRemainHpByPlayerList);
        GameInit();
        ClearBundle();
        // The coroutine is started by its name string, so renaming DelayStart breaks this call
        // without a compile error.
        StartCoroutine("DelayStart");
    }

    //게임 시작시 콜되는 루틴, 애니메이션 뛰우기 , 몬스터 생성
    public override void GameStart()
    {
        // Puts game speed back to 1, since ClearGame sets it to 0.
        Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(1);

        // The flag is set before Init, so Init already sees it.
        teamController.bStartLink = true;
        teamController.Init();

        // 전투 시작 전 자동 스킬 설정 상태 업데이트
        UpdateAutoSkill();

        //튜토리얼에서 원하는 환경을 만들기 위해 원하는 링크로부터 시작
        NextLink();

        // Pawns and link groups are shown only after NextLink has run.
        foreach (LDPlayerController one in teamController.PlayerList)
        {
            one.GetPossessePawn().gameObject.SetActive(true);
        }

        foreach (LinkGroup one in UseLinkList)
        {
            one.gameObject.SetActive(true);
        }
    }

    private IEnumerator DelayStart()
    {
        // 모든 객체 리셋을 위해 한프레임 딜레이
        yield return new WaitForSeconds(0.0f);
        // GameStart runs before the dialogue check, so the "CurrentLink-0" key uses CurrentLink as
        // it stands after NextLink.
        GameStart();
        CheckIntroDialogue();
    }

    //게임 초기화시 플레이어 생성
    public override void GameInit()
    {
        // Links are set up before any character is spawned, because the spawn point is read from
        // StartLink below.
        InitLink(); //링크 초기화 이부분 그대로
        //링크 하나당 한명씩 몹이 나와야한다 -> 강제지정해서 넣어줌(테이블 맵핑을 쓰지 않고 직접 입력)

        List<int> positionList = new List<int>();
        // Maps each position to its character properties in table order; positionList keeps the
        // distinct positions.
        Dictionary<int, List<LDCharacterProperty>> dictionaryPosition = new Dictionary<int, List<LDCharacterProperty>>();

        //========================================================================================================
        RowDataContainer.Tutorial_Intro_ChaData.DataSegment[] pDataArray = TableManager.GetTutorialIntroChaDatasArray();

        for (int i = 0; i < pDataArray.Length; ++i)
        {
            RowDataContainer.Tutorial_Intro_ChaData.DataSegment pData = pDataArray[i];
            LDCharacterProperty property = new LDCharacterProperty(pData.Evolution_Group_Index, pData.Grade, 0);

            if (dictionaryPosition.ContainsKey(property.Position) == false)
            {
                dictionaryPosition.Add(property.Position, new List<LDCharacterProperty>());

                bool bInsertComplete = false;

                // Inserts a new position before the first smaller one, which keeps the list in
                // descending order; for example, positions read as 2, 3, 1 give [2], then [3,2],
                // then [3,2,1]. A repeated position never reaches this loop, because the
                // dictionary check above filters it out.
                for (int j = 0; j < positionList.Count; j++)
                {
                    if (positionList[j] < property.Position)
                    {
                        positionList.Insert(j, property.Position);

                        bInsertComplete = true;
                        break;
                    }
                }

                if (bInsertComplete == false)
                {
                    positionList.Add(property.Position);
                }
            }

            dictionaryPosition[property.Position].Add(property);
        }

        

        // If no child named StartLink1 exists, the first child is used instead, and that choice
        // also picks the camera start position further down.
        Transform StartObj = StartLink.transform.FindChild("StartLink1");
        if(StartObj == null)
        {
            StartObj = StartLink.transform.GetChild(0);
            Util.AddCrashLog("IntroGame.cs StartLine Find Fail : " + UseLinkList[0].gameObject.name );
            Debug.LogWarning("StartLine Find Fail : " + UseLinkList[0].gameObject.name);
        }
        for (int i = 0; i < positionList.Count; i++)
        {
            int valTmp = positionList[i];
            int staPos = 0;

            // The first three position groups, taken in descending order, always land on slots 3,
            // 2 and 1, whatever their table positions are, because each if/else yields the case
            // constant. For example, [5,2] gives slot 3 for position 5 and slot 2 for position 2.
            // A fourth or later group keeps its own position.
            switch(i)
            {
                case 0:
                    if (positionList[i] != 3) staPos = 3;
                    else staPos = positionList[i];
                    break;

                case 1:
                    if (positionList[i] != 2) staPos = 2;
                    else staPos = positionList[i];
                    break;

                case 2:
                    if (positionList[i] != 1) staPos = 1;
                    else staPos = positionList[i];
                    break;

                default:
                    staPos = positionList[i];
                    break;
            }

            for (int j = 0; j < dictionaryPosition[valTmp].Count; j++)
            {
                // The row is looked up again by evolution group index, and level, parts level,
                // skills and auras all come from it.
                RowDataContainer.Tutorial_Intro_ChaData.DataSegment pData = TableManager.GetTutorialIntroChaDataByClassID(dictionaryPosition[valTmp][j].Evolution_Group_Index);

                var ch = new WELVAVEX.Character();
                ch.charGrp = dictionaryPosition[valTmp][j].Evolution_Group_Index;
                ch.grade = dictionaryPosition[valTmp][j].Evolution_Grade;
                ch.level = pData.level;
                int maxItemGrade = 0;
                // Fills six equip slots keyed "1" to "6", all with the same PartsLevel, so
                // itemAdvance equals PartsLevel when it is positive; a PartsLevel of 4 gives six
                // grade-4 items and itemAdvance 4.
                for (var k = 1; k <= 6; ++k)
                {
                    var equip = new WELVAVEX.Character.Equip();
                    equip.grade = pData.PartsLevel;
                    if (maxItemGrade < equip.grade) maxItemGrade = equip.grade;
                    ch.items.Add(k.ToString(), equip);
                }
                ch.itemAdvance = maxItemGrade;

                // The character is registered with NetdataManager before its stats are generated;
                // ClearGame clears it again.
                Singleton<GameManager>.instance.NetdataManager.SetCharacter(ch);

                GameObject characterInstance = CharacterGenerator.GenerateCharacter(dictionaryPosition[valTmp][j], null);
                // The agent stays off from here until after possession, while the position is
                // written directly.
                characterInstance.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;

                // The same offset from the start point is saved below as DefaultPosition.
                Vector3 pos = GetPosition(staPos, j, dictionaryPosition[valTmp].Count);
                Vector3 spawnPos = StartObj.transform.position;

                characterInstance.transform.position = spawnPos + pos;

                LDPlayerController playerController = null;

                playerController = new LDPlayerController();

                playerController.skillController = new LDSkillController();
                playerController.skillController.Initialize(playerController);

                playerController.affectorController = new LDAffectorsController();
                playerController.affectorController.Initialize(playerController);

                playerController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(dictionaryPosition[valTmp][j], ch, Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterIndex(ch.charGrp)));

                // Skill1 always takes slot 0 and starts out as the normal attack slot. Skill2 and
                // Skill3 take the next free slot only when nonzero, and a skill with Type 2
                // becomes the normal attack slot, with the later one winning. For example, Skill2
                // = 0 and a Type-2 Skill3 puts Skill3 at slot 1 and makes 1 the normal attack
                // slot.
                int slotId = 0;
                long skillTid = pData.Skill1;
                int skilllvl = pData.SkillLevel1;

                LDSkillProperty SkillProperty = PropertyGenerator.GenerateSkillProperty(skillTid, skilllvl);

                // The skill class is resolved at runtime from the name for Skill_Type.
                LDUsableSlotAgent usableSlotAgent = playerController.skillController.RegisterEntity(slotId, System.Type.GetType(Util.GetTypeName(SkillProperty.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                playerController.NormalAttackSlotIndex = slotId;
                usableSlotAgent.SetProperty(new LDSkillPropertyContainerContoller(SkillProperty));

                slotId++;

                if (pData.Skill2 != 0)
                {
                    LDSkillProperty SkillProperty2 = PropertyGenerator.GenerateSkillProperty(pData.Skill2, pData.SkillLevel2);

                    LDUsableSlotAgent usableSlotAgent2 = playerController.skillController.RegisterEntity(slotId, System.Type.GetType(Util.GetTypeName(SkillProperty2.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    if (SkillProperty2.Type == 2)
                    {
                        playerController.NormalAttackSlotIndex = slotId;
                    }
                    usableSlotAgent2.SetProperty(new LDSkillPropertyContainerContoller(SkillProperty2));

                    slotId++;
                }

                if (pData.Skill3 != 0)
                {
                    LDSkillProperty SkillProperty3 = PropertyGenerator.GenerateSkillProperty(pData.Skill3, pData.SkillLevel3);

                    LDUsableSlotAgent usableSlotAgent3 = playerController.skillController.RegisterEntity(slotId, System.Type.GetType(Util.GetTypeName(SkillProperty3.Skill_Type)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    if (SkillProperty3.Type == 2)
                    {
                        playerController.NormalAttackSlotIndex = slotId;
                    }
                    usableSlotAgent3.SetProperty(new LDSkillPropertyContainerContoller(SkillProperty3));

                    slotId++;
                }

                var enumerator = pData.Aura.GetEnumerator();

                // The enumerator is moved forward once per entry, and each aura key/value pair is
                // passed to GenerateAura for this controller.
                for (int k = 0; k < pData.Aura.Count; k++)
                {
                    enumerator.MoveNext();
                    AuraGenerator.GenerateAura(enumerator.Current.Key, enumerator.Current.Value, playerController);
                }

                playerController.DefaultPosition = pos;
                // The controller joins PlayerList before OnInitialize and OnPossess run.
                teamController.PlayerList.Add(playerController);
                playerController.OnInitialize();
                playerController.OnPossess(characterInstance.GetComponent<Pawn>());

                //인트로 스킵 텍스처 캐시
                playerController.GetLDPawn().kLocaleChunk.TextureCache();

                characterInstance.GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
            }
        }

        teamController.OnTeamAllDie = OnAllTeamDie;

        // Indexing PlayerList[0] needs at least one tutorial intro row.
        CameraController.Target = teamController.PlayerList[0].GetPawnTransform();

        #region 인트로에서 예외적으로 카메라 위치 지정
        if (StartObj.name == "StartLink1")
        {
            CameraController.SetStartCamPos1(CameraController.Target);
        }
        else
        {
            CameraController.SetStartCamPos2(CameraController.Target);
        }
        #endregion

        // Resets the flag that ClearGame checks, so the team clear can run once per game.
        isGameClear = false;
    }

    public override void Update()
    {
        // The player team updates first, then each link's own team in list order.
        teamController.OnUpdate();
        for (int i = 0; i < UseLinkList.Count; i++)
        {
            UseLinkList[i].LinkTeam.OnUpdate();
        }
    }

    /// <summary>
    /// 인트로 시트렌딩
    /// </summary>
    public override void ClearGame()
    {
        //EVENTBXM Intro_6일 때 모션 끊김 현상 방지
        Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
        //EVENTBXM 보스사망후 3초가 지나면 승리로 가는데 몹다포하고 ClearGame처리를 했을 경우 두번호출되던 버그수정
        if (!isGameClear)
        {
            // The guard lets teamController.ClearGame run only once, even when ClearGame is
            // reached a second time.
            isGameClear = true;
            teamController.ClearGame();
        }
        Singleton<GameManager>.instance.NetdataManager.ClearCharacter();

        BaseGamePanel tmpBGP = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL).GetComponent<BaseGamePanel>();

        IntroInGameUI tmpIIGUI = tmpBGP.baseInGameUI as IntroInGameUI;

        // The fade runs for 1.5 seconds; the callback below runs when it ends, while SetOffAll at
        // the bottom runs at once.
        TweenAlpha tw = tmpIIGUI.FadeInOut(Color.black, 1.5f);

        tw.onFinished.Add(new EventDelegate(delegate ()
        {
            //기존 방식 유닛 비활성화
            foreach (LDPlayerController one in teamController.PlayerList)
            {
                one.GetPossessePawn().gameObject.SetActive(false);
            }
            // Pawns are deactivated before the list is emptied, since that loop needs the
            // controllers.
            teamController.PlayerList.Clear();

            foreach (LinkGroup one in UseLinkList)
            {
                one.gameObject.SetActive(false);
            }

            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.BASE_GAME_PANEL);
            // Game panel and units are already hidden when the movie starts.
            PlayIntroMovies();
        }));

        //캐릭터 다비활성화
        tmpIIGUI.SetOffAll();
    }

    public void PlayIntroMovies()
    {
        if (introMoviePlayer != null)
        {
            introMoviePlayer.SetActive(true);
            MobileMoviePlayer tmpMoviePlay = introMoviePlayer.GetComponent<MobileMoviePlayer>();
            if (tmpMoviePlay != null)
            {
                // The end panel depends on this callback, so it is only hooked when a
                // MobileMoviePlayer component is present.
                tmpMoviePlay.kCallback_Finished = OnEvent_LoadFinished;
            }
        }
    }

    public void OnEvent_LoadFinished(MoviePlayer kInstigator)
    {
        // 인트로 종료 패널 처리
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INTRO_END_PANEL);
        introMoviePlayer.SetActive(false);
    }

    public override void UpdateAutoSkill()
    {
        // The null check covers a call made before teamController exists; GameStart calls this
        // after Init.
        if (teamController != null)
        {
            // 전투 시작 전 자동 스킬 설정 상태 업데이트
            for (var i = 0; i < teamController.PlayerList.Count; ++i)
            {
                teamController.PlayerList[i].bUseAutoSkill = true;
            }
        }
    }

    public override void LinkClear()
    {
        // Regen stays paused while a clear dialogue is open; NextLink turns it back on.
        teamController.SetRegenPause(true);
        bool checkDialogue;
        // Event 1 looks for the dialogue that follows this link's clear.
        checkDialogue = CheckIntroDialogue(1);
        if (checkDialogue)
        {
            endIntroDialougeAction = NextLink;
        }
        else
        {
            endIntroDialougeAction = null;
            NextLink();
        }

    }

    public override void NextLink()
    {
        teamController.SetRegenPause(false);
        // Passes true when this was the last link, which is the same test that leads to ClearGame.
        teamController.LinkClear(UseLinkList.Count <= CurrentLink);
        if (UseLinkList.Count <= CurrentLink)
        {
            ClearGame();
        }
        else
        {
            StartCoroutine(DelayLinkStart(0f));
        }
    }

    public bool CheckIntroDialogue(int LinkEvent = 0)
    {
        {
            // Keeps every Introtex row whose DirectionLink equals "CurrentLink-LinkEvent", for
            // example "2-1" for link 2 after its clear, in table order. It shows them in the
            // dialogue panel and returns true only when at least one row matches.
            List<RowDataContainer.Introtex.DataSegment> pIndioTEXs = new List<RowDataContainer.Introtex.DataSegment>();
            RowDataContainer.Introtex pCutSceneIndioTEXTable = Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Introtex") as RowDataContainer.Introtex;
            foreach (RowDataContainer.SheetData.DataUnit pIndioTEXData in pCutSceneIndioTEXTable.GetDataUnitsToArray())
            {
                RowDataContainer.Introtex.DataSegment pIndioTEXDataSeg = (RowDataContainer.Introtex.DataSegment)pIndioTEXData;
                if (pIndioTEXDataSeg.DirectionLink == CurrentLink + "-" + LinkEvent) pIndioTEXs.Add(pIndioTEXDataSeg);
            }            
            if (pIndioTEXs.Count > 0)
            {
                Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DIALOGUE_PANEL, new BaseUIRelayData(UI_PANEL.DIALOGUE_PANEL, pIndioTEXs));
                return true;
            }
        }
        return false;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The check guards against a GameManager that is already gone during teardown.
        if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.GamedataManager != null)
        {
            Singleton<GameManager>.instance.GamedataManager.ClearSelectDungeonData();
            Singleton<GameManager>.instance.GamedataManager.ClearSelectStageData();
        }
    }
}
