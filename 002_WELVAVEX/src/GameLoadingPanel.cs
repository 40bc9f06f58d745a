/*
 * Runs the loading screen that stands between scenes: Init reads the relay parameters, and SetLoad
 * resets the UI and, depending on LoadType, reserves the next app state and starts bundle
 * preservation or starts the table chain. The table chain runs DelayTableLoad, then
 * LDRepository.LoadData, TableLoadEnd, AddTalbeLoad, BpTalbeLoad and DownloadServerInfoCor, ending
 * in TableLoadRealEnd. TableLoadRealEnd either loads NextLevel or starts the bundle download
 * behind a slideshow of loading descriptions. Update polls each frame and waits while CurLoadType
 * is a table or bundle type; otherwise it loads NextLevel once LoadingTime has passed. The bundle
 * callbacks reset CurLoadType to TYPE_NONE, which releases that wait.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class GameLoadingPanel : BasePanel
{
    /// <summary>
    /// TYPE_TABLE_LOAD, TYPE_BUNDLE_LOAD and TYPE_BUNDLE_DOWN_LOAD make Update hold off the level
    /// load. TYPE_LOBBY and TYPE_GAME become TYPE_BUNDLE_LOAD in SetLoad when bundle preservation
    /// was started; otherwise they keep the timed level load.
    /// </summary>
    public enum LoadType
    {
        TYPE_NONE,
        TYPE_LOBBY,
        TYPE_GAME,
        TYPE_TABLE_LOAD,

        TYPE_BUNDLE_LOAD,
        TYPE_BUNDLE_DOWN_LOAD,
    }

    /// <summary>
    /// Seconds after StartTime before Update loads the level for the non-waiting types; it is also
    /// the divisor of the simulated progress bar in Update.
    /// </summary>
    private float LoadingTime = 1;

    //*-- 참조 객체

    public UILabel TipLabel;

    public UILabel PercentLabel;

    public UISlider LoadingSlider;

    [HideInInspector]
    public string NextLevel = string.Empty;

    [HideInInspector]
    public List<string> LoadAssetNameList = new List<string>();

    //*-- 내부 필드

    private float StartTime;

    /// <summary>
    /// Set by SceneLoadEnd; once true, Update returns immediately every frame.
    /// </summary>
    private bool bLoadEnd;

    /// <summary>
    /// False after Init and true after LoadingStart, so if SetLoad is never reached Update stays
    /// idle.
    /// </summary>
    private bool bLoadStart;

    /// <summary>
    /// Once true, Update skips the timed branch and only watches LoadingOperation, so the level is
    /// not requested twice.
    /// </summary>
    private bool bLevelLoad;

    /// <summary>
    /// Polled by Update after the level load is requested; its progress is drawn in the upper half
    /// of the slider.
    /// </summary>
    private AsyncOperation LoadingOperation;

    [HideInInspector]
    public UI_PANEL ReservedPanel;

    /// <summary>
    /// Extra callback run by SceneLoadEnd once loading finishes; may be null.
    /// </summary>
    private System.Action EndAction;

    private StateBase LoadingState;

    /// <summary>
    /// Gates Update: waiting types block the timed level load, and TYPE_NONE or the lobby and game
    /// types allow it.
    /// </summary>
    private LoadType CurLoadType;

    public LDBGMPlayableSound BundleBGMSound;

    /// <summary>
    /// True from MakeTextLsit until DirectionEnd runs; it tells the prev and next handlers that
    /// text fades may still be playing.
    /// </summary>
    private bool bDirection;

    public GameObject DefaultBG;

    public GameObject SceneLoadingBG;

    public GameObject SceneGroupRoot;

    public List<GameObject> SceneGroupList;

    public GameObject MarkObj;

    public GameObject SceneTipGroup;

    public UILabel SceneTipLabel;

    public UISprite SceneTipBack;

    public GameObject BundleLoadingGroup;

    public UILabel BundleLoadingOstLabel;

    public UIGrid TextGrid;

    public GameObject TextLabelObj;

    public GameObject BundleTextBack;

    /// <summary>
    /// Index into BundleDescDataList for the shown slide; PrevAction and NextAction wrap it at both
    /// ends.
    /// </summary>
    private int CurIndex = 0;

    public UITexture LogoImage;

    /// <summary>
    /// Indexed 0 to 4 by SetLogo according to language, so it needs at least five entries.
    /// </summary>
    public string[] LogoTexturePathArray;

    public List<string> strSceneBGList = new List<string>();

    /// <summary>
    /// Cache of slideshow textures keyed by table image name, filled lazily by GetBundleTexture.
    /// </summary>
    private Dictionary<string, Texture> BundleLoadingBGList = new Dictionary<string, Texture>();

    /// <summary>
    /// Loading description rows shown as slides during the bundle download; refilled in
    /// TableLoadRealEnd.
    /// </summary>
    private List<RowDataContainer.Loading.DataSegment> BundleDescDataList = new List<RowDataContainer.Loading.DataSegment>();

    /// <summary>
    /// Last table name reported by the table loader; a change of name advances CurLoadCount.
    /// </summary>
    private string strLatestTableName = string.Empty;

    /// <summary>
    /// When above zero, the progress callbacks spread the reported progress over several stages;
    /// Init and TableLoadRealEnd reset it to zero, so the raw progress is shown then.
    /// </summary>
    private int TotalLoadCount;
    private int CurLoadCount;
    
    /// <summary>
    /// Summed bundle bytes of added and changed units, then converted in place to whole megabytes
    /// for the warning popup.
    /// </summary>
    private long lWillDownloadSize;



    // Use this for initialization
    public override void Init(UI_PANEL panel, BaseUIRelayData data)
    {
        // Counters are reset before SetDatas because SetLoad can start loads whose progress
        // callbacks read them. relayValue is expected to be an object array in the layout SetDatas
        // parses.
        base.Init(panel, data);

        SetLogo();

        //-- 
        bLoadStart = false;

        TotalLoadCount = 0;
        CurLoadCount = 0;

        //-- Set Load Type...
        SetDatas(data.relayValue as object[]);
    }

    /// <summary>
    /// 언어에 따른 최초 로딩 화면의 큰 블랙배경 로고 설정
    /// </summary>
    private void SetLogo()
    {
        // Resets scale and places the logo below the centre before choosing its texture.
        LogoImage.transform.localScale = Vector3.one;
        LogoImage.transform.localPosition = Variable.GetVector3(0f, -90f, 0f);

        // KOR, ENG, JPN, CHN and TW map to array slots 0 to 4; any other language falls back to
        // slot 1, the same texture as ENG.
        switch(GameManager.instance.CurLanguageType)
        {
            case LANGUAGE_TYPE.KOR:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[0]) as Texture;
                break;
            case LANGUAGE_TYPE.ENG:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
                break;
            case LANGUAGE_TYPE.JPN:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[2]) as Texture;
                break;
            case LANGUAGE_TYPE.CHN:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[3]) as Texture;
                break;
            case LANGUAGE_TYPE.TW:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[4]) as Texture;
                break;
            default:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
                break;
        }

    }

    /// <summary>
    /// Layout of Params: [0] scene name, [1] UI_PANEL as an int, [2] LoadType as an int, [3]
    /// System.Action, [4] panel parameter. The array length picks how many of these reach SetLoad,
    /// and the rest take SetLoad's defaults. For example, a three-item array with TYPE_LOBBY passes
    /// a null end action and a null panel parameter. The numeric slots must unbox to int, because
    /// (int) here is an unboxing cast.
    /// </summary>
    private void SetDatas(object[] Params)
    {
        // An empty array starts nothing, so bLoadStart stays false and Update stays idle.
        if (Params.Length > 0)
        {
            switch(Params.Length)
            {
                case 2:
                    SetLoad(((string)Params[0]), (UI_PANEL)((int)Params[1]));
                    break;
                case 3:
                    SetLoad(((string)Params[0]), (UI_PANEL)((int)Params[1]), (LoadType)((int)Params[2]));
                    break;
                case 4:
                    SetLoad(((string)Params[0]), (UI_PANEL)((int)Params[1]), (LoadType)((int)Params[2]), (System.Action)Params[3]);
                    break;
                case 5:
                    SetLoad(((string)Params[0]), (UI_PANEL)((int)Params[1]), (LoadType)((int)Params[2]), (System.Action)Params[3], Params[4]);
                    break;
                // Lengths of one, or above five, land here and log a warning.
                default:
                    if (Params.Length > 2)
                    {
                        SetLoad(((string)Params[0]), (UI_PANEL)((int)Params[1]));
                    }
                    Debug.LogWarning("Can't Parse Type : " + Params);
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the panel to its default look and starts the load for the given type. LoadingStart
    /// runs before the switch, so StartTime and the slider are reset before any bundle or table
    /// callback can report progress.
    /// </summary>
    public void SetLoad(string NewNextLevel, UI_PANEL ReservePanel, LoadType NewLoadType = LoadType.TYPE_NONE, System.Action NewEndAction = null, object ReservePanelParam = null )
    {
        NextLevel = NewNextLevel;

        if(NextLevel == "Lobby")
        {
            NextLevel = "Lobby_02";
        }


        //-- 내용 리셋...
        TipLabel.text = string.Empty;
        
        //-- 다음씬
        ReservedPanel = ReservePanel;

        //-- 타입 셋팅
        CurLoadType = NewLoadType;

       
        EndAction = NewEndAction;


        // ---- 리스트 클리어
        LoadAssetNameList.Clear();

        // Default background only; the lobby and game branch below and TableLoadRealEnd switch to
        // the other groups.
        DefaultBG.SetActive(true);
        SceneLoadingBG.SetActive(false);
        SceneGroupRoot.SetActive(false);
        MarkObj.SetActive(false);
        BundleLoadingGroup.SetActive(false);
        BundleLoadingOstLabel.gameObject.SetActive(false);

        LoadingStart();

        bool bBundleLoadStarted = false;

        switch (CurLoadType)
        {
            case GameLoadingPanel.LoadType.TYPE_LOBBY:
                // Reserves the lobby state with the panel and its parameter, to be entered after
                // the scene change.
                GameManager.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_LOBBY, new object[] { ReservedPanel, ReservePanelParam });

                List<string> StateLobbyNecessarilyBundleNames = APP_STATE_LOBBY.GetStateUsableBundles();
                // Preservation runs only when bundle loading is enabled and the lobby state
                // reports at least one bundle; otherwise bBundleLoadStarted stays false and the
                // level loads on the timer.
                if (GameManager.instance.bBundleLoad && StateLobbyNecessarilyBundleNames != null && StateLobbyNecessarilyBundleNames.Count > 0)
                {
                    // Unloads current bundles first, then preserves the lobby set; BundleLoadEnd
                    // later sets CurLoadType to TYPE_NONE.
                    BundleManager.instance.UnloadBundles(true, true);
                    BundleManager.instance.PreservationBundles(StateLobbyNecessarilyBundleNames.ToArray(), true, BundleLoadEnd, BundleLoadProgress);
                    bBundleLoadStarted = true;
                }
                break;
            case GameLoadingPanel.LoadType.TYPE_GAME:
                GameManager.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAME, new object[] { ReservedPanel, ReservePanelParam });
                List<string> StateGameNecessarilyBundleNames = APP_STATE_GAME.SetStateUsableBundles();
                if (GameManager.instance.bBundleLoad && StateGameNecessarilyBundleNames != null && StateGameNecessarilyBundleNames.Count > 0)
                {
                    // Unlike the lobby branch, the game branch starts its bundle work through
                    // DelayBundleLoad, half a second later.
                    StartCoroutine(DelayBundleLoad(StateGameNecessarilyBundleNames.ToArray()));
                    bBundleLoadStarted = true;
                }
                break;

            case LoadType.TYPE_TABLE_LOAD:
                // CurLoadType stays TYPE_TABLE_LOAD, so Update waits until the table chain ends in
                // TableLoadRealEnd.
                StartCoroutine(DelayTableLoad());
                break;
        }


        if (CurLoadType == LoadType.TYPE_LOBBY || CurLoadType == LoadType.TYPE_GAME)
        {
            // Only a started preservation switches to TYPE_BUNDLE_LOAD; with none, TYPE_LOBBY or
            // TYPE_GAME falls into Update's timed branch and the level loads after LoadingTime.
            CurLoadType = (GameManager.instance.bBundleLoad == true && bBundleLoadStarted) ? LoadType.TYPE_BUNDLE_LOAD : CurLoadType;

            DefaultBG.SetActive(false);
            SceneLoadingBG.SetActive(false);
            SceneGroupRoot.SetActive(true);
            MarkObj.SetActive(true);
            SceneTipGroup.SetActive(true);

            // Tips of type 0 are kept when the account level lies within MinLv to MaxLv inclusive;
            // for level 15, a tip with MinLv 10 and MaxLv 20 is kept, and one with MinLv 16 is
            // not.
            var tipArray = TableManager.GetTipByType((int)0);

            List<RowDataContainer.Tip.DataSegment> minMaxTipList = new List<RowDataContainer.Tip.DataSegment>();

            for (int i = 0; i < tipArray.Length; ++i)
            {
                if (GameManager.instance.NetdataManager.GetAccLevel() >= tipArray[i].MinLv && GameManager.instance.NetdataManager.GetAccLevel() <= tipArray[i].MaxLv)
                {
                    minMaxTipList.Add(tipArray[i]);
                }
            }

            TipLabel.text = string.Empty;

            if (minMaxTipList.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so every kept tip can be
                // chosen.
                RowDataContainer.Tip.DataSegment row = minMaxTipList[Random.Range(0, minMaxTipList.Count)];
                SceneTipLabel.text = TextInterpretor.LDStringParser.Format(row.Tip, new object[0]);
                // A BgImage of "0" or empty means the tip has no image, and a random sprite from
                // the atlas of SceneTipBack is used instead.
                if (row.BgImage != "0" && !string.IsNullOrEmpty(row.BgImage))
                {
                    GameManager.instance.UIManager.SetIcon(SceneTipBack, row.BgImage);
                }
                else if (SceneTipBack.atlas != null)
                {
                    SceneTipBack.spriteName = SceneTipBack.atlas.spriteList[Random.Range(0, SceneTipBack.atlas.spriteList.Count)].name;
                }
            }
        }
    }

    /// <summary>
    /// Shows the soundtrack notice and plays the loading music. Without the LODING_TEXT_ONOFF row,
    /// only the default music plays, with no notice.
    /// </summary>
    private void PlayBundleBGM()
    {
        if (TableManager.GetFixCByParameter("LODING_TEXT_ONOFF") != null)
        {
            // A value of 0 shows the notice on every bundle load; any other value shows it once,
            // tracked by the OST_FIRST_VIEW PlayerPrefs flag.
            if (TableManager.GetFixCByParameter("LODING_TEXT_ONOFF").Value == 0)
            {
                BundleLoadingOstLabel.gameObject.SetActive(true);
                BundleLoadingOstLabel.text = TableManager.ParseUICode("Bundle_Loading_UI_1", true);
            }
            else
            {
                if (PlayerPrefs.GetInt("OST_FIRST_VIEW", 0) == 0)
                {
                    BundleLoadingOstLabel.gameObject.SetActive(true);
                    BundleLoadingOstLabel.text = TableManager.ParseUICode("Bundle_Loading_UI_1", true);
                    PlayerPrefs.SetInt("OST_FIRST_VIEW", 1);
                }
            }

            // Korean uses its own sound key; every other language uses the default key.
            switch (GameManager.instance.CurLanguageType)
            {
                case LANGUAGE_TYPE.KOR:
                    BundleBGMSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Kor);
                    break;
                default:
                    BundleBGMSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Default);
                    break;
            }
        }
        else
        {
            BundleBGMSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Default);
        }
    }

    /// <summary>
    /// Summon 시퀀스와 GameScene에서 캐릭터 로딩에 대한 것
    /// , boneName/boneName.deb
    /// GameScene에서는 GameManager.instance.GameDataManager.AddCharacterBundle, AddEffectBundle 해줌
    /// SummonSequnce 에서는 LDResourceManager.AddBundle() 해줌
    /// </summary>
    /// <param name="LoadBoneName">Load bone name.</param>
    public static void LoadCharacterBundle(string LoadBoneName, bool bGameLoad, List<string> AddBundleList = null)
    {
        //-- Bone 
        string strCharacterBundleName = string.Empty;
        // Every path segment except the last is joined with underscores; "A/B/C" gives "A_B", and
        // the effect bundle becomes "Effects_A_B". Empty segments are dropped, so "A//B/C" gives
        // the same name, and a path with one segment gives an empty name.
        string[] BundleSplit = LoadBoneName.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);
        
        for (int i = 0; i < BundleSplit.Length - 1; ++i)
        {
            if (i > 0)
            {
                strCharacterBundleName += "_";
            }
            strCharacterBundleName += BundleSplit[i];
        }

        // The list gets each name at most once, even across repeated calls with the same list.
        if (AddBundleList != null && !AddBundleList.Contains(strCharacterBundleName)) {

            AddBundleList.Add(strCharacterBundleName);
        }

        if (bGameLoad)
        {
            GameManager.instance.GamedataManager.AddCharacterBundle(strCharacterBundleName);
        }

        string strEffectBundleName = strCharacterBundleName;

        strEffectBundleName = "Effects_" + strEffectBundleName;

        if (AddBundleList != null && !AddBundleList.Contains(strEffectBundleName))
        {
            AddBundleList.Add(strEffectBundleName);
        }

        if (bGameLoad)
        {
            GameManager.instance.GamedataManager.AddEffectBundle(strEffectBundleName);
        }

        // Outside the game scene, both names are registered with LDResourceManager under the
        // character bundle name.
        if (!bGameLoad)
        {
            List<string> AddList = new List<string>();
            AddList.Add(strCharacterBundleName);
            AddList.Add(strEffectBundleName);
            LDResourceManager.AddBundle(strCharacterBundleName, AddList);
        }
    }

    /// <summary>
    /// SummonSequnce::OnClickNext에서 호출하는 것..
    /// 이 캐릭터 bundle의 진짜 지워야함.
    /// </summary>
    /// <param name="LoadBoneName"></param>
    /// <param name="bGameLoad"></param>
    /// <param name="AddBundleList"></param>
    public static void LoadSummonCharacterBundle(string LoadBoneName, bool bGameLoad, List<string> AddBundleList = null)
    {
        //-- Bone 
        string strCharacterBundleName = string.Empty;
        // Builds the same character and effect bundle names as LoadCharacterBundle. With bGameLoad
        // it removes the character bundle from GamedataManager but still adds the effect bundle,
        // and it never registers with LDResourceManager.
        string[] BundleSplit = LoadBoneName.Split(new string[] { "/" }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < BundleSplit.Length - 1; ++i)
        {
            if (i > 0)
            {
                strCharacterBundleName += "_";
            }
            strCharacterBundleName += BundleSplit[i];
        }

        if (AddBundleList != null && !AddBundleList.Contains(strCharacterBundleName))
        {

            AddBundleList.Add(strCharacterBundleName);
        }

        if (bGameLoad)
        {
            GameManager.instance.GamedataManager.RemoveCharacterBundle(strCharacterBundleName);
        }

        string strEffectBundleName = strCharacterBundleName;

        strEffectBundleName = "Effects_" + strEffectBundleName;

        if (AddBundleList != null && !AddBundleList.Contains(strEffectBundleName))
        {
            AddBundleList.Add(strEffectBundleName);
        }

        if (bGameLoad)
        {
            GameManager.instance.GamedataManager.AddEffectBundle(strEffectBundleName);
        }
    }

    /// <summary>
    /// Game-state counterpart of the lobby branch in SetLoad: after a half-second wait it unloads
    /// bundles and preserves the given set, with the same progress and end callbacks.
    /// </summary>
    private IEnumerator DelayBundleLoad(string[] strBundleArray)
    {
        yield return new WaitForSeconds(0.5f);

        BundleManager.instance.UnloadBundles(true, true);
        
        //*-- Load시, 이전 번들 지우기.
        BundleManager.instance.PreservationBundles(strBundleArray, /*UnloadPreBundles*/ true, BundleLoadEnd, BundleLoadProgress);
    }


    /// <summary>
    /// CurLoadCount starts at 1 with the first table as the latest name, so the loader's first
    /// reports for that table do not count as a change. With tables T1, T2 and T3, reports for T1
    /// keep the count at 1, T2 makes it 2 and T3 makes it 3.
    /// </summary>
    private IEnumerator DelayTableLoad()
    {
        yield return new WaitForSeconds(0.5f);

        CurLoadCount = 1;
        strLatestTableName = GameManager.instance.LDRepository.kRepository.GetTableNamesToArray()[0];
        TipLabel.gameObject.SetActive(true);

        GameManager.instance.LDRepository.LoadData(TableLoadEnd, new LDRepository._OnLoadProgress(OnTableLoadProgress));

    }

    /// <summary>
    /// Table Download Progress
    /// </summary>
    private void OnTableLoadProgress(string strTableName, float fEachProgress, float fTotalProgress)
    {
        if (strLatestTableName != strTableName)
        {
            strLatestTableName = strTableName;
            CurLoadCount += 1;
        }

        LoadingSlider.value = fTotalProgress;
        PercentLabel.text = string.Format("{0:0}%", fTotalProgress * 100);
        // The format receives the total table count first and the current count second.
        TipLabel.text = TextInterpretor.LDStringParser.Format(TableManager.GetExternalLocalizeString("File_Update_String_01", Util.GetLanguage()), new object[] { GameManager.instance.LDRepository.kRepository.GetTableNamesToArray().Length, CurLoadCount });
    }

    /// <summary>
    /// Table Download End
    /// </summary>
    private void TableLoadEnd()
    {
        // First step of the follow-up chain after the repository tables: add table, then bp table,
        // then server groups.
        StartCoroutine(AddTalbeLoad());
    }

    /// <summary>
    /// Loads the add table from the local file when the PlayerPrefs flag for the current data
    /// version is set and the file exists. Otherwise it downloads from the CDN, replaces the file,
    /// and sets the flag only after a successful load. On a download error it shows the
    /// expired-session popup or, if that code shows nothing, a network error popup, and the chain
    /// stops there.
    /// </summary>
    private IEnumerator AddTalbeLoad()
    {
        string filePath = Application.persistentDataPath + "/Tables/AddTable.dsf";
        if (PlayerPrefs.GetInt("AddTable_" + GameManager.instance.NetdataManager.GetDataVersion().ToString(), 0) == 1 &&
            System.IO.File.Exists(filePath))
        {
            string ReadText = System.IO.File.ReadAllText(filePath);
            WELVAVEX.LookUpTable Data = NJson.Decode<WELVAVEX.LookUpTable>(ReadText);
            TableManager.LoadLookupTable(Data);
            StartCoroutine(BpTalbeLoad());
        } else
        {

            // The URL is built from the NetworkMessenger CDN fields and the data version, so a new
            // data version also misses the cache flag and downloads again.
            using (WWW AddWww = new WWW("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Server/" + "tables." + GameManager.instance.NetdataManager.GetDataVersion() + ".json"))
            {
                yield return AddWww;
                while (!AddWww.isDone) yield return AddWww;

                if (AddWww.error == null)
                {
                    Debug.Log(AddWww.text);
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                    // Writing needs the Tables folder under persistentDataPath to exist.
                    System.IO.File.WriteAllText(filePath, AddWww.text);
                    WELVAVEX.LookUpTable Data = NJson.Decode<WELVAVEX.LookUpTable>(AddWww.text);
                    TableManager.LoadLookupTable(Data);
                    PlayerPrefs.SetInt("AddTable_" + GameManager.instance.NetdataManager.GetDataVersion().ToString(), 1);
                    StartCoroutine(BpTalbeLoad());
                }
                else
                {
                    Debug.LogError("AddTalbeLoad Error = " + AddWww.error);
                    bool bCode = GameManager.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true);
                    if (!bCode)
                    {
                        GameManager.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", Util.GetLanguage()), string.Empty, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same cache-or-download pattern as AddTalbeLoad for the bp table, keyed by its own
    /// PlayerPrefs flag; the raw text is handed to TableManager.LoadBpTable without JSON decoding.
    /// </summary>
    private IEnumerator BpTalbeLoad()
    {
        string filePath = Application.persistentDataPath + "/Tables/BpTable.dsf";
        float StartLoadTime = Time.realtimeSinceStartup;

        if (PlayerPrefs.GetInt("BpTable_" + GameManager.instance.NetdataManager.GetDataVersion().ToString(), 0) == 1 &&
            System.IO.File.Exists(filePath))
        {
            string ReadText = System.IO.File.ReadAllText(filePath);
            TableManager.LoadBpTable(ReadText);
            StartCoroutine(DownloadServerInfoCor());
        } else
        {

            using (WWW AddWww = new WWW("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Server/" + "bpRef." + GameManager.instance.NetdataManager.GetDataVersion() + ".dat"))
            {
                yield return AddWww;
                while (!AddWww.isDone) yield return AddWww;

                if (AddWww.error == null)
                {
                    Debug.Log(AddWww.text);
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                    System.IO.File.WriteAllText(filePath, AddWww.text);
                    TableManager.LoadBpTable(AddWww.text);
                    PlayerPrefs.SetInt("BpTable_" + GameManager.instance.NetdataManager.GetDataVersion().ToString(), 1);
                    StartCoroutine(DownloadServerInfoCor());
                }
                else
                {
                    Debug.LogError("BPTable Load Error = " + AddWww.error);
                    bool bCode = GameManager.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true);
                    if (!bCode)
                    {
                        GameManager.instance.PopupManager.ShowMessageByBaseNetworkError(TableManager.GetExternalLocalizeString("Network_Error_String_01", Util.GetLanguage()), string.Empty, true);
                    }
                }
            }

        }

        // On the download path, the logged time includes the wait for the request.
        Debug.Log("BPTable Load Time : " + (Time.realtimeSinceStartup - StartLoadTime));
    }

    /// <summary>
    /// Waits for Unity's cache system, then fetches the server group list for the current server
    /// group version. Each failed attempt uses up one of three tries; on a success it breaks out
    /// early.
    /// </summary>
    private IEnumerator DownloadServerInfoCor()
    {
        while (!Caching.ready) yield return null;

        string strUrl = "http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Server/" + "groups." + GameManager.instance.NetdataManager.GetServerGroupVersion().ToString() + ".json";

        int iDeadLockCount = 3;
        string strEncodeText = string.Empty;
        while (iDeadLockCount > 0)
        {
            --iDeadLockCount;

            WWW gsWWW = new WWW(strUrl);
            if (!gsWWW.isDone) yield return gsWWW;

            // An error or an empty body both count as a failed attempt.
            if (null != gsWWW.error || (null == gsWWW.error && string.IsNullOrEmpty(gsWWW.text)))
            {
                //*-- Next Trial...
            }
            else
            {
                strEncodeText = string.Copy(gsWWW.text);

                gsWWW.Dispose();
                break;
            }
        }

        Debug.Log(strEncodeText);

        // Any non-empty body is decoded and the chain ends in TableLoadRealEnd; three failures
        // show the expired-session popup, and the loading screen stays as it is.
        if (!string.IsNullOrEmpty(strEncodeText))
        {
            GameManager.instance.NetdataManager.SetServerGroup(NJson.Decode<WELVAVEX.ServerGroup>(strEncodeText));
            TableLoadRealEnd();
        }
        else
        {
            GameManager.instance.PopupManager.ShowMessageByCode("C_expired_session", null, null, null, true);
        }
    }

    /// <summary>
    /// The error callback and bundle path are set before processing the package, because the steps
    /// after it download from that path. The path combines the CDN fields with the build target of
    /// the running platform.
    /// </summary>
    private void ProvideDownloadStatus()
    {
        BundleManager.instance.kCallback_ErrorNotification = GameManager.instance.OnBundleError;
        BundleManager.instance.SetBundlePath("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + NetworkMessenger.CDNServType + "/Bundle/" + BundleDefinition.ConvRuntimePlatformToBuildTarget(Application.platform));
        BundleManager.instance.ProcessCollectionPackage(BundleDefinition.strBundleContentName, OnBundleDownLoadProgress, () =>
        {
            //-- 바로바로 뿌려줄꺼니까 Update콜백은 하지 않음
            Debug.Log("GameLoadingPanel::ProvideDownloadStatus - Delegate ============= #1");
            BundleManager.instance.LoadBundleContentsOnlyVerification(BundleDefinition.strBundleContentName, (BundleContent.VerificationResult kVerificatedResult_Bundle) =>
            {
                Debug.Log("GameLoadingPanel::ProvideDownloadStatus - Delegate ============= #2");
                // Only added and changed units are summed; units of other verified types add
                // nothing to the download size.
                if (kVerificatedResult_Bundle != null && kVerificatedResult_Bundle.GetVerifiedUnitsTotalCount() > 0)
                {
                    List<BundleContent.VerificationResult.VerifiedUnit> ltVerifiedUnitList = new List<BundleContent.VerificationResult.VerifiedUnit>();
                    if (kVerificatedResult_Bundle.GetVerifiedUnitCount(BundleContent.VerificationResult.VerifiedType.Type_Added) > 0)
                    {
                        ltVerifiedUnitList.AddRange(kVerificatedResult_Bundle.GetVerifiedUnitsToArray(BundleContent.VerificationResult.VerifiedType.Type_Added));
                    }

                    if (kVerificatedResult_Bundle.GetVerifiedUnitCount(BundleContent.VerificationResult.VerifiedType.Type_Changed) > 0)
                    {
                        ltVerifiedUnitList.AddRange(kVerificatedResult_Bundle.GetVerifiedUnitsToArray(BundleContent.VerificationResult.VerifiedType.Type_Changed));
                    }

                    foreach (BundleContent.VerificationResult.VerifiedUnit kVerifiedUnit in ltVerifiedUnitList.ToArray())
                    {
                        lWillDownloadSize += kVerifiedUnit.lBundleSize;
                    }
                }



                //*-- Byte 단위 변경.
                Debug.Log("GameLoadingPanel::ProvideDownloadStatus - Delegate ============= #3");
                // Bytes become whole megabytes, rounded down: 2,500,000 bytes gives 2. A total
                // under one megabyte, such as 900,000 bytes, gives 0 and skips the popup.
                lWillDownloadSize = Mathf.FloorToInt(lWillDownloadSize * 1.0e-6f);
                if (lWillDownloadSize > 0)
                { 
                    Debug.Log("GameLoadingPanel::ProvideDownloadStatus - Delegate ============= #3 - 1");
                    // The download starts only from the popup's confirm callback, with the size
                    // passed as its format argument.
                    GameManager.instance.PopupManager.ShowMessageByCode("Update_File_Warning", new object[]{ lWillDownloadSize }, () => {
        BundleManager.instance.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished, OnBundleDownLoadProgress);
    }, null, true);

                }
                else
                {
                    Debug.Log("GameLoadingPanel::ProvideDownloadStatus - Delegate ============= #3 - 2");
                    BundleManager.instance.LoadBundleContent(BundleDefinition.strBundleContentName, true, OnEvent_VerificationWasFinished, OnBundleDownLoadProgress);
                }
                return;
            });
            return;
        });
    }

    /// <summary>
    /// Runs after the server groups are set. With bundle loading on, it starts the bundle download
    /// behind the slideshow; otherwise it requests the level at once.
    /// </summary>
    private void TableLoadRealEnd()
    {
        if (GameManager.instance.bBundleLoad)
        {
            PlayBundleBGM();

            TotalLoadCount = 0;
            CurLoadCount = 0;


            //*-- 테이블 로딩 완료됨에 따른 BGM 재생 필요
            CurLoadType = LoadType.TYPE_BUNDLE_DOWN_LOAD;
            
            ProvideDownloadStatus();

            //*-- 백그라운드 재설정
            DefaultBG.SetActive(true);
            // Crossfades over half a second: the default background fades out while the slideshow
            // background fades in.
            TweenAlpha.Begin(DefaultBG, 0.5f, 0f).from = 1f;


            SceneLoadingBG.SetActive(true);
            TweenAlpha.Begin(SceneLoadingBG, 0.5f, 1f).from = 0f;

            SceneGroupRoot.SetActive(false);
            MarkObj.SetActive(false);
            BundleLoadingGroup.SetActive(true);

            
            //*-- 로딩에 들어갈 Loading 정보를 Table에서 파싱.
            BundleDescDataList.Clear();
            BundleDescDataList.AddRange(TableManager.GetLoadings());

            TipLabel.text = string.Empty;

            CurIndex = 0;
            // Shows the first loading row, so the loadings table needs at least one row here.
            SceneLoadingBG.GetComponent<UITexture>().mainTexture = GetBundleTexture(BundleDescDataList[CurIndex].Image);

            // The first slide's text waits three seconds before fading in; later slides use one
            // second.
            MakeTextLsit(TextInterpretor.LDStringParser.Format(BundleDescDataList[CurIndex].Context, new object[0]), Color.white, Color.white, 3);
            LoadingSlider.value = 0;
            PercentLabel.text = "0%";

        }
        else
        {
            // bLevelLoad is set first so Update's timed branch does not request the same level
            // again.
            bLevelLoad = true;
            GameManager.instance.SceneManager.LoadLevel(NextLevel);
        }
    }

    /// <summary>
    /// Textures are loaded from Resources once per name and then served from the cache; a name with
    /// no matching resource is cached as null.
    /// </summary>
    private Texture GetBundleTexture(string TextureName)
    {
        if (BundleLoadingBGList.ContainsKey(TextureName))
        {
            return BundleLoadingBGList[TextureName];
        }
        else
        {
            BundleLoadingBGList.Add(TextureName, Resources.Load("LoadingTexture/BundleLoading/" + TextureName) as Texture);
            return BundleLoadingBGList[TextureName];
        }
    }

    /// <summary>
    /// Runs when the bundle content is loaded and verified. It syncs movie clips from the movie
    /// bundle into the disk cache, then shows the final progress and sets TYPE_NONE, which lets
    /// Update load NextLevel.
    /// </summary>
    public void OnEvent_VerificationWasFinished()
    {
        Debug.Log("OnEvent_VerificationWasFinished - OnFinished Verification..");

        float fTotalLoadingProgress = 1f;


        if (TotalLoadCount > 0)
        {
            // With TotalLoadCount 2 and CurLoadCount 1, this gives (1 + 1) / 2 = 1.0; at zero, the
            // default of 1 (full) is kept.
            fTotalLoadingProgress = (CurLoadCount + fTotalLoadingProgress) / TotalLoadCount;
        }

        Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #1");
        BundleManager.instance.LoadBundleByName(LDResourceManager.strMovieBundleName, () => { 
            const string CONTENTS_ROOT_PATH = "Sources/Movies/MovieContents/";
            TextAsset kTextAsset_MovieContents = BundleManager.instance.LoadAssetByPathWithType(CONTENTS_ROOT_PATH + MovieManager.strMovieContentName, typeof(TextAsset)) as TextAsset;
            
            Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #2");
            if (kTextAsset_MovieContents != null)
            {
                //*-- Version 체크가 반영된 Contents
                MovieContents kMovieContents = EncryptionUtility.ByteArrayToObject<MovieContents>(kTextAsset_MovieContents.bytes);
                if (kMovieContents != null)
                {
                    Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #3");
                    MovieManager.VerificationResult kVerificateResult = MovieManager.instance.CheckVerification(kMovieContents);
                    if (kVerificateResult != null)
                    {
                        //*-- 제거 대상 동영상 클립 지우기
                        Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #3 - 1");
                        // Cached files of clips that are no longer listed are deleted before the
                        // new ones are written.
                        foreach (MovieContents.MovieData kRemovedMovieData in kVerificateResult.ltRemovedDatas)
                        {
                            EncryptionUtility.DeleteFile(MovieManager.GetContentsCachePath() + "/" + kRemovedMovieData.GetMovieFileName());
                        }

                        //*-- 추가(변경) 대상 동영상 클립 저장 하기
                        //*-- Version 확인후 다운로드 하지 않아도 되는 동영상 클립 수집
                        List<MovieContents.MovieData> ltMovieDatas = new List<MovieContents.MovieData>();
                        ltMovieDatas.AddRange(kVerificateResult.ltAddedDatas.ToArray());
                        ltMovieDatas.AddRange(kVerificateResult.ltChangedDatas.ToArray());
                        foreach (MovieContents.MovieData kMovieData in ltMovieDatas)
                        {
                            TextAsset kTextAsset_MovieClip = BundleManager.instance.LoadAssetByPathWithType(CONTENTS_ROOT_PATH + kMovieData.strClipName, typeof(TextAsset)) as TextAsset;
                            // Clips missing from the bundle are skipped, and the rest are still
                            // written.
                            if (kTextAsset_MovieClip == null)
                            {
                                continue;
                            }

                            //*-- Version이 변경 된 Content는(Unity.Asset -> Disk.Encryption)
                            EncryptionUtility.WriteBytesToFile(kTextAsset_MovieClip.bytes, MovieManager.GetContentsCachePath() + "/" + kMovieData.GetMovieFileName());
                        }
                    }
                    
                    Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #4");
                    // The contents file is replaced only when the verification reports a change,
                    // so an unchanged cache keeps its file.
                    if (kVerificateResult != null && kVerificateResult.WasChanged())
                    {
                        Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #4 - 1");
                        //*-- MovieContents 교체
                        EncryptionUtility.WriteBytesToFile(kTextAsset_MovieContents.bytes, MovieManager.GetMovieContentsPath() + "/" + MovieManager.strMovieContentName + MovieManager.strMovieContentExtension);
                    }
                }
                else
                {
                    Debug.LogError("Not Exist MovieContents in Bundle..");
                }
            }

            Debug.Log("GameLoadingPanel::OnEvent_VerificationWasFinished - #5");
            //*-- Progress
            LoadingSlider.value = fTotalLoadingProgress;
            PercentLabel.text = string.Format("{0:0}%", fTotalLoadingProgress * 100);

            // Reached even when the contents asset is missing, so the level load is not blocked by
            // the movie step.
            CurLoadType = LoadType.TYPE_NONE;
        }, null);
    }

    /// <summary>
    /// Called when OnCallback_Progress during DownLoading Bundle
    /// </summary>
    public void OnBundleDownLoadProgress(string strBundleName, float fEachProgress, float fTotalProgress)
    {
        // With TotalLoadCount 0, the raw total progress is shown; with 2 stages, CurLoadCount 1
        // and 0.5 progress, the bar shows (0.5 + 1) / 2 = 0.75.
        float fProgress = fTotalProgress;

        if (TotalLoadCount > 0)
        {
            fProgress = (fProgress + CurLoadCount) / TotalLoadCount;
        }

        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", fProgress * 100);
    }

    private void BundleLoadProgress(string strLoadingBundle, float fLoadingProgress, float fTotalLoadingProgress)
    {
        // With TotalLoadCount 0, as after Init, the bar shows the preservation's raw total
        // progress.
        float fProgress = fTotalLoadingProgress;

        if (TotalLoadCount > 0)
        {
            fProgress = (TotalLoadCount + fProgress) / TotalLoadCount;
        }

        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", fProgress * 100);
    }

    private void BundleLoadEnd()
    {
        // With TotalLoadCount 0, this fills the bar to 100%; TYPE_NONE then lets Update's timed
        // branch load NextLevel.
        float fProgress = 1f;

        if (TotalLoadCount > 0)
        {
            fProgress = (TotalLoadCount + fProgress) / TotalLoadCount;
        }

        LoadingSlider.value = fProgress;
        PercentLabel.text = string.Format("{0:0}%", fProgress * 100);

        CurLoadType = LoadType.TYPE_NONE;
    }

    private void MovieDownLoadProgress(string strContentName, float fProgress)
    {
        // Same stage scaling as OnBundleDownLoadProgress, applied to one content's progress.
        float sProgress = fProgress;

        if (TotalLoadCount > 0)
        {
            sProgress = (CurLoadCount + sProgress) / TotalLoadCount;
        }

        LoadingSlider.value = sProgress;
        PercentLabel.text = string.Format("{0:0}%", sProgress * 100);
    }

    private void BundleLoadSceneProgress(float fProgress)
    {
        LoadingSlider.value = fProgress;
        // The slider takes the raw value, while the label is clamped to 100%.
        PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1f, fProgress) * 100);
    }

    private void BundleLoadSceneEnd()
    {
        SceneLoadEnd();
    }

    /// <summary>
    /// Ends the screen's work: Update stops on the next frame, and EndAction, if set, runs once for
    /// this call.
    /// </summary>
    public void SceneLoadEnd()
    {
        bLoadEnd = true;

        //*-- 추가 Delegation
        if (EndAction != null)
        {
            EndAction();
        }
    }

    void LoadingStart()
    {
        bLoadStart = true;
        bLoadEnd = false;
        // The extra half second delays both Update's timed load and its progress display.
        StartTime = Time.time + 0.5f;
        LoadingSlider.value = 0;
        PercentLabel.text = "0%";
    }

    //*-- 로딩 텍스트 표시..
    private void MakeTextLsit(string NewText, Color colorTop, Color colorBottom, float FirstDealy = 0)
    {
        // Marks the fade sequence as running, so the next or prev handlers first finish it through
        // DirectionEnd.
        bDirection = true;

        // The previous slide's lines are removed before the new text is split into one label per
        // line; empty lines are dropped.
        NGUITools.RemoveAllChild(TextGrid.gameObject);
        string[] Array = NewText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < Array.Length; i++)
        {
            GameObject AddObject = NGUITools.AddChild(TextGrid.gameObject, TextLabelObj);
            AddObject.GetComponent<UILabel>().text = Array[i];
            AddObject.GetComponent<UILabel>().gradientTop = colorTop;
            AddObject.GetComponent<UILabel>().gradientBottom = colorBottom;
            AddObject.GetComponent<UILabel>().alpha = 0;
            TweenAlpha NewTweenAlpha = TweenAlpha.Begin(AddObject, 0.7f, 1f);

            NewTweenAlpha.from = 0f;
            // Each line fades in over 0.7 seconds, staggered by 0.7 seconds; with a first delay of
            // 3 and three lines, the delays are 3, 3.7 and 4.4, and the last line is fully shown
            // at 5.1.
            NewTweenAlpha.delay = FirstDealy + (i * 0.7f);

            if (i == Array.Length - 1)
            {
                // Only the last line's fade triggers the auto-advance timer.
                NewTweenAlpha.onFinished.Add(new EventDelegate(TextDirectionEnd));
            }
        }

        //*-- Back 이미지 삽입시..
        TweenAlpha NewTweenAlphaBack = TweenAlpha.Begin(BundleTextBack, FirstDealy + (0.7f * Array.Length), 0.58f);
        NewTweenAlphaBack.from = 0f;

        TextGrid.repositionNow = true;
    }
    private void TextDirectionEnd()
    {
        // Auto-advance waits the table's Bundle_Loading_Floating_Time and stops at the last slide;
        // the manual buttons still wrap around.
        if (CurIndex < BundleDescDataList.Count - 1)
        {
            Invoke("SelectNextButton", TableManager.GetFixCByParameter("Bundle_Loading_Floating_Time").Value);
        }
    }

    /// <summary>
    /// Snaps running fades to their end state by destroying each still-enabled TweenAlpha and
    /// setting the final alpha. Returns true only when nothing was still fading. When it cut fades
    /// short, it schedules the auto-advance itself, since the destroyed last-line tween can no
    /// longer trigger it. Callers advance only on true, so the first press completes the text and
    /// the second moves on.
    /// </summary>
    private bool DirectionEnd()
    {
        bDirection = false;

        bool bLogEnd = true;

        //*-- Disable TweenAlpha, Fix Alpha
        for (int i = 0; i < TextGrid.transform.childCount; ++i)
        {
            Transform Child = TextGrid.transform.GetChild(i);
            if (Child.GetComponent<TweenAlpha>() != null && Child.GetComponent<TweenAlpha>().enabled == true)
            {
                bLogEnd = false;
                Destroy(Child.GetComponent<TweenAlpha>());

                if (Child.GetComponent<UILabel>() != null)
                {
                    Child.GetComponent<UILabel>().alpha = 1;
                }
            }
        }

        //*-- Back Obj 처리..
        if (BundleTextBack.GetComponent<TweenAlpha>() != null && BundleTextBack.GetComponent<TweenAlpha>().enabled == true)
        {
            bLogEnd = false;
            Destroy(BundleTextBack.GetComponent<TweenAlpha>());

            BundleTextBack.GetComponent<UITexture>().alpha = 0.58f;
        }

        //*-- Direction 도중 넘기는 코드 처리..
        if (bLogEnd == false)
        {
            TextDirectionEnd();
        }

        return bLogEnd;
    }

    public void SelectBack()
    {
        // Ignored unless the bundle slideshow is visible; otherwise it acts like the next button,
        // except that it does not cancel a pending auto-advance first.
        if (BundleLoadingGroup.activeSelf == false)
        {
            return;
        }

        if (bDirection)
        {
            if (DirectionEnd())
            {
                SelectNextButton();
            }
        }
        else
        {
            SelectNextButton();
        }
    }

    public void SelectPrevButton()
    {
        // A pending auto-advance is cancelled first so it cannot move the slide right after this
        // press.
        CancelInvoke("SelectNextButton");

        if (bDirection)
        {
            if (DirectionEnd())
            {
                PrevAction();
            }
        }
        else
        {
            PrevAction();
        }
    }

    private void PrevAction()
    {
        // Wraps backwards: with four slides, index 0 becomes 3.
        --CurIndex;

        if (CurIndex < 0)
        {
            CurIndex = BundleDescDataList.Count - 1;
        }

        TweenAlpha TA = TweenAlpha.Begin(SceneLoadingBG, 0.25f, 0f);
        // Clearing onFinished drops any swap queued by an earlier press on the same tween. The
        // swap lambda reads CurIndex when it runs, so quick presses end on the latest slide.
        TA.onFinished.Clear();
        TA.from = 1f;

        EventDelegate NextDel = new EventDelegate(() =>
        {
            TA.onFinished.Clear();

            SceneLoadingBG.GetComponent<UITexture>().mainTexture = GetBundleTexture(BundleDescDataList[CurIndex].Image);
            TweenAlpha NextTA = TweenAlpha.Begin(SceneLoadingBG, 0.25f, 1f);
            NextTA.from = 0f;
        });

        NextDel.oneShot = true;

        TA.onFinished.Add(NextDel);

        // The text is rebuilt at once with a one-second delay, while the background swaps only
        // after its 0.25-second fade-out.
        MakeTextLsit(TextInterpretor.LDStringParser.Format(BundleDescDataList[CurIndex].Context, new object[0]), Color.white, Color.white, 1);
    }

    public void SelectNextButton()
    {
        // Cancels the pending auto-advance, including when this method was itself invoked by it.
        CancelInvoke("SelectNextButton");

        if (bDirection)
        {
            if (DirectionEnd())
            {
                NextAction();
            }
        }
        else
        {
            NextAction();
        }
    }

    private void NextAction()
    {
        // Wraps forwards: past the last slide, the index returns to 0.
        CurIndex++;

        if (CurIndex > BundleDescDataList.Count - 1)
        {
            CurIndex = 0;
        }

        TweenAlpha TA = TweenAlpha.Begin(SceneLoadingBG, 0.25f, 0f);
        TA.onFinished.Clear();
        TA.from = 1f;

        EventDelegate NextDel = new EventDelegate(() =>
        {
            TA.onFinished.Clear();

            SceneLoadingBG.GetComponent<UITexture>().mainTexture = GetBundleTexture(BundleDescDataList[CurIndex].Image);
            TweenAlpha NextTA = TweenAlpha.Begin(SceneLoadingBG, 0.25f, 1f);
            NextTA.from = 0f;
        });

        NextDel.oneShot = true;

        TA.onFinished.Add(NextDel);

        MakeTextLsit(TextInterpretor.LDStringParser.Format(BundleDescDataList[CurIndex].Context, new object[0]), Color.white, Color.white, 1);
    }

    void Update()
    {
        // Nothing happens before LoadingStart, during the half-second grace period, or after
        // SceneLoadEnd.
        if (bLoadEnd == true || bLoadStart == false || Time.time < StartTime)
        {
            return;
        }

        if (bLevelLoad == false)
        {
            switch (CurLoadType)
            {
                case LoadType.TYPE_TABLE_LOAD:
                case LoadType.TYPE_BUNDLE_LOAD:
                case LoadType.TYPE_BUNDLE_DOWN_LOAD:
                    break;
                default:
                    // Once the load types stop waiting, the level is requested LoadingTime seconds
                    // after StartTime.
                    if (Time.time - StartTime > LoadingTime)
                    {
                        bLevelLoad = true;
                        GameManager.instance.SceneManager.LoadLevel(NextLevel);
                    }
                    else if(GameManager.instance.bBundleLoad == false)
                    {
                        //*-- 실제 테스트에서는 필요 없음.
                        LoadingSlider.value = Mathf.Min(1f, (1 + (Time.time - StartTime)) / LoadingTime / 2);
                        // Simulated progress when bundles are off: at StartTime the bar shows (1 +
                        // 0) / 1 / 2 = 0.5, and half a second later 0.75, with LoadingTime 1.
                        PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1f, (1 + (Time.time - StartTime)) / LoadingTime / 2) * 100);
                    }
                    break;
            }
        }
        else
        {
            
            // Operation progress is drawn in the upper half of the bar: progress 0.9 shows (1 +
            // 0.9) / 2 = 0.95.
            if (LoadingOperation != null)
            {
                if (LoadingOperation.isDone == true)
                {
                    // The app state is fetched only once, when the operation is first seen as
                    // done.
                    if (LoadingState == null)
                    {
                        LoadingState = GameManager.instance.AppStateManager.GetAppStateBase();
                    }

                    LoadingSlider.value = (1f + LoadingOperation.progress) / 2f;
                    PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1, (1 + LoadingOperation.progress) / 2) * 100);

                    SceneLoadEnd();
                }
                else
                {
                    LoadingSlider.value = (1f + LoadingOperation.progress) / 2f;
                    PercentLabel.text = string.Format("{0:0}%", Mathf.Min(1, (1 + LoadingOperation.progress) / 2) * 100);
                }
            }
        }
    }
}
