/*
 * Runs the game's screen flow from one scene-wide object: it builds UI panels from prefabs chosen
 * by layout version, hooks their buttons to its own methods by name, and switches between a
 * main-menu set and a stage-play set through a timed loading coroutine. Awake stores layout
 * version, language and build key in GameInfo, subscribes to store events and starts the logo
 * sequence, after which WaitAndPlay calls LoadMainUI or LoadStagePlay according to FUIStatus. Mode
 * methods such as Stage, StageWatering and StageHarvest run twice: once from the menu to record
 * FGameKind and start loading, and again from the coroutine to begin play. FGameKind and FUIStatus
 * are shared state that pause, retry, home and end handling all branch on, and every id passed to
 * BringIn must match one given to SetPanel. It also pauses by saving and restoring the time scale,
 * credits point purchases capped at 999, and caches materials and prefabs for gameplay code.
 */
using System;

using UnityEngine;
using System.Collections;


using System.Collections.Generic;




/// <summary>
/// Needs SocialManager, AdFacade, CGFacebook, EtceteraFacade, UIManager and StoreFacade components
/// on the same GameObject, and children named MainCamera, ShowScoreMag, AudioMag and ScenesMag.
/// Awake looks all of these up and later code uses them without null checks, except for the
/// SocialManager.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// True between a pausing and a resuming call to GamePause. PauseHome clears it directly when
    /// it resets the time scale to 1.
    /// </summary>
    private bool FIsPause;
    /// <summary>
    /// Set by MainPlay outside test mode. While it is true, Update runs the prologue countdown and
    /// skips the Escape check.
    /// </summary>
    private bool FIsPrologue;
    /// <summary>
    /// Whether the info, audio and bar buttons under the wheel button are shown. ClickWheel() flips
    /// it, and ReturnMain and the end of the first load force it to false.
    /// </summary>
    private bool FIsWheel;

    /// <summary>
    /// Time scale in effect when GamePause paused, written back on resume. It holds a meaningful
    /// value only while FIsPause is true.
    /// </summary>
    private float FTimeScale;
    /// <summary>
    /// Seconds of scaled time left in the prologue. Update counts it down and sets it back to 6
    /// when the prologue ends.
    /// </summary>
    private float FPrologueTime = 6f;
    /// <summary>
    /// Child names on the stage-select prefab. LoadMainUI gives each one SelStage as its
    /// value-changed delegate. The clicked object itself is handed on to SelSeason, so this array
    /// only decides which children are wired.
    /// </summary>
    private String[] FStageNameAy = new string[]{"StageSelect_WM_1","StageSelect_WM_2","StageSelect_WM_3",
                                                 "StageSelect_WM_4","StageSelect_WM_5","StageSelect_WM_6",
                                                 "StageSelect_WM_7","StageSelect_WM_8","StageSelect_WM_9",
                                                 "StageSelect_WM_10"};
    /// <summary>
    /// Hidden-stage button names, wired to SelHideStage the same way the regular ones are wired to
    /// SelStage.
    /// </summary>
    private String[] FHideStageNameAy = new string[]{"StageSelect_CM_A","StageSelect_CM_B"};

    /// <summary>
    /// Allows the Android Escape quit prompt in Update. Sub-screens and the prompt itself clear it,
    /// and ReturnMain and ExitNo set it again, so the prompt only appears on the main menu.
    /// </summary>
    private bool FIsExit = true;
    /// <summary>
    /// Sound on or off. On maps to AudioMag volume 1 and toggle-button state 0, off maps to volume
    /// 0 and state 1, and every place that sets the button follows this pairing.
    /// </summary>
    private bool FIsAudio = true;                                   

    /// <summary>
    /// Screen roots replaced by their instances. LoadMainUI fills the main-menu fields and
    /// DelMainUI destroys them. LoadStagePlay and DelStagePlay do the same for the stage fields.
    /// FStageRulesUI is loaded by both sets, so it holds the copy belonging to the set that exists
    /// now.
    /// </summary>
    private GameObject FMainUI;
    private GameObject FPrologueUI;
    private GameObject FSelSeasonUI;
    private GameObject FSelStageUI;
    private GameObject FStagePlayUI;
    private GameObject FStagePauseUI;
    private GameObject FStageInvestUI;
    private GameObject FStageEndUI;
    private GameObject FStageRulesUI;
    private GameObject FSelModeUI;
    private GameObject FStageChallenge;
    private GameObject FStageAddItem;
    private GameObject FStageAddMonster;
    private GameObject FWaterRulesUI;
    private GameObject FHarvestRulesUI;
    private GameObject FCompletedUI;
    private GameObject FStoreUI;
    private GameObject FNewCompletedUI;
    /// <summary>
    /// Created once in Awake and parented under this manager. Neither Del method destroys it, so it
    /// is reused by every load.
    /// </summary>
    private GameObject FLoadingUI;
    /// <summary>
    /// Main camera child. Its position, orthographic size, far clip and use as the UI camera are
    /// all set from this class.
    /// </summary>
    private GameObject FCameraObj;
    private GameObject FShowScoreMag;
    private GameObject FAudioMag;
    private GameObject FScenesMag;

    private EtceteraFacade FEtceteraFacade;
    private UIStateToggleBtn FAudioBtn;
    private StoreFacade FStoreFacade;
    private SocialManager FSocialMag;

    private CGFacebook FCGFacebook;

    private AdFacade FAdMob; 

    /// <summary>
    /// Scratch references reused while wiring buttons and toggling platform buttons. No method
    /// relies on the value they held before it was called.
    /// </summary>
    private GameObject FObj;
    private Camera FUICamera;
    private UIButton FBtn;
    /// <summary>
    /// Disabled by LoadMainUI and LoadStagePlay while panels are rebuilt, and enabled again only at
    /// the end of WaitAndPlay.
    /// </summary>
    private UIManager FUIManager;
    /// <summary>
    /// A UIPanelManager component added to the scene object named UIPanelManager each time a screen
    /// set is built. It is destroyed before the next set, so any panel id refers only to the set
    /// that is current.
    /// </summary>
    private UIPanelManager FUIPanelMag;


    


    /// <summary>
    /// Mode chosen last. Stage and Hero route pause, retry and home to GameControl. The four
    /// watering and harvest kinds route them to GameChallenge.
    /// </summary>
    private GameData.GameKind FGameKind;
    /// <summary>
    /// Which screen set exists: Logo before the first build, Main for the menus, StagePlay for
    /// play. The Load methods set it, and most handlers branch on it.
    /// </summary>
    private GameData.GameUIStatus FUIStatus;


    /// <summary>
    /// Gameplay assets that stay null until LoadStagePlay or the matching getter loads them. After
    /// that they are kept for the rest of the run.
    /// </summary>
    private Material FUFOMtr;    
    private Material FBossMtr;
    private GameObject FCropBar;
    private GameObject FHCrop;
    private PhysicMaterial FRockPM;
    private PhysicMaterial FLinePM;

    /// <summary>
    /// Six rock prefab names. FRockAy has the same length, and each cached prefab sits at the index
    /// of its name.
    /// </summary>
    private String[] FRockNameAy = new string[]{"Rock1","Rock2","Rock3","Rock4","Rock5","NYRock"};
    private GameObject[] FRockAy = new GameObject[6];

    /// <summary>
    /// Warning shown by BuyPoint when a purchase would pass 999 points. It has five entries indexed
    /// by GameInfo.Language, in the same order as the language index built in Awake.
    /// </summary>
    private String[] FBuyMaxPointString = new string[]{"※請注意購買技能點數上限最多至999！",
                                                       "※point limit : 999!!!",
                                                       "＊スキルポイントの購入上限は最大999ポイントまで！",
                                                        "주의! 스킬포인트 구매 상한수치는 999!!!",
                                                        "※请注意购买技能点数上限最多至999！"};
    /// <summary>
    /// Review prompt text for CallCompleted and NewCallCompleted, indexed by GameInfo.Language like
    /// FBuyMaxPointString.
    /// </summary>
    private String[] FEvaluateString = new string[]{"請給予您的評分與指教，我們將全力做到最好。",
                                                    "Please leave your advices and recommendations, we will pursuit to the best.",
                                                    "貴重な評価とご意見をお待ちしております","소중한 의견과 평가 부탁 드립니다. 최선을 다해 더욱 발전된 모습으로 찾아 뵙겠습니다.",
                                                     "请给予您的评分与指教，我们将全力做到最好。"};

    /// <summary>
    /// Flips the test flag in GameInfo. MainPlay reads that flag to decide whether the prologue
    /// runs.
    /// </summary>
    void ChangeTest()
    {
        GameInfo.Instance().FTestGame = ! GameInfo.Instance().FTestGame;
    }

    /// <summary>
    /// Test mode skips the prologue and goes straight to season select.
    /// </summary>
    void MainPlay()
    {
        BtnAudio();
        if(GameInfo.Instance().FTestGame)
        {
            // Panel 2 is season select. These three steps repeat what Update does when the
            // prologue countdown ends.
            FUIPanelMag.BringIn(2);
            FSelSeasonUI.GetComponent<SelSeason>().SetStart();
            SetMusic(GameData.MusicUINameAy[1]);
        }
        else
        {
            // FIsExit is cleared so the Escape prompt stays off after the prologue. ReturnMain is
            // the next place that sets it again.
            FIsPrologue = true;
            FIsExit = false;
            FUIPanelMag.BringIn(1);
            SetMusic("6026");

        }
    }

    /// <summary>
    /// Opens mode select, panel 9. Its return button calls ReturnMain, which turns the Escape
    /// prompt back on.
    /// </summary>
    void MainChallenge()
    {
        BtnAudio();
        FUIPanelMag.BringIn(9);
        FIsExit = false;
    }

    /// <summary>
    /// Opens a web page in the platform browser. No state in this class changes.
    /// </summary>
    void MainMoreGame()
    {
        Application.OpenURL("http://www.quamelix.example/");
    }

    /// <summary>
    /// Looks the audio button up by name on the main menu each time. That is the same object
    /// LoadMainUI stores in FAudioBtn, so both ways of setting the state reach one button.
    /// </summary>
    void MainAudio()
    {
        BtnAudio();
        FIsAudio = !FIsAudio;
        if(FIsAudio)
        {
            FAudioMag.GetComponent<AudioMag>().SetVolume(1f);
            FMainUI.transform.Find("btn_audio").GetComponent<UIStateToggleBtn>().SetState(0);
        }
        else
        {
            FAudioMag.GetComponent<AudioMag>().SetVolume(0f);
            FMainUI.transform.Find("btn_audio").GetComponent<UIStateToggleBtn>().SetState(1);
        }

    }

    /// <summary>
    /// Only starts the login. Nothing in this class reacts to its result.
    /// </summary>
    void Facebook()
    {   
        FCGFacebook.Login();
    }

    /// <summary>
    /// Returns quietly if no SocialManager was found in Awake. The Game Center button that calls
    /// this is active only on iPhone.
    /// </summary>
    void ClickGame()
    {
        if(!FSocialMag)
        {
            return;
        }
        FSocialMag.LaunchAchievements();
    }

    /// <summary>
    /// Opens leaderboards with the Today time scope. The button is shown only on iPhone.
    /// </summary>
    void ClickFlower()
    {
        if(!FSocialMag)
        {
            return;
        }
        FSocialMag.LaunchLeaderboards(GameCenterLeaderboardTimeScope.Today);
    }

    /// <summary>
    /// Used by the OpenFeint button, which is active only on Android. FSocialMag.Init is called at
    /// the end of the first load, so before then only the log line runs.
    /// </summary>
    void ClickOpen()
    {
        if(!FSocialMag)
        {
            return;
        }
        if(FSocialMag.isInitialized())
        {
            FSocialMag.LaunchDashboard();
        }
        else
        {
            Debug.Log("Not Init");
        }
    }
    
    /// <summary>
    /// Bound by name to btn_wheel in LoadMainUI. It flips the current expansion state.
    /// </summary>
    void ClickWheel()
    {
        ClickWheel(!FIsWheel);        
    }
   
    /// <summary>
    /// pBol decides whether the info, audio and bar buttons under the wheel are shown.
    /// </summary>
    void ClickWheel(bool pBol)
    {
        // btn_audio is switched on before its state is set and is only switched to match FIsWheel
        // afterwards, so the state is always applied to an active button.
        FMainUI.transform.Find("btn_audio").gameObject.SetActiveRecursively(true);
        FIsWheel = pBol;

        if(FIsAudio)
        {
            FAudioBtn.SetState(0);
        }
        else
        {
            FAudioBtn.SetState(1);   
        }
        
        FMainUI.transform.Find("btn_I").gameObject.SetActiveRecursively(FIsWheel);
        FMainUI.transform.Find("btn_audio").gameObject.SetActiveRecursively(FIsWheel);
        FMainUI.transform.Find("btn_Bar2").gameObject.SetActiveRecursively(FIsWheel);
    }
  
    /// <summary>
    /// Info opens the rules panel, id 8, under overlay mask 19. Its skip button calls RulesBack,
    /// which returns to mask 18.
    /// </summary>
    void ClickI()
    {
        BtnAudio();
        FUIPanelMag.BringIn(8);
        FIsExit = false;
        SetCameraMask(19);
    }

    /// <summary>
    /// ReturnMain runs first, and it does not change the mask, so the overlay mask is cleared
    /// afterwards.
    /// </summary>
    void RulesBack()
    {
        ReturnMain();
        SetCameraMask(18);
    }

    /// <summary>
    /// Shared by the return buttons on season select and mode select, and by RulesBack. It resets
    /// the menu to its starting state.
    /// </summary>
    void ReturnMain()
    {
        BtnAudio();
        // Season and stage are cleared to -1, the same pair Stage(int,int) treats as Hero mode.
        GameInfo.Instance().SetSelSeason(-1);
        GameInfo.Instance().SetSelStage(-1);
        FUIPanelMag.BringIn(0);
        SetMusic(GameData.MusicUINameAy[0]);

        // Platform service buttons: OpenFeint is shown only on Android, Game Center and
        // leaderboard only on iPhone.
        FObj = FMainUI.transform.Find("btn_OpenFeint").gameObject;
        FObj.active = (Application.platform == RuntimePlatform.Android);

        FObj = FMainUI.transform.Find("btn_GameCenter").gameObject;
        FObj.active = (Application.platform == RuntimePlatform.IPhonePlayer);

        FObj = FMainUI.transform.Find("btn_Flower").gameObject;
        FObj.active = (Application.platform == RuntimePlatform.IPhonePlayer);
        
        if(FIsAudio)
        {
            FAudioBtn.SetState(0);
        }
        else
        {
            FAudioBtn.SetState(1);
        }
        // Menus always return with the extra button group collapsed.
        ClickWheel(false);
        // Back on the main panel, Escape may open the quit prompt again.
        FIsExit = true;
    }

    /// <summary>
    /// Season paging is handled by the SelSeason component on the season-select screen.
    /// </summary>
    void SelSeasonBack()
    {
        BtnAudio();
        FSelSeasonUI.GetComponent<SelSeason>().Back();
    }

    void SelSeasonNext()
    {
        BtnAudio();
        FSelSeasonUI.GetComponent<SelSeason>().Next();
    }

    /// <summary>
    /// Wired to the stage-select return button, but handled by SelSeason, which owns both selection
    /// screens.
    /// </summary>
    void SelStageReturn()
    {
        BtnAudio();
        FSelSeasonUI.GetComponent<SelSeason>().SelStageReturn();
    }

    /// <summary>
    /// During the prologue, the panel counts 6 seconds of scaled time and then moves to season
    /// select. The timer is reset so a later prologue runs the full 6 seconds again.
    /// </summary>
    void Update()
    {
        if(FIsPrologue)
        {
            if(FPrologueTime <= 0)
            {
                FIsPrologue = false;
                FPrologueTime = 6f;
                FUIPanelMag.BringIn(2);
                FSelSeasonUI.GetComponent<SelSeason>().SetStart();
                SetMusic(GameData.MusicUINameAy[1]);
            }
            else
            {
                // Scaled time is used, so a time scale of 0 stops the prologue. At 60 frames per
                // second and scale 1, about 360 frames pass before it ends.
                FPrologueTime -= Time.deltaTime;
            }
        }
        else
        {
            // Escape on Android asks to quit. FIsExit is cleared so the dialog cannot stack, and
            // ExitNo sets it again.
            if(FIsExit)
            {
                if(Application.platform == RuntimePlatform.Android)
                {
                    if(Input.GetKeyDown(KeyCode.Escape))
                    {
                        FIsExit = false;
                        // ExitYes quits the application. ExitNo only sets FIsExit again, so the
                        // next Escape shows the prompt again.
                        EtceteraFacade.ShowMessageBox("FruitHeroes","Exit Game",ExitYes,ExitNo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Value-changed delegate for every regular stage button. The clicked button is passed through
    /// so SelSeason can tell which one it was.
    /// </summary>
    void SelStage(IUIObject pObj)
    {
        FSelSeasonUI.GetComponent<SelSeason>().SelStage(pObj);
    }

    void SelHideStage(IUIObject pObj)
    {
        FSelSeasonUI.GetComponent<SelSeason>().SelHideStage(pObj);       
    }
    
    /// <summary>
    /// Resume button on the pause panel. The controller of the current mode handles it. A kind
    /// outside the six listed only plays the click sound and resets the mask.
    /// </summary>
    void PauseReturn()
    {
        BtnAudio();
        SetCameraMask(18);
        // Stage and Hero share GameControl, and the four watering and harvest kinds share
        // GameChallenge. This grouping is repeated in PauseRetry, ClickHome and GamePause.
        switch(FGameKind)
        {
            case GameData.GameKind.Stage     :

                GameControl.Instance().ClickPause();
                break;
            case GameData.GameKind.Hero     :

                GameControl.Instance().ClickPause();
                break;          
            case GameData.GameKind.Watering :

                GameChallenge.Instance().ClickPause();
                break;
            case GameData.GameKind.HideWatering :

                GameChallenge.Instance().ClickPause();
                break;
            case GameData.GameKind.Harvest :

                GameChallenge.Instance().ClickPause();
                break;
            case GameData.GameKind.HideHarvest :
                
                GameChallenge.Instance().ClickPause();
                break;                
        }
        
    }

    void PauseRetry()
    {
        BtnAudio();
        SetCameraMask(18);
        // Retry is taken from the pause panel, so GamePause here toggles pause off and restores
        // the time scale before the restart.
        GamePause();

        // Same mode grouping as PauseReturn. Each controller restarts its own session.
        switch(FGameKind)
        {
            case GameData.GameKind.Stage     :

                GameControl.Instance().ReTry();
                break;
            case GameData.GameKind.Hero     :

                GameControl.Instance().ReTry();
                break;                  
            case GameData.GameKind.Watering :

                GameChallenge.Instance().ReTry();
                break;
            case GameData.GameKind.HideWatering :

                GameChallenge.Instance().ReTry();
                break;
            case GameData.GameKind.Harvest :

                GameChallenge.Instance().ReTry();
                break;
            case GameData.GameKind.HideHarvest :
                
                GameChallenge.Instance().ReTry();
                break;                  
        }        

        FAudioMag.GetComponent<AudioMag>().PlayMusic();        
    }

    /// <summary>
    /// Home button on the pause panel. ClickHome then tears down the current mode and loads back to
    /// the menus, because FUIStatus is StagePlay here.
    /// </summary>
    void PauseHome()
    {
        BtnAudio();
        SetCameraMask(18);
        // Leaving to home resets time scale to 1 directly, since the saved scale belongs to the
        // session being left.
        FIsPause = false;
        Time.timeScale = 1.0f;
        ClickHome();        
    }
    
    /// <summary>
    /// Skip button on the stage-set rules copy. The main-menu copy of the same prefab is wired to
    /// RulesBack instead. This one shows the play panel, id 4, and tells GameControl the rules were
    /// read.
    /// </summary>
    void RulesNext()
    { 
        BtnAudio();
        SetCameraMask(18);
        FUIPanelMag.BringIn(4);
        GameControl.Instance().ReadRules(true);
    }

    /// <summary>
    /// Skip on the watering rules panel, which StageWatering opened through CallRules(13). It
    /// starts the challenge game and sets the challenge panel back to deactivate on dismiss,
    /// undoing the false set in StageWatering.
    /// </summary>
    void WRulesNext()
    {
        BtnAudio();
        SetCameraMask(18);
        FUIPanelMag.BringIn(10);
        FStageChallenge.transform.Find("GameChallenge").GetComponent<GameChallenge>().StartGame();
        FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss=true;
    }

    /// <summary>
    /// Same steps as WRulesNext, for the harvest rules panel opened by CallRules(14).
    /// </summary>
    void HRulesNext()
    {
        BtnAudio();
        SetCameraMask(18);
        FUIPanelMag.BringIn(10);
        FStageChallenge.transform.Find("GameChallenge").GetComponent<GameChallenge>().StartGame();
        FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss=true;
    }
    
    /// <summary>
    /// Next button on both completion panels, 15 and 17. Play is still running, so ClickHome loads
    /// back to the menus.
    /// </summary>
    void CompletedNext()
    {
        BtnAudio();
        ClickHome();
        SetCameraMask(18);
    }
    
    /// <summary>
    /// Wired to the Hero button on mode select. The pair -1, -1 selects Hero.
    /// </summary>
    void Stage()
    {
        Stage(-1,-1);
    }

    /// <summary>
    /// Wired to mode select. Argument 1 picks the challenge variant, while 0 is reserved for the
    /// hidden variant.
    /// </summary>
    void StageWatering()
    {
        StageWatering(1);
    }
    void StageHarvest()
    {
        StageHarvest(1);
    }

    /// <summary>
    /// Yes on the add-item prompt. It goes back to the invest panel, id 6, and sets that panel to
    /// deactivate on dismiss again, undoing CallAddItem.
    /// </summary>
    void AddItem()
    {
        FStageInvestUI.GetComponent<UIPanel>().deactivateAllOnDismiss=true;
        FUIPanelMag.BringIn(6);
        SetCameraMask(19);
    }

    /// <summary>
    /// Yes on the add-monster prompt. It resumes play with the same steps as RulesNext.
    /// </summary>
    void AddMonster()
    {
        FUIPanelMag.BringIn(4);
        SetCameraMask(18);
        GameControl.Instance().ReadRules(true);
    }

    /// <summary>
    /// The invest panel is kept active when the store (16) opens, so StoreReturn can go back to it.
    /// </summary>
    void ClickStore()
    {
        // Mask 20 is also used by CallAddItem, so the store and the item prompt share a camera
        // layer.
        SetCameraMask(20);
        FStageInvestUI.GetComponent<UIPanel>().deactivateAllOnDismiss=false;
        FUIPanelMag.BringIn(16);
    }

    /// <summary>
    /// Reverses ClickStore: invest panel back in front, its dismiss behaviour restored, and mask 19
    /// again.
    /// </summary>
    void StoreReturn()
    {
        FUIPanelMag.BringIn(6);
        FStageInvestUI.GetComponent<UIPanel>().deactivateAllOnDismiss=true;
        SetCameraMask(19);
    }

    /// <summary>
    /// Wraps a screen as a UIPanel under the panel manager. pIndex is the id later passed to
    /// BringIn, so each id must be unique within one screen set.
    /// </summary>
    void SetPanel(GameObject pObj,int pIndex,bool pIsDeAct,bool pIsShow)
    {
        if(pObj)
        {
            // A new UIPanel is added every time this is called. A null pObj is skipped without any
            // message.
            pObj.AddComponent<UIPanel>();
            UIPanel vUIPanel = pObj.GetComponent<UIPanel>();
            vUIPanel.index = pIndex;
            vUIPanel.deactivateAllOnDismiss=pIsDeAct;
            // Parenting every screen under the panel manager's object puts all panels of one set
            // under one root.
            pObj.transform.parent = FUIPanelMag.transform;
            pObj.SetActiveRecursively(pIsShow);
        }         
    }

    void ExitYes()
    {
        Application.Quit();
    }

    void ExitNo()
    {
        FIsExit = true;
    }

    /// <summary>
    /// Ads show only when requested and the build is not the full one. In all other cases they are
    /// hidden.
    /// </summary>
    void ShowAdMob(bool pBol)
    {
        if(pBol && (GameInfo.Instance().GameKey != 2))
        {
            FAdMob.ShowAd(pBol);
        }
        else
        {
            FAdMob.ShowAd(false);
        }
    }

    /// <summary>
    /// Chooses the loading prefab for the layout version. Xmas is checked before New Year, so Xmas
    /// wins when both are true.
    /// </summary>
    void LoadLoadingUI(int pVersion)
    {

        if(DefineCenter.IsXmas())
        {
            FLoadingUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[pVersion] + "/Loading_Xmas",typeof(GameObject));        
        }
        else if(DefineCenter.IsNewYear())
        {
            FLoadingUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[pVersion] + "/Loading_NewYear",typeof(GameObject));       
        }
        else
        {
            FLoadingUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[pVersion] + "/Loading",typeof(GameObject));        
        }
        // The loaded prefab reference is replaced by its instance. It is parented to this manager
        // so it outlives both screen sets.
        FLoadingUI = (GameObject)Instantiate(FLoadingUI);
        FLoadingUI.transform.parent = transform;        
    }

    void Awake()
    {
        Screen.sleepTimeout = 0f;
        // Set before anything else so other components can reach Instance() during their own
        // startup.
        FInstance = this;

        // GameInfo is created and loaded before any code below writes Version, Language or GameKey
        // into it.
        GameInfo.DoInitialize();
        GameInfo.Instance().Load();
    
        FSocialMag = GetComponent<SocialManager>();
        FAdMob = GetComponent<AdFacade>();
        FCGFacebook = GetComponent<CGFacebook>();  
        FEtceteraFacade = GetComponent<EtceteraFacade>();

        // Passed by ref, so GameSocia may replace either field before later code uses it.
        GameSocia.DoInitialize(ref FSocialMag,ref FCGFacebook);

        FCameraObj = transform.Find("MainCamera").gameObject;
        FShowScoreMag = transform.Find("ShowScoreMag").gameObject;
        FAudioMag = transform.Find("AudioMag").gameObject;
        FScenesMag = transform.Find("ScenesMag").gameObject;


        // Layout version: 0 for an iPhone-platform screen 1024 pixels wide, 1 for Android, 2 for
        // other iPhone screens and every other platform. It selects the prefab folder through
        // VersionNameAy and the camera framing below.
        int vIndex = 2;
        // For example, an iPhone-platform screen 1024 wide gives 0, an iPhone-platform screen 640
        // wide gives 2, Android gives 1, and the editor falls through to 2.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(Screen.width == 1024)
            {
                vIndex = 0;
            }
            else
            {
                vIndex = 2;
            }
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            vIndex = 1;
        }
        GameInfo.Instance().Version = vIndex;        

        // Each version pairs a camera offset with an orthographic size. Version 1 sits lowest, at
        // y -0.84, with the smallest size, 2.97.
        if(vIndex == 0)
        {
            FCameraObj.transform.position = new Vector3(0,0,0);
            FCameraObj.GetComponent<Camera>().orthographicSize=3.82f;

        }
        else if(vIndex == 1)
        {
            FCameraObj.transform.position = new Vector3(0,-0.84f,0);
            FCameraObj.GetComponent<Camera>().orthographicSize=2.97f;
        }
        else if(vIndex == 2)
        {
            FCameraObj.transform.position = new Vector3(0,-0.41f,0);
            FCameraObj.GetComponent<Camera>().orthographicSize=3.39f;
        }

        // Language index, in the order of the text tables: 0 Chinese, 1 English and the default,
        // 2 Japanese, 3 Korean, 4 simplified Chinese.
        vIndex = 1;
        // A system language not listed falls back to English, index 1. Every localized table here
        // has five entries, so the index stays within 0 to 4.
        switch(FEtceteraFacade.CurrentLanguage)
        {
            case EtceteraFacade.SysLanguage.English :

                vIndex = 1;
                break;
            case EtceteraFacade.SysLanguage.Japanese :

                vIndex = 2;
                break;
            case EtceteraFacade.SysLanguage.Chinese :

                vIndex = 0;
                break; 
            case EtceteraFacade.SysLanguage.Korean :

                vIndex = 3;
                break;
            case EtceteraFacade.SysLanguage.ChineseSimple :

                vIndex = 4;
                break;  
            default :

                vIndex = 1;               
                break;       
        }
        GameInfo.Instance().Language = vIndex;
        
        // GameKey 1 marks the Lite build and 2 the full build. ShowAdMob hides ads whenever
        // GameKey is 2.
        if(DefineCenter.IsLite())
        {
            GameInfo.Instance().GameKey = 1;
        }
        else
        {
            GameInfo.Instance().GameKey = 2;
        }



        FUIManager = GetComponent<UIManager>();

        LoadLoadingUI(GameInfo.Instance().Version);
        // The loading screen is created hidden at startup and only shown by WaitAndPlay or
        // LoadLoading.
        FLoadingUI.SetActiveRecursively(false);


        FStoreFacade = GetComponent<StoreFacade>();        
		// Purchase results arrive through these events, not as return values from PurchaseProduct.
		FStoreFacade.PurchaseSucceededEvent += OnBuyStageSucceeded;
		FStoreFacade.PurchaseCanceledEvent += OnBuyStageCanceled;
		FStoreFacade.PurchaseFailedEvent += OnBuyStageFailed;

        // Called last because the coroutine it starts uses FLoadingUI, FUIManager and the camera
        // set up above.
        LoadLogo();

    }

    void Start()
    {
        bool vShowAd = false;
        // Needs FUIManager from Awake, since SetCameraMask writes to its first UI camera.
        SetCameraMask(18);
        // Ads are requested only on iPhone and Android. On other platforms ShowAdMob is not called
        // here.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            vShowAd = true;
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            FAdMob.androidBannerType = AdMobAndroidAd.SmartBanner;
            // Places the Android banner at the top-right corner.
            FAdMob.X = Screen.width - (int)FAdMob.Width;
            FAdMob.Y = 0;
            vShowAd = true;
        }
        if(vShowAd)
        {
            ShowAdMob(true);
        }
    }

    /// <summary>
    /// Loading sequence shared by every screen change. When it starts from Logo (first launch), it
    /// shows the loading UI and then builds the main menu. Otherwise it tears down and rebuilds
    /// around whatever FUIStatus says.
    /// </summary>
    private IEnumerator WaitAndPlay(float waitTime) 
    {
        bool vIsLogo = false;
        // The wait is 0.5 seconds when called from LoadLogo and 2 seconds from LoadLoading. It is
        // scaled time, so a time scale of 0 would hold the load here.
        yield return new WaitForSeconds(waitTime);
        // vIsLogo records that this run began at the logo, so it ends with main-menu setup instead of
        // starting a game mode.
        if(FUIStatus == GameData.GameUIStatus.Logo)
        {
            vIsLogo = true;
            FLoadingUI.SetActiveRecursively(true);
            // A far clip of 9 limits what the camera draws while the loading UI is up. It is
            // raised again when loading ends.
            FCameraObj.GetComponent<Camera>().farClipPlane = 9f;
            yield return new WaitForSeconds(1f);
        }
       
        // The UIPanelManager component is dropped before the new screen is built. LoadMainUI and
        // LoadStagePlay add a fresh one.
        if(FUIPanelMag != null)
        {
            // Destroying the component leaves the UIPanelManager GameObject in the scene, so the
            // Load methods can find it by name and add a new component.
            Destroy(FUIPanelMag);            
        }

        // The yielded value is a bool, so the coroutine resumes on the next frame without waiting
        // for the unload operation.
        yield return Resources.UnloadUnusedAssets().isDone;

        yield return new WaitForSeconds(1f);

        // Main leads to the stage UI, and StagePlay or Logo leads back to the main menu. FUIStatus
        // is switched inside the Load methods.
        switch(FUIStatus)
        {
            // Logo and StagePlay both lead to LoadMainUI, and Main leads to LoadStagePlay. Each
            // Load method sets FUIStatus to the set it builds.
            case GameData.GameUIStatus.Logo :

                LoadMainUI();

                break;
            case GameData.GameUIStatus.Main :

                LoadStagePlay();

                break;
            case GameData.GameUIStatus.StagePlay :

                LoadMainUI();

                break;
            
        }

        // Counting only the timed waits, a load from LoadLoading takes 2 + 1 + 1 + 1 + 1 = 6
        // seconds, plus a few frames. The first launch takes 0.5 + 1 + 1 + 1 + 1 = 4.5 seconds and
        // stops at the yield break below.
        yield return new WaitForSeconds(1f);
        yield return Resources.UnloadUnusedAssets().isDone;
        yield return new WaitForSeconds(1f);

        // On the first launch no ClickHome step follows, so the panel shown is the main panel that
        // LoadMainUI made initial.
        if(vIsLogo)
        {
            SetMusic(GameData.MusicUINameAy[0]);
            FUIManager.enabled=true;
            
            if(FIsAudio)
            {
                FAudioBtn.SetState(0);
            }
            else
            {
                FAudioBtn.SetState(1);   
            }
            ClickWheel(false);
            FLoadingUI.SetActiveRecursively(false);
            FCameraObj.GetComponent<Camera>().farClipPlane = 150f;
            // Social services start only after the first load, so ClickOpen logs instead of
            // opening anything before this point.
            FSocialMag.Init();

            yield break;
        }
        
        // FUIStatus now names the screen just built. Leaving play calls ClickHome to pick the
        // right menu panel. Entering play calls the mode method again, which now takes its in-play
        // branch.
        switch(FUIStatus)
        {
            case GameData.GameUIStatus.Main :

                // ClickHome picks the menu panel from FGameKind. For example, after a Harvest run
                // it brings in mode select, id 9.
                ClickHome();
                break;
            case GameData.GameUIStatus.StagePlay :

                // Ads are hidden during play. LoadLoading shows them again when play is left.
                ShowAdMob(false);
                switch(FGameKind)
                {
                    case GameData.GameKind.Stage :

                        // Season and stage come from GameInfo, where Stage(int,int) stored them
                        // before the loading began.
                        Stage(GameInfo.Instance().GetSelSeason(),GameInfo.Instance().GetSelStage());
                        break;
                    case GameData.GameKind.Hero :

                        // Stage() passes -1, -1 again, which keeps Hero as the kind and takes the
                        // in-play branch.
                        Stage();
                        break;
                    case GameData.GameKind.HideWatering :

                        StageWatering(0);
                        break;
                    case GameData.GameKind.Watering :

                        StageWatering();
                        break;
                    case GameData.GameKind.HideHarvest :

                        StageHarvest(0);
                        break;
                    case GameData.GameKind.Harvest :

                        StageHarvest();
                        break;        
                }

                break;
        }
        // A forced collection after the new set is started, followed by one more second before the
        // loading screen is hidden.
        System.GC.Collect();
        yield return new WaitForSeconds(1f);
        
        FLoadingUI.SetActiveRecursively(false);
        if(FGameKind == GameData.GameKind.Stage)
        {
            // A stage-0 level in any season after the first gets a far clip of 300. Every other
            // case uses 150.
            if((GameInfo.Instance().GetSelSeason() > 0) && (GameInfo.Instance().GetSelStage() == 0))
            {
                FCameraObj.GetComponent<Camera>().farClipPlane = 300f;
            }
            else
            {
                FCameraObj.GetComponent<Camera>().farClipPlane = 150f;
            }
        }
        else
        {
            FCameraObj.GetComponent<Camera>().farClipPlane = 150f;
        }
        // Input handling returns only after the loading UI is hidden and the far clip is restored.
        FUIManager.enabled=true;
    }

    /// <summary>
    /// Store callback for a completed purchase. The product id is looked up in the Lite or full
    /// product list, depending on the build.
    /// </summary>
    void OnBuyStageSucceeded(string productId, string receipt, int quantity)
	{
        if(DefineCenter.IsLite())
        {
            // The position i in the product list picks the amount in GameData.BuyPointAy, so both
            // arrays must stay in the same order.
            for(int i = 0; i < GameData.StoreLitePointAy.Length; i++)
            {
                if(GameData.StoreLitePointAy[i] == productId)
                {
                    // BuyPoint is stored encoded. It is decoded, increased, clamped and encoded
                    // again. For example, 950 held plus a 100-point pack stores 999, not 1050.
                    int vNum = GameInfo.Instance().Stage.DecodeValue(GameInfo.Instance().Stage.BuyPoint);
                    vNum = vNum + GameData.BuyPointAy[i];
                    if(vNum > 999)
                    {
                        vNum = 999;
                    }
                    GameInfo.Instance().Stage.BuyPoint = GameInfo.Instance().Stage.EncodeValue(vNum);
                    GameInfo.Instance().SetGameBuyPoints(GameInfo.Instance().Stage.BuyPoint);
                    if(FStageInvestUI)
                    {
                        // The invest panel is told the pack size, not the clamped total, and only
                        // if that panel currently exists.
                        FStageInvestUI.GetComponent<StageInvest>().ReSetPoint(GameData.BuyPointAy[i]);
                    }
                    // Saved right away so the purchase is kept even if the app closes before the
                    // next save.
                    GameInfo.Instance().Save(1);
                    return ;
                }
            }
        }
        else
        {
            for(int i = 0; i < GameData.StorePointAy.Length; i++)
            {
                if(GameData.StorePointAy[i] == productId)
                {
                    int vNum = GameInfo.Instance().Stage.DecodeValue(GameInfo.Instance().Stage.BuyPoint);
                    vNum = vNum + GameData.BuyPointAy[i];
                    if(vNum > 999)
                    {
                        vNum = 999;
                    }
                    GameInfo.Instance().Stage.BuyPoint = GameInfo.Instance().Stage.EncodeValue(vNum);
                    GameInfo.Instance().SetGameBuyPoints(GameInfo.Instance().Stage.BuyPoint);
                    if(FStageInvestUI)
                    {
                        FStageInvestUI.GetComponent<StageInvest>().ReSetPoint(GameData.BuyPointAy[i]);
                    }
                    GameInfo.Instance().Save(1);
                    return ;
                }
            }
        }     
        // Reached only when no product id matched, so nothing is credited.
        Debug.Log("No " + productId);
	}

    /// <summary>
    /// A cancel only logs. No points change and no message is shown.
    /// </summary>
    void OnBuyStageCanceled(string error)
	{
		Debug.Log(error);
	}

	/// <summary>
	/// The store's error text is shown in a message box titled with the game's name.
	/// </summary>
	void OnBuyStageFailed(string error)
	{
		Debug.Log(error);
        EtceteraFacade.ShowMessageBox("FruitHeroes",error);

	}

    /// <summary>
    /// pNum indexes GameData.BuyPointAy and both product-id arrays at once.
    /// </summary>
    public void BuyPoint(int pNum)
    {
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the Windows editor the store is bypassed and a success is faked with the
            // full-build product id for the same index.
            OnBuyStageSucceeded(GameData.StorePointAy[pNum],string.Empty,0);
        }
        else
        {
            // The 999 cap is checked before any purchase starts. For example, if BuyPointAy[pNum]
            // were 50, then 960 held would show the warning and 940 held would go ahead.
            if(GameInfo.Instance().Stage.DecodeValue(GameInfo.Instance().Stage.BuyPoint) + GameData.BuyPointAy[pNum] > 999)
            {
                EtceteraFacade.ShowMessageBox("FruitHeroes",FBuyMaxPointString[GameInfo.Instance().Language]);
            }
            else
            {

                // The Lite build buys from its own product list, and OnBuyStageSucceeded looks the
                // id up in the same list.
                if(DefineCenter.IsLite())
                {               
                   FStoreFacade.PurchaseProduct(GameData.StoreLitePointAy[pNum]);
                }
                else
                {
                    FStoreFacade.PurchaseProduct(GameData.StorePointAy[pNum]);
                }
            }
        }
    }
    
    /// <summary>
    /// FUIStatus is set to Logo first, because WaitAndPlay uses Logo to choose the first-launch
    /// path.
    /// </summary>
    public void LoadLogo()
    {
        FUIStatus = GameData.GameUIStatus.Logo;

        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // The logo movie plays only on iPhone and Android, with touch allowed to cancel it.
            iPhoneUtils.PlayMovie( "Logo.mp4", Color.black, iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.Fill );
        }
        StartCoroutine(WaitAndPlay(0.5f));   
    }

    /// <summary>
    /// Removes the current screen set before the next is built. The coroutine waits 2 seconds
    /// before touching any UI.
    /// </summary>
    public void LoadLoading()
    {
        int vVersion = GameInfo.Instance().Version;
        switch(FUIStatus)
        {
            case GameData.GameUIStatus.Main :

                DelMainUI();
                break;
            case GameData.GameUIStatus.StagePlay :

                DelStagePlay();
                // Leaving play shows ads again, subject to the build check in ShowAdMob.
                ShowAdMob(true);
                break;
        }

        // The coroutine starts before the loading UI is shown, but its first 2-second wait means
        // no UI is built before the lines below run.
        StartCoroutine(WaitAndPlay(2f));

        // The loading UI is recreated only if it is missing. In that case the far clip is not
        // lowered here.
        if(FLoadingUI==null)
        {
            LoadLoadingUI(vVersion);
        }
        else
        {  
            FLoadingUI.SetActiveRecursively(true);          
            FCameraObj.GetComponent<Camera>().farClipPlane = 9f;
        }
    }

    public void LoadMainUI()
    {
        // Set first so that anything run during the build sees the Main status.
        FUIStatus = GameData.GameUIStatus.Main;
        FUIManager.enabled=false;        

        if(FUIPanelMag != null)
        {
            Destroy(FUIPanelMag);
            
        }

        // A scene object named UIPanelManager must exist, or the call on the next line fails.
        FObj = GameObject.Find("UIPanelManager");
        FUIPanelMag = FObj.AddComponent<UIPanelManager>();
        FUIPanelMag.deactivateAllButInitialAtStart=true;
        // Layer 18 is the same layer SetCameraMask(18) shows, the mask used when no overlay is up.
        FUIPanelMag.gameObject.layer = 18;

        int vVersion = GameInfo.Instance().Version;
        
        // New Year is checked before Xmas for the main screen. The matching decoration below is
        // parented to the menu, so DelMainUI removes it along with the menu.
        if(DefineCenter.IsNewYear())
        {
            FMainUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/Main_NewYear",typeof(GameObject));        
        }
        else if(DefineCenter.IsXmas())
        {
            FMainUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/Main_Xmas",typeof(GameObject));        
        }
        else
        {
            FMainUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/Main",typeof(GameObject));        
        }
        FMainUI = (GameObject)Instantiate(FMainUI);
        if(DefineCenter.IsXmas())
        {
            FObj = (GameObject) Resources.Load("1.Prefabs/Scenes/Obj/Xmas/Xmas_Snow",typeof(GameObject));
            FObj = (GameObject)Instantiate(FObj);
            FObj.transform.parent = FMainUI.transform;
        }
        else if(DefineCenter.IsNewYear())
        {
            FObj = (GameObject) Resources.Load("1.Prefabs/Scenes/Obj/NewYear/RedEnvelop",typeof(GameObject));
            FObj = (GameObject)Instantiate(FObj);
            FObj.transform.parent = FMainUI.transform;
            
            
        }
        // The main panel is id 0 and the only one created visible.
        SetPanel(FMainUI, 0, true, true);
        

        // Button paths differ per layout version, matching the version index set in Awake.
        if(vVersion == 0)
        {
            FObj = FMainUI.transform.Find("btn_play").gameObject;
        }
        else if(vVersion == 1)
        {
            FObj = FMainUI.transform.Find("btn_play_Andriod/btn_play").gameObject;
        }
        else if(vVersion == 2)
        {
            FObj = FMainUI.transform.Find("Opening_Logo_iphone/btn_play").gameObject;
        }
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "MainPlay";

        if(vVersion == 0)
        {
            FObj = FMainUI.transform.Find("btn_challenge").gameObject;
        }
        else if(vVersion == 1)
        {
            FObj = FMainUI.transform.Find("btn_play_Andriod/btn_challenge").gameObject;
        }
        else if(vVersion == 2)
        {
            FObj = FMainUI.transform.Find("Opening_Logo_iphone/btn_challenge").gameObject;
        }
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "MainChallenge";
        
        if(vVersion == 0)
        {
            FObj = FMainUI.transform.Find("btn_moregame").gameObject;
        }
        else if(vVersion == 1)
        {
            FObj = FMainUI.transform.Find("btn_play_Andriod/btn_moregame").gameObject;
        }
        else if(vVersion == 2)
        {
            FObj = FMainUI.transform.Find("Opening_Logo_iphone/btn_moregame").gameObject;
        }
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "MainMoreGame";

        FObj = FMainUI.transform.Find("btn_audio").gameObject;
        FAudioBtn = FObj.GetComponent<UIStateToggleBtn>();
        FAudioBtn.scriptWithMethodToInvoke = this;
        FAudioBtn.methodToInvoke = "MainAudio";

        FObj = FMainUI.transform.Find("btn_FB").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "Facebook";

        FObj = FMainUI.transform.Find("btn_wheel").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ClickWheel";

        FObj = FMainUI.transform.Find("btn_I").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ClickI";


        FObj = FMainUI.transform.Find("btn_OpenFeint").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ClickOpen";
       // The OpenFeint button is active only on Android. ReturnMain applies the same rule again
       // every time the menu is shown.
       FObj.active = (Application.platform == RuntimePlatform.Android);

        FObj = FMainUI.transform.Find("btn_GameCenter").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ClickGame";
        FObj.active = (Application.platform == RuntimePlatform.IPhonePlayer);

        FObj = FMainUI.transform.Find("btn_Flower").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ClickFlower";
        FObj.active = (Application.platform == RuntimePlatform.IPhonePlayer);

        FPrologueUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/Prologue",typeof(GameObject));        
        FPrologueUI = (GameObject)Instantiate(FPrologueUI);
        SetPanel(FPrologueUI, 1, true, false);

        FSelSeasonUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/SelSeason",typeof(GameObject));
        FSelSeasonUI = (GameObject)Instantiate(FSelSeasonUI);

        FObj = FSelSeasonUI.transform.Find("SS_return").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ReturnMain";

        FObj = FSelSeasonUI.transform.Find("SS_back").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "SelSeasonBack";

        FObj = FSelSeasonUI.transform.Find("SS_next").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "SelSeasonNext";

        SetPanel(FSelSeasonUI, 2, true, false);

        FSelStageUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/SelStage",typeof(GameObject));
        FSelStageUI = (GameObject)Instantiate(FSelStageUI);

        FObj = FSelStageUI.transform.Find("ST_return").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "SelStageReturn";

        // Each named child must exist on the stage-select prefab, or Find returns null and the
        // access fails.
        for(int i = 0; i < FStageNameAy.Length; i++)
        {
            FObj = FSelStageUI.transform.Find(FStageNameAy[i]).gameObject;
            FBtn = FObj.GetComponent<UIButton>();
            FBtn.SetValueChangedDelegate(SelStage);
        }

        for(int i = 0; i < FHideStageNameAy.Length; i++)
        {
            FObj = FSelStageUI.transform.Find(FHideStageNameAy[i]).gameObject;
            FBtn = FObj.GetComponent<UIButton>();
            FBtn.SetValueChangedDelegate(SelHideStage);
        }
        SetPanel(FSelStageUI, 3, true, false);

        FSelModeUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/SelMode",typeof(GameObject)); 
        FSelModeUI = (GameObject)Instantiate(FSelModeUI);

        FObj = FSelModeUI.transform.Find("btn_return").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "ReturnMain";

        FObj = FSelModeUI.transform.Find("btn_hero").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "Stage";

        FObj = FSelModeUI.transform.Find("btn_watering").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "StageWatering";

        FObj = FSelModeUI.transform.Find("btn_harvest").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "StageHarvest";        
        SetPanel(FSelModeUI, 9, true, false);

        // The rules prefab name ends with the language index, for example StageRules_0 for
        // English.
        FStageRulesUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageRules_" + GameInfo.Instance().Language,typeof(GameObject));
        FStageRulesUI = (GameObject)Instantiate(FStageRulesUI);

        // In the main set, skipping the rules returns to the main menu. The stage set wires the
        // same button to RulesNext.
        FObj = FStageRulesUI.transform.Find("btn_skip").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "RulesBack";

        SetPanel(FStageRulesUI, 8, true, false);
        // Set after all panels exist. Main menu ids are 0 main, 1 prologue, 2 season select, 3
        // stage select, 8 rules and 9 mode select.
        FUIPanelMag.initialPanel = FMainUI.GetComponent<UIPanel>();

    }

    /// <summary>
    /// Removes the six main-set screens. The loading UI and the panel manager object are not
    /// touched.
    /// </summary>
    public void DelMainUI()
    {
        Destroy(FMainUI);
        Destroy(FPrologueUI);
        Destroy(FSelSeasonUI);
        Destroy(FSelStageUI);
        Destroy(FSelModeUI);
        Destroy(FStageRulesUI);
    }

    public void LoadStagePlay()
    {
        // Set first, so that mode methods later called by WaitAndPlay take their in-play branch.
        FUIStatus = GameData.GameUIStatus.StagePlay;
        FUIManager.enabled=false;

        if(FUIPanelMag != null)
        {
            Destroy(FUIPanelMag);
        }

        FObj = GameObject.Find("UIPanelManager");
        FUIPanelMag = FObj.AddComponent<UIPanelManager>();
        FUIPanelMag.deactivateAllButInitialAtStart=true;


        int vVersion = GameInfo.Instance().Version;
        FStagePlayUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StagePlay",typeof(GameObject));
        FStagePlayUI = (GameObject)Instantiate(FStagePlayUI);
        // Stage ids are 4 play, 5 pause, 6 invest, 7 end, 8 rules, 10 challenge, 11 add item, 12
        // add monster, 13 water rules, 14 harvest rules, 15 completed, 16 store and 17 new
        // completed.
        SetPanel(FStagePlayUI, 4, true, false);

        FStagePauseUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StagePause",typeof(GameObject));
        FStagePauseUI = (GameObject)Instantiate(FStagePauseUI);

        FObj = FStagePauseUI.transform.Find("SP_return").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "PauseReturn";

        FObj = FStagePauseUI.transform.Find("SP_retry").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "PauseRetry";

        FObj = FStagePauseUI.transform.Find("SP_home").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "PauseHome";
        SetPanel(FStagePauseUI, 5, true, false);

        FStageInvestUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageInvest",typeof(GameObject));
        FStageInvestUI = (GameObject)Instantiate(FStageInvestUI);

        // The language index chooses which animation the invest title plays.
        FStageInvestUI.transform.Find("Stage_words").GetComponent<PackedSprite>().PlayAnim(GameInfo.Instance().Language);

        FObj = FStageInvestUI.transform.Find("btn_Store").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke="ClickStore";
        // The invest panel, id 6, is set to deactivate on dismiss. ClickStore and CallAddItem turn
        // this off while they cover it.
        SetPanel(FStageInvestUI, 6, true, false);


        FStageEndUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageEnd",typeof(GameObject));
        FStageEndUI = (GameObject)Instantiate(FStageEndUI);
        SetPanel(FStageEndUI, 7, true, false);

        FStageRulesUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageRules_" + GameInfo.Instance().Language,typeof(GameObject));
        FStageRulesUI = (GameObject)Instantiate(FStageRulesUI);

        FObj = FStageRulesUI.transform.Find("btn_skip").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "RulesNext";

        SetPanel(FStageRulesUI, 8, true, false);

        FStageChallenge = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageChallenge",typeof(GameObject));
        FStageChallenge = (GameObject)Instantiate(FStageChallenge);
        SetPanel(FStageChallenge, 10, true, false);

        FStageAddItem = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageAddItem",typeof(GameObject));
        FStageAddItem = (GameObject)Instantiate(FStageAddItem);

        FObj = FStageAddItem.transform.Find("btn_yes").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "AddItem";
        
        SetPanel(FStageAddItem, 11, true, false);

        FStageAddMonster = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/StageAddMonster",typeof(GameObject));
        FStageAddMonster = (GameObject)Instantiate(FStageAddMonster);

        FObj = FStageAddMonster.transform.Find("btn_yes").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "AddMonster";
        
        SetPanel(FStageAddMonster, 12, true, false);

        FWaterRulesUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/WaterRules",typeof(GameObject));
        FWaterRulesUI = (GameObject)Instantiate(FWaterRulesUI);

        FObj = FWaterRulesUI.transform.Find("btn_skip").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "WRulesNext";
        
        SetPanel(FWaterRulesUI, 13, true, false);

        FHarvestRulesUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/HarvestRules",typeof(GameObject));
        FHarvestRulesUI = (GameObject)Instantiate(FHarvestRulesUI);

        FObj = FHarvestRulesUI.transform.Find("btn_skip").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "HRulesNext";        
        SetPanel(FHarvestRulesUI, 14, true, false);


        FCompletedUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/Completed",typeof(GameObject));
        FCompletedUI = (GameObject)Instantiate(FCompletedUI);

        FObj = FCompletedUI.transform.Find("btn_next").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "CompletedNext";       
        SetPanel(FCompletedUI, 15, true, false);
        
        FStoreUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/Store",typeof(GameObject));
        FStoreUI = (GameObject)Instantiate(FStoreUI);

        FObj = FStoreUI.transform.Find("btn_return").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "StoreReturn";        
        SetPanel(FStoreUI, 16, true, false);

        FNewCompletedUI = (GameObject) Resources.Load("1.Prefabs/GameUI/" + GameData.VersionNameAy[vVersion] + "/NewCompleted",typeof(GameObject));
        FNewCompletedUI = (GameObject)Instantiate(FNewCompletedUI);

        FObj = FNewCompletedUI.transform.Find("btn_next").gameObject;
        FBtn = FObj.GetComponent<UIButton>();
        FBtn.scriptWithMethodToInvoke = this;
        FBtn.methodToInvoke = "CompletedNext";       
        SetPanel(FNewCompletedUI, 17, true, false);

        // The first panel shown depends on the mode chosen before loading: the play HUD for Stage
        // or Hero, the challenge panel otherwise.
        if(FGameKind == GameData.GameKind.Stage || FGameKind == GameData.GameKind.Hero)
        {
            FStagePlayUI.SetActiveRecursively(true);
            FUIPanelMag.initialPanel = FStagePlayUI.GetComponent<UIPanel>();
        }
        else
        {
            // Challenge kinds start with the challenge panel and its GameChallenge child active,
            // so LoadGame can find them when the mode method runs again.
            FStageChallenge.active=true;
            FStageChallenge.transform.Find("GameChallenge").gameObject.active=true;
            FUIPanelMag.initialPanel = FStageChallenge.GetComponent<UIPanel>();
        }

        // Each asset is loaded only while its field is still null, so the loads happen once per
        // run and the assets survive later screen changes.
        if(FRockPM==null)
        {            
            FRockPM = (PhysicMaterial)Resources.Load("5.PhyMaterial/Rock",typeof(PhysicMaterial));
        }

        if(FCropBar == null)
        {
            FCropBar = (GameObject)Resources.Load("1.Prefabs/Scenes/Obj/Bar/CropLifeBar",typeof(GameObject));
        }



        if(FBossMtr == null)
        {
            FBossMtr = (Material)Resources.Load("6.Material/Boss",typeof(Material)); 
        }

        if(FLinePM == null)
        {
            FLinePM = (PhysicMaterial)Resources.Load("5.PhyMaterial/Line2",typeof(PhysicMaterial));
        }

        if(FHCrop == null)
        {
            FHCrop = (GameObject)Resources.Load("1.Prefabs/Scenes/Harvest/HarvestCrop",typeof(GameObject));
        }

        if(FUFOMtr == null)
        {
            
            FUFOMtr = (Material)Resources.Load("6.Material/UFO",typeof(Material));
        }
        // Preloads all six rocks by the index they share with FRockNameAy.
        for(int i = 0 ; i < FRockNameAy.Length;i++)
        {
            if(FRockAy[i] == null)
            {
                FRockAy[i] = (GameObject)Resources.Load("1.Prefabs/Scenes/Obj/Rock/" + FRockNameAy[i],typeof(GameObject));
            }
        }


    }

    /// <summary>
    /// Removes the thirteen stage-set screens. The cached gameplay assets are kept.
    /// </summary>
    public void DelStagePlay()
    {
        Destroy(FStagePlayUI);
        Destroy(FStagePauseUI);
        Destroy(FStageInvestUI);
        Destroy(FStageEndUI);
        Destroy(FStageRulesUI);
        Destroy(FStageChallenge);
        Destroy(FStageAddItem);
        Destroy(FStageAddMonster);
        Destroy(FWaterRulesUI);
        Destroy(FHarvestRulesUI);
        Destroy(FCompletedUI);
        Destroy(FStoreUI);
        Destroy(FNewCompletedUI);
    }


    /// <summary>
    /// Season and stage of -1 and -1 mean Hero mode. Any other pair is a regular stage.
    /// </summary>
    public void Stage(int pSeason ,int pStage)
    {
        
        // Written to GameInfo before branching, because WaitAndPlay reads the pair back to call
        // this method again.
        GameInfo.Instance().SetSelSeason(pSeason);
        GameInfo.Instance().SetSelStage(pStage);

        if(pSeason == -1 && pStage == -1)
        {
            FGameKind = GameData.GameKind.Hero;
        }
        else
        {
            FGameKind = GameData.GameKind.Stage;
        }

        // From the main menu this only records the choice and starts loading. WaitAndPlay calls
        // back here once the stage UI exists and FUIStatus is StagePlay.
        if(FUIStatus == GameData.GameUIStatus.Main)
        {            
            LoadLoading();                 
        }
        else
        {
            if(pSeason == -1 && pStage == -1)
            {
                SetMusic(GameData.ChallengeMusic);
            }
            else
            {
                // pSeason indexes StageMusicNameAy directly, so it must be a valid season index
                // for a regular stage.
                SetMusic(GameData.StageMusicNameAy[pSeason]);
            }
            // Kept active under other panels so the play HUD stays while pause or invest panels
            // are brought in.
            FStagePlayUI.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
            FUIPanelMag.BringIn(4);
            // Play starts only after the play panel is in front.
            GameControl.Instance().GameStart();
        }
    }

    /// <summary>
    /// pKind 0 is the hidden variant started from stage select, and it uses the season's music. Any
    /// other value is the challenge mode, which uses challenge music.
    /// </summary>
    public void StageWatering(int pKind)
    {
        if(pKind==0)
        {
            FGameKind = GameData.GameKind.HideWatering;
        }
        else
        {
            FGameKind = GameData.GameKind.Watering;
        }

        if(FUIStatus == GameData.GameUIStatus.Main)
        {
            LoadLoading();         
        }
        else
        {
            // The hidden variant uses the music of the season stored in GameInfo by the
            // stage-select screens.
            if(pKind==0)
            {
                SetMusic(GameData.StageMusicNameAy[GameInfo.Instance().GetSelSeason()]);
            }
            else
            {
                SetMusic(GameData.ChallengeMusic);
            }
            // Challenge modes switch to panel 10, so the stage play panel is allowed to deactivate
            // when dismissed.
            FStagePlayUI.GetComponent<UIPanel>().deactivateAllOnDismiss = true;
            FUIPanelMag.BringIn(10);
            // The game is loaded but not started here. CallRules(13) shows the rules, and
            // WRulesNext starts the game when they are skipped.
            FStageChallenge.transform.Find("GameChallenge").GetComponent<GameChallenge>().LoadGame();            
            // Set to false so the challenge panel stays active while the rules panel covers it.
            FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
            CallRules(13);
        }
    }

    /// <summary>
    /// Works like StageWatering with the harvest kinds. CallRules(14) shows the harvest rules, and
    /// HRulesNext starts the game.
    /// </summary>
    public void StageHarvest(int pKind)
    {
        if(pKind==0)
        {
            FGameKind = GameData.GameKind.HideHarvest;
        }
        else
        {
            FGameKind = GameData.GameKind.Harvest;
        }

        if(FUIStatus == GameData.GameUIStatus.Main)
        {
            LoadLoading();         
        }
        else
        {
            if(pKind==0)
            {
                SetMusic(GameData.StageMusicNameAy[GameInfo.Instance().GetSelSeason()]);
            }
            else
            {
                SetMusic(GameData.ChallengeMusic);
            }

            FStagePlayUI.GetComponent<UIPanel>().deactivateAllOnDismiss = true;
            FUIPanelMag.BringIn(10);
            FStageChallenge.transform.Find("GameChallenge").GetComponent<GameChallenge>().LoadGame();            
            FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
            CallRules(14);
        }
    }

    /// <summary>
    /// Shows or hides the challenge panel and every child under it.
    /// </summary>
    public void HideStageVisible(bool pBol)
    {
        FStageChallenge.SetActiveRecursively(pBol);
    }


    /// <summary>
    /// Both short overloads keep the challenge panel active behind the end panel and pass -1 for
    /// time and points.
    /// </summary>
    public void GameEnd(int pKind,int pScore)
    {
        FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
        GameEnd(pKind,pScore,-1,-1,false);
    }

    public void GameEnd(int pKind,int pScore,bool pBol)
    {
        FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
        GameEnd(pKind,pScore,-1,-1,pBol);
    }

    /// <summary>
    /// pTime and pPoint are -1 when called through the shorter overloads.
    /// </summary>
    public void GameEnd(int pKind,int pScore,int pTime,int pPoint,bool pBol)
    {
        // Instance() returns this same object, which Awake stored. The end panel is drawn with a
        // far clip of 150.
        Instance().SetCameraFarClip(150);
        FUIPanelMag.BringIn(7);
        // The end panel is brought in before its data is set, so SetEnd fills an already active
        // panel.
        FStageEndUI.GetComponent<StageEnd>().SetEnd(pKind,pScore,pTime,pPoint,pBol);
        // Kinds 0, 10 and 20 play MusicUINameAy[3]. Kinds 1 to 4, 11 and 21 play MusicUINameAy[2].
        // Any other kind leaves the current music playing.
        switch(pKind)
        {
            case 0 :

                SetMusic(GameData.MusicUINameAy[3]);
                break;
            case 1 :

                SetMusic(GameData.MusicUINameAy[2]);
                break;
            case 2 :

                SetMusic(GameData.MusicUINameAy[2]);
                break;             
            case 3 :

                SetMusic(GameData.MusicUINameAy[2]);
                break;  
            case 4 :
                SetMusic(GameData.MusicUINameAy[2]);
                break; 
            case 10 :

                SetMusic(GameData.MusicUINameAy[3]);
                break;                                  
            case 11 :
                SetMusic(GameData.MusicUINameAy[2]);
                break;
           case 20 :

                SetMusic(GameData.MusicUINameAy[3]);
                break;  
            case 21 :

                SetMusic(GameData.MusicUINameAy[2]);
                break;                                 
        }
    }
    
    /// <summary>
    /// During play, Home clears the mode's objects and goes through loading back to the menus. From
    /// the menus, it goes to season select for Stage and hidden modes, and to mode select (9) for
    /// Hero and challenge modes.
    /// </summary>
    public void ClickHome()
    {
        // For example, Hero from the menus brings in mode select, id 9, with UI music 0, while
        // HideHarvest from the menus returns to season select with UI music 1.
        switch(FGameKind)
        {
            case GameData.GameKind.Stage :
                if(FUIStatus == GameData.GameUIStatus.StagePlay)
                {
                    GameControl.Instance().DelAllGameObject();
                    // During play, the mode's objects are deleted and its root panel is hidden
                    // before loading starts. WaitAndPlay then builds the menus and calls back here
                    // with FUIStatus set to Main.
                    FStagePlayUI.SetActiveRecursively(false);
                    LoadLoading();                    
                }
                else
                {
                    FUIPanelMag.BringIn(2);
                    FSelSeasonUI.GetComponent<SelSeason>().SetStart();
                    SetMusic(GameData.MusicUINameAy[1]);
                }
                break;
            case GameData.GameKind.Hero :
                if(FUIStatus == GameData.GameUIStatus.StagePlay)
                {
                    GameControl.Instance().DelAllGameObject();
                    FStagePlayUI.SetActiveRecursively(false);
                    LoadLoading(); 
                }
                else
                {
                    FUIPanelMag.BringIn(9);
                    SetMusic(GameData.MusicUINameAy[0]);
                }

                break;
            case GameData.GameKind.Watering:
                if(FUIStatus == GameData.GameUIStatus.StagePlay)
                {
                    GameChallenge.Instance().DelAllGameObject();
                    FStageChallenge.SetActiveRecursively(false);
                    LoadLoading(); 
                }
                else
                {
                    FUIPanelMag.BringIn(9);
                    SetMusic(GameData.MusicUINameAy[0]);
                }
                break;
            case GameData.GameKind.HideWatering:
                if(FUIStatus == GameData.GameUIStatus.StagePlay)
                {
                    GameChallenge.Instance().DelAllGameObject();
                    FStageChallenge.SetActiveRecursively(false);
                    LoadLoading();
                }
                else
                {
                    FUIPanelMag.BringIn(2);
                    FSelSeasonUI.GetComponent<SelSeason>().SetStart();
                    SetMusic(GameData.MusicUINameAy[1]);
                }
                break;
            case GameData.GameKind.Harvest:
                if(FUIStatus == GameData.GameUIStatus.StagePlay)
                {
                    GameChallenge.Instance().DelAllGameObject();
                    FStageChallenge.SetActiveRecursively(false);
                    LoadLoading(); 
                }
                else
                {
                    FUIPanelMag.BringIn(9);
                    SetMusic(GameData.MusicUINameAy[0]);
                }
                break;
             case GameData.GameKind.HideHarvest:
                if(FUIStatus == GameData.GameUIStatus.StagePlay)
                {
                    GameChallenge.Instance().DelAllGameObject();
                    FStageChallenge.SetActiveRecursively(false);
                    LoadLoading();
                }
                else
                {
                    FUIPanelMag.BringIn(2);
                    FSelSeasonUI.GetComponent<SelSeason>().SetStart();
                    SetMusic(GameData.MusicUINameAy[1]);
                }
                break;               
        }
    }

    /// <summary>
    /// Passes kind, world position and score to the ShowScoreMag child.
    /// </summary>
    public void ShowAddScore(int pKind, Vector3 pPos, int pScore)
    {
        FShowScoreMag.GetComponent<ShowScoreMag>().Show(pKind,pPos,pScore);
    }

    /// <summary>
    /// Looks up AudioMag on every call. SetAudio goes through the same component for one-shot
    /// sounds.
    /// </summary>
    public void SetMusic(String pString)
    {
        FAudioMag.GetComponent<AudioMag>().PlayMusic(pString);
    }

    public void SetAudio(String pString)
    {
        FAudioMag.GetComponent<AudioMag>().PlayAudio(pString);

    }

    /// <summary>
    /// The invest panel is brought in before SetInvestData runs, so its result only decides the
    /// overlay mask.
    /// </summary>
    public void CallInvestUI()
    {
        FUIPanelMag.BringIn(6);
        // The overlay mask is applied only when SetInvestData returns true.
        if(FStageInvestUI.GetComponent<StageInvest>().SetInvestData())
        {
            SetCameraMask(19);
        }
    }

    /// <summary>
    /// The invest panel stays active while the item prompt is up.
    /// </summary>
    public void CallAddItem(int pKind)
    {
        FStageInvestUI.GetComponent<UIPanel>().deactivateAllOnDismiss=false;
        FUIPanelMag.BringIn(11);
        FStageAddItem.GetComponent<StageAddItem>().ShowAddItem(pKind);

        // Mask 20 matches the store, since both are shown over the invest panel.
        SetCameraMask(20);
        SetAudio("0964");
    }

    /// <summary>
    /// The monster prompt takes mask 19. Its Yes button calls AddMonster, which resumes play.
    /// </summary>
    public void CallAddMonster(int pKind)
    {
        FUIPanelMag.BringIn(12);
        FStageAddMonster.GetComponent<StageAddMonster>().ShowAddMonster(pKind);
        SetCameraMask(19);
        SetAudio("0795");
    }

    /// <summary>
    /// Both completion screens ask for a review using the language index to choose the message
    /// text.
    /// </summary>
    public void CallCompleted()
    {
       // Panel 15 uses UI music 4, while NewCallCompleted uses panel 17 with UI music 0. Both pick
       // the review target from the build.
       FUIPanelMag.BringIn(15);

       SetMusic(GameData.MusicUINameAy[4]);
       if(DefineCenter.IsLite())
       {
            EtceteraFacade.AskForReview("FruitHeroes",FEvaluateString[GameInfo.Instance().Language],"com.lorletix.FruitHeroesA_Lite");
       }
       else
       {
           EtceteraFacade.AskForReview("FruitHeroes",FEvaluateString[GameInfo.Instance().Language],"com.lorletix.FruitHeroesA");
       }
    }

    public void NewCallCompleted()
    {
        FUIPanelMag.BringIn(17);
        SetMusic(GameData.MusicUINameAy[0]);
        if(DefineCenter.IsLite())
        {
            EtceteraFacade.AskForReview("FruitHeroes",FEvaluateString[GameInfo.Instance().Language],"com.lorletix.FruitHeroesA_Lite");
        }
        else
        {
            EtceteraFacade.AskForReview("FruitHeroes",FEvaluateString[GameInfo.Instance().Language],"com.lorletix.FruitHeroesA");
        }
    }


    /// <summary>
    /// pKind is a panel id, 13 for watering rules and 14 for harvest rules. The overlay mask is set
    /// before the panel appears.
    /// </summary>
    public void CallRules(int pKind)
    {
        SetCameraMask(19);
        FUIPanelMag.BringIn(pKind);
    }



    /// <summary>
    /// Toggles pause and returns the new state. The time scale in effect before pausing is saved
    /// and restored on resume, rather than forced to 1.
    /// </summary>
    public bool GamePause()
    {
        
        if (!FIsPause)
        {
            BtnAudio();            
            FIsPause = true;
            // For example, if the scale is 2 when pausing, 2 is saved and resuming sets 2 again.
            // PauseHome instead forces 1.
            FTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
            
            // Layer 19 is the overlay camera mask used while a menu covers play. Layer 18 is
            // restored on resume.
            SetCameraMask(19);
            // A kind outside the six listed still freezes time and sets the mask, but no pause
            // panel appears.
            switch(FGameKind)
            {
                case GameData.GameKind.Stage :
                    // Keeps the game panel alive behind the pause panel (id 5) so resuming returns
                    // to the same state.
                    FStagePlayUI.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
                    FUIPanelMag.BringIn(5);
                    break;
                case GameData.GameKind.Hero :
                    FStagePlayUI.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
                    FUIPanelMag.BringIn(5);
                    break;
                case GameData.GameKind.Watering :
                    FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
                    FUIPanelMag.BringIn(5);
                    break;
                case GameData.GameKind.HideWatering :
                    FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
                    FUIPanelMag.BringIn(5);
                    break;
                case GameData.GameKind.Harvest :
                    FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
                    FUIPanelMag.BringIn(5);
                    break;
                case GameData.GameKind.HideHarvest :
                    FStageChallenge.GetComponent<UIPanel>().deactivateAllOnDismiss = false;
                    FUIPanelMag.BringIn(5);
                    break;
            }
        }
        else
        {
            FIsPause = false;  
            Time.timeScale = FTimeScale;

            SetCameraMask(18);
            // Resuming returns to the play panel, id 4, for Stage and Hero, and to the challenge
            // panel, id 10, for the other four kinds.
            switch(FGameKind)
            {
                case GameData.GameKind.Stage :
                    FUIPanelMag.BringIn(4);
                    break;
                case GameData.GameKind.Hero :
                    FUIPanelMag.BringIn(4);
                    break;
                case GameData.GameKind.Watering :
                    FUIPanelMag.BringIn(10);
                    break;
                case GameData.GameKind.HideWatering :
                    FUIPanelMag.BringIn(10);
                    break;
                case GameData.GameKind.Harvest :
                    FUIPanelMag.BringIn(10);
                    break;
                case GameData.GameKind.HideHarvest :
                    FUIPanelMag.BringIn(10);
                    break;
            }            

            
        }   
        // Callers such as PauseRetry get true after a pause and false after a resume.
        return FIsPause;
    }
    
    public GameData.GameKind GetGameKind()
    {
        return FGameKind;
    }
    public UIPanelManager GetUIPanelMag()
    {
        return FUIPanelMag;
    }
    /// <summary>
    /// The common click sound played first by most button handlers.
    /// </summary>
    public void BtnAudio()
    {
        SetAudio("0049");
    }

    /// <summary>
    /// Only one layer is shown by the UI camera at a time. For example, pKind 18 gives mask
    /// 1&lt;&lt;18 = 262144.
    /// </summary>
    public void SetCameraMask(int pKind)
    {
        FUIManager.uiCameras[0].mask = 1<<pKind;        
        // Camera slot 0 of the UIManager is replaced with the main camera after its mask is
        // written.
        FUIManager.ReplaceCamera(0,FCameraObj.GetComponent<Camera>());
    }

    /// <summary>
    /// The int is widened to the camera's float far clip.
    /// </summary>
    public void SetCameraFarClip(int pNum)
    {
        FCameraObj.GetComponent<Camera>().farClipPlane = pNum;
    }

    public ScenesMag GetScenesMag()
    {
        return FScenesMag.GetComponent<ScenesMag>();
    }
   

    /// <summary>
    /// Assigned in Awake and read through Instance(). It is null before any GameManager has woken.
    /// </summary>
    private static GameManager FInstance = null;
    public static GameManager Instance()
    {
        return FInstance;
    }

    /// <summary>
    /// Each asset getter below loads its resource on first use and caches it in its field.
    /// LoadStagePlay fills the same fields up front.
    /// </summary>
    public PhysicMaterial GetRockPM()
    {
       if(FRockPM==null)
       {
            FRockPM = (PhysicMaterial)Resources.Load("5.PhyMaterial/Rock",typeof(PhysicMaterial));        
       }
        return FRockPM;
    }

    public GameObject GetCropBar()
    {
        if(FCropBar == null)
        {
            FCropBar = (GameObject)Resources.Load("1.Prefabs/Scenes/Obj/Bar/CropLifeBar",typeof(GameObject));
        }
        return FCropBar;
    }

    /// <summary>
    /// An index past the end of FRockAy logs and returns the first rock prefab without caching it.
    /// Valid indexes are 0 to 5, matching FRockNameAy.
    /// </summary>
    public GameObject GetRock(int pNum)
    {
        // A negative index is not caught here and fails on the array access.
        if(pNum>=FRockAy.Length)
        {
            Debug.Log("GetRock Error : " + pNum);
            return (GameObject)Resources.Load("1.Prefabs/Scenes/Obj/Rock/" + FRockNameAy[0],typeof(GameObject));
        }
        if(FRockAy[pNum] == null)
        {
            FRockAy[pNum] = (GameObject)Resources.Load("1.Prefabs/Scenes/Obj/Rock/" + FRockNameAy[pNum],typeof(GameObject));
        }
        return FRockAy[pNum];
    }

    public Material GetBossMtr()
    {
        if(FBossMtr == null)
        {
            FBossMtr = (Material)Resources.Load("6.Material/Boss",typeof(Material));
        }
        return FBossMtr;
    }

    public PhysicMaterial GetLinePM()
    {
        if(FLinePM == null)
        {
            FLinePM = (PhysicMaterial)Resources.Load("5.PhyMaterial/Line2",typeof(PhysicMaterial));
        }
        return FLinePM;
    }

    public GameObject GetHCrop()
    {
        if(FHCrop == null)
        {
            FHCrop = (GameObject)Resources.Load("1.Prefabs/Scenes/Harvest/HarvestCrop",typeof(GameObject));
        }
        return FHCrop;
    }

    public Material GetUFOMtr()
    {
        if(FUFOMtr == null)
        {
            
            FUFOMtr = (Material)Resources.Load("6.Material/UFO",typeof(Material));
        }
        return FUFOMtr;
    }

    
}
