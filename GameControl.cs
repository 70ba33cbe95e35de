/*
 * Runs one play session of a farm-defence game in Unity. Awake builds the HUD and helper objects.
 * A stage, boss stage or endless Hero-mode run is then set up from GameInfo and GameData. Each
 * frame, the code spawns ground and flying monsters on timers, turns pointer drags into up to
 * three lines, and ends the game when the crops are gone or no enemies remain. Objects spawned
 * through AddGameObject go into FGameList, so kills, crop damage and cleanup walk that list by
 * tag, while other scripts report deaths, damage and score back through the static Instance().
 * GameStart must come after Awake, because Init uses the title, buttons and effects Awake creates;
 * ReTry and the boss coroutine reuse the same Init and OverGame path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameControl : MonoBehaviour
{
    #region 單位版本圖示名稱陣列
    /// <summary>
    /// Child names under the Hero_Man object whose animation speed HeroAni raises; the Xmas list
    /// replaces this one when DefineCenter.IsXmas() is true.
    /// </summary>
    private string[] FHeroAniNameAy = new string[]{"Hero_LA01", "Hero_LA02", "Hero_LA03", "Hero_LA04", "Hero_LB01", "Hero_LB02", 
                                                   "Hero_LB03", "Hero_LB04", "Hero_Watermelon"};
    private string[] FHeroAniNameAy_Xmas = new string[]{"Hero_Watermelon"};
    /// <summary>
    /// The first half of this list names snowflake groups with four children each, the second half
    /// spot groups with ten children each; HeroAni splits them at Length / 2.
    /// </summary>
    private string[] FHeroAniNameAy_XmasStar = new string[]{"Xmas_SNOWFLAKE_1", "Xmas_SNOWFLAKE_2", "Xmas_SNOWFLAKE_3", 
                                                            "Xmas_SPOT_1", "Xmas_SPOT_2", "Xmas_SPOT_3"};
    private string[] FStageNumNameAy = new string[]{"Num_St_01", "Num_St_02", "Num_St_03"};
    /// <summary>
    /// Indexes 0 and 1 show the target count and 2 and 3 the defeated count, each ones digit first,
    /// in the order SetMonsterNum writes them.
    /// </summary>
    private string[] FDelNumNameAy = new string[]{"Num_M_04", "Num_M_03", "Num_M_02", "Num_M_01"};
    /// <summary>
    /// Ordered ones digit first: index 0 is Num_S_05 and receives the ones digit in SetScoreNum.
    /// </summary>
    private string[] FScoreNumNameAy = new string[]{"Num_S_05", "Num_S_04", "Num_S_03", "Num_S_02", "Num_S_01"};
    /// <summary>
    /// Indexed like the first six FGameLifeAy entries: SetBossFlow plays bubble i only while life
    /// slot i is above zero.
    /// </summary>
    private string[] FNYBubbleNameAy = new string[]{"CNY_bubble06", "CNY_bubble05", "CNY_bubble04", "CNY_bubble03","CNY_bubble02","CNY_bubble01"};
    #endregion

    #region 主場景控制項成員變數
    /// <summary>
    /// Life slots shared by crops, forts and buttons: indexes below GameData.CROP_NUMBER are crop
    /// lives, 6 and 7 are the two forts (AddFort reads pKind + 6), 8 is the shield and 9 the
    /// remaining Hero summons. SetLifeAy replaces the whole array by reference.
    /// </summary>
    private int[] FGameLifeAy = new int[10];              //角色生命陣列
    #endregion

    #region 主畫面目錄成員變數
    private GameObject[] FStageNumAy = new GameObject[3];  //關卡編號陣列
    private GameObject[] FDelMonsterNumAy = new GameObject[4];  //已打倒生物數目陣列
    private GameObject[] FScoreNumAy = new GameObject[5];  //分數陣列
    #endregion

    #region 場景遊戲目錄成員變數
    /// <summary>
    /// Holds the spawned objects: AddGameObject parents and adds them, DelGameObject and
    /// DelAllGameObject destroy them, and kill, damage and crop lookups scan it by tag.
    /// </summary>
    private List<GameObject> FGameList = new List<GameObject>();       //遊戲物件目錄
    #endregion

    #region 場景遊戲地面生物位置成員變數
    /// <summary>
    /// True where a ground monster stands on that position; GetMonsterPosNum hands out only
    /// positions that are false here and enabled in FGameMonsterPos, and DelMonster clears them.
    /// </summary>
    private bool[] FIsHaveMonsterAy = new bool[GameData.MONSTERPOS_NUMBER];  //遊戲地面生物位置陣列
    #endregion

    #region 場景遊戲生物數量成員變數
    /// <summary>
    /// Per-kind counts still to spawn in a stage; ChkMonsterAdd lowers the chosen kind. In Hero
    /// mode SetHeroLv fills it from GameData.HeroMonster, but kinds are drawn from that table
    /// directly and these counts are not read.
    /// </summary>
    private int[] FMonsterNumAy = new int[GameData.MONSTER_NUMBER];        //生物數量陣列
    private int[] FFlyMonsterNumAy = new int[GameData.FLYMONSTER_NUMBER];  //飛行生物數量陣列
    #endregion

    #region 場景遊戲共用變數
    /// <summary>
    /// Scratch value; StageUpdate stores the ground position chosen for a boss helper in it.
    /// </summary>
    private int mValue;           //共用變數
    /// <summary>
    /// Scratch component references reused by the digit and crop methods.
    /// </summary>
    private Number mNum;          //數字
    private Crop mCrop;           //農場
    #endregion

    #region 遊戲主場景成員變數
    private GameObject[] XmasTree = new GameObject[GameData.SEASON_NUMBER]; //聖誕節樹木
    private bool FClickRetry;         //重新開始遊戲
    private bool FIsRules;            //設定規則
    private bool FIsStart;            //遊戲開始
    private int FHeroLv;              //Hero等級
    private int FGameLv;              //遊戲關卡
    private int FGameSeason;          //遊戲季節
    private int FGameScore;           //遊戲成績
    private int FFarmLife;            //農場生命
    /// <summary>
    /// Dragon charges; AddDragon and DragonEnd show the button only while this is above zero, and
    /// ClickDragonBtn spends one.
    /// </summary>
    private int FDragonNum;           //設定DragonNum初值 (2012/12/21蛇年動作)  
    private float FGameTime;          //設定GameTime初值
    private float FRunTime;           //設定FRunTime初值
    /// <summary>
    /// Hero-mode countdown in seconds to the next forced kind-3 ground monster; ChkTimeMonsterAdd
    /// refills it to 25 to 30.
    /// </summary>
    private float FHeroStageTime;     //設定HeroStageTime初值(為了5秒穿插一個怪)
    /// <summary>
    /// Seconds since the last ground spawn; it is reset to 0 only when a spawn succeeds.
    /// </summary>
    private float FMonsterTime;       //遊戲地面生物時間
    private float FFlyMonsterTime;    //遊戲飛行生物時間
    private float FDeltaTime;         //遊戲作業時間
    private GameData.GameStatus FStatus;  //遊戲狀態
    private GameStage.StageData FStageData;    //關卡資料
    private GameStage.StageInfo FStageInfo;    //關卡資訊
    private GameData.GameKind FGameKind;  //遊戲類型
    #endregion

    #region 遊戲主場景目錄成員變數
    private GameObject FTitle;       //標題
    private GameObject FTitle2;
    private GameObject FWalls;       //牆面
    private GameObject FShield;      //護盾
    private GameObject FBar;
    private GameObject FAddTime;
    private GameObject FBossUI;
    private GameObject FBossUI2;
    #endregion

    #region 精靈物件成員變數(將陣列設為靜態無法在面板上設置)
    public GameObject FortPrefab;     //砲塔實體
    public GameObject ShieldPrefab;   //護盾實體
    public GameObject LinePrefab;     //軌跡實體
    public GameObject RockPrefab;     //石頭實體
    public GameObject HeroBtnPrefab;  //HeroBtn實體
    public GameObject DragonBtnPrefab; //DragonBtn實體
    public GameObject WallsPrefab;    //牆面實體
    public GameObject[] TitlePrefabAy; //遊戲畫面一、二實體
    public GameObject[] BoosPrefabAy; 	//BOSS實體
    public GameObject[] MonsterPrefabAy; //生物一~三實體
    public GameObject[] FlyMonsterPrefabAy; //飛行生物一~二實體
    public GameObject[] SCropPrefabAy; //小農作物一~六實體
    public GameObject[] MCropPrefabAy; //大農作物一~六實體
    #endregion

    #region 遊戲場景成員變數
    /// <summary>
    /// Bit mask of usable ground positions: bit i enables FIsHaveMonsterAy[i]. For example 15
    /// enables positions 0 to 3, 48 enables 4 and 5, and 63 enables 0 to 5.
    /// </summary>
    private int FGameMonsterPos;    //遊戲地面生物位置
    /// <summary>
    /// Upper bound on ground monsters alive at once in a stage; 1 on the boss level, where it
    /// covers the boss alone, and -1 in Hero mode, where HeroUpdate does not read it.
    /// </summary>
    private int FGameMaxMonster;    //遊戲地面生物上限
    private int FGameNowMonster;    //遊戲地面生物現有數量
    private int FGameDelMonster;    //遊戲地面生物已消滅數量
    private float FGameAddMonsterTime; //遊戲地面生物間格時間
    #endregion

    #region 場景BOSS出場成員變數
    /// <summary>
    /// FIsAddBoss turns true once the boss is spawned; the helper counters compare how many of each
    /// type have been added against the numbers set by SetBossMos and SetBossFlyMos.
    /// </summary>
    private bool FIsAddBoss;  //是否出現BOSS
    private bool FIsBossMons;  //是否為BOSS添加生物
    private int FBossMonsKind; //BOSS添加生物種類
    private int FBossFlyMonsKind; //BOSS添加飛行生物種類
    private int FBossMonsNum;  //BOSS添加生物數量
    private int FBossMonsNow;  //BOSS現有生物數量
    private int FBossFlyMonsNum; //BOSS添加飛行生物數量
    private int FBossFlyMonsNow; //BOSS現有飛行生物數量
    #endregion

    #region 場景飛行生物成員變數
    private int FGameMaxFlyMonster;          //遊戲飛行生物上限
    /// <summary>
    /// Number of ground kills needed before flying monsters start to appear.
    /// </summary>
    private int FGameAddFlyMonsterStartNum;  //遊戲飛行生物出現編號
    private int FGameNowFlyMonster;          //遊戲飛行生物現有數量
    private int FGameDelFlyMonster;          //遊戲飛行生物已消滅數量
    private float FGameAddFlyMonsterTime;    //遊戲飛行生物間格時間
    #endregion

    #region 遊戲畫面軌跡成員變數
    private bool FIsDrawLine;           //繪製軌跡
    /// <summary>
    /// Lines currently on screen; DrawLine stops adding at 3 and DelLine lowers the count.
    /// </summary>
    private int FNowLineNum;            //現在軌跡數量
    private LineRenderer FPreLine;      //預觀軌跡
    private Vector3 FStartPos;          //起始座標
    private Vector3 FEndPos;            // 結束座標
    #endregion

    #region 遊戲場景農場成員變數
    private int FGameNowCrop;           //遊戲農場現有數量
    #endregion

    #region 場景Hero成員變數
    /// <summary>
    /// Time.timeScale saved when a Hero summon slows time, restored by HeroEnd.
    /// </summary>
    private float FTimeScale;           //遊戲時間速度 (Hero召喚術)
    private bool FUseHero;              //使用Hero 
    /// <summary>
    /// Summon countdown; it is lowered by scaled deltaTime times 1000, so with timeScale at 0.001
    /// the starting 2.8 lasts about 2.8 real seconds.
    /// </summary>
    private float FHeroTime;            //Hero時間 (Hero召喚術)
    private GameObject FHeroBtn;        //Hero按鈕
    private GameObject FHero;           //Hero召喚
    #endregion

    #region 場景Dragon成員變數
    private bool FUseDragon;            //使用Dragon
    private GameObject FDragonBtn;      //Dragon按鈕
    private GameObject FDragon;         //Dragon實體
    #endregion

    #region 場景XmasMan成員變數
    /// <summary>
    /// FXmasNum counts helper appearances in one game and is reset by ResetGame.
    /// </summary>
    private bool FIsXmasMan;            //XmasMan啟動
    private int FXmasNum;               //XmasMan個數
    private GameObject FXmasMan;        //XmasMan出現
    private GameObject FXmasSnow;       //下雪
    #endregion

    #region 遊戲水流特效成員變數
    private GameObject FWaterFlow;       //遊戲水流特效
    #endregion
    
    #region 遊戲場景function

    /// <summary>
    /// Last GameControl whose Awake ran; Instance() returns it so other scripts can report back.
    /// </summary>
    static GameControl FInstance = null;

    //新增BOSS
    bool AddBoss()
    {
        // Picks the boss prefab by the selected season index and a random kind, then spawns the
        // boss as one more ground monster.
        int vKind = 0;
        int vSeaNm = GameInfo.Instance().GetSelSeason();
        
        if (vSeaNm == 4) // 聖誕特例 只有0~3 bosskind
        {
            vKind = Random.Range(0, 4);
        }
        else
        {
            vKind = Random.Range(0, 6);
        }
        
        GameObject vObj = (GameObject)Instantiate(BoosPrefabAy[vSeaNm], BoosPrefabAy[vSeaNm].transform.position, BoosPrefabAy[vSeaNm].transform.rotation);          
        Monster vMons = vObj.GetComponent<Monster>();
        // The season plus 10 is passed as the monster kind, so a boss spawned here reports a kind
        // of 10 or above; KillAllMonster and DelMonster rely on that to tell the boss from
        // helpers.
        vSeaNm = vSeaNm + 10;
        vMons.SetData(vSeaNm, vKind);       
        vMons.Walk();
        AddGameObject(ref vObj);
        // Counting the boss in FGameNowMonster lets StageUpdate detect its death when the count
        // falls below FGameMaxMonster of 1.
        FGameNowMonster++;
        return true;
    }

    //新增遊戲生物
    private bool AddMonster(int pKind, int pPos)
    {
        // Spawns one ground monster of pKind at slot pPos and starts it walking; callers update
        // the counts and FIsHaveMonsterAy themselves.
        GameObject vObj = (GameObject)Instantiate(MonsterPrefabAy[pKind], MonsterPrefabAy[pKind].transform.position, MonsterPrefabAy[pKind].transform.rotation);
        Monster vMons = vObj.GetComponent<Monster>();
        vMons.SetData(pKind, pPos);
        vMons.Walk();

        AddGameObject(ref vObj);

        return true;
    }
    
    //新增飛行生物
    private bool AddFlyMonster(int pKind, int pDir)
    {
        // pDir is 0 or 1 as passed by the callers here; flying counters are left to the caller.
        GameObject vObj = (GameObject)Instantiate(FlyMonsterPrefabAy[pKind], FlyMonsterPrefabAy[pKind].transform.position, FlyMonsterPrefabAy[pKind].transform.rotation);
        FlyMonster vMons = vObj.GetComponent<FlyMonster>();
        vMons.SetData(pKind, pDir);
        vMons.Walk();

        AddGameObject(ref vObj);

        return true;
    }
    
    //新增遊戲農作物
    private bool AddCrop(int pKind, int pLife)
    {
        // A crop with zero or negative life is not spawned and returns false, so StartGame counts
        // only living crops in FGameNowCrop.
        if (pLife > 0)
        {
            // Levels 0 to 5 use the small crop prefabs with version 0; every other level,
            // including -1 in Hero mode, uses the large ones with version 1.
            GameObject vObj = null;
            int vVer = 0;
            //小農作物
            if ((FGameLv >= 0) && (FGameLv < 6))
            {
                vObj = (GameObject)Instantiate(SCropPrefabAy[pKind], SCropPrefabAy[pKind].transform.position, SCropPrefabAy[pKind].transform.rotation);
                vVer = 0;
            }
            //大農作物
            else
            {
                vObj = (GameObject)Instantiate(MCropPrefabAy[pKind], MCropPrefabAy[pKind].transform.position, MCropPrefabAy[pKind].transform.rotation);
                vVer = 1;
            }

            mCrop = vObj.GetComponent<Crop>();
            mCrop.SetData(vVer, pKind, pLife);

            AddGameObject(ref vObj);

            return true;
        }

        return false;
    }
    
    //新增護盾
    private bool AddShield()
    {
        // Spawns the shield only while life slot 8 is positive, and keeps it in FShield so
        // AllCropLifeChange can route damage to it.
        if(FGameLifeAy[8] > 0)
        {
            FShield = (GameObject)Instantiate(ShieldPrefab, ShieldPrefab.transform.position, ShieldPrefab.transform.rotation);
            Shield vShield = FShield.GetComponent<Shield>();
            vShield.SetData(FGameLifeAy[8]);
           
            AddGameObject(ref FShield);

            return true;
        }
        
        return false;
    }
    
    //新增砲塔
    private bool AddFort(int pKind)
    {
        // Fort pKind reads life slot pKind + 6, so StartGame's forts 0 and 1 use slots 6 and 7.
        if (FGameLifeAy[pKind + 6] > 0)
        {
            GameObject vObj = (GameObject)Instantiate(FortPrefab, FortPrefab.transform.position, FortPrefab.transform.rotation);
            Fort vFort = vObj.GetComponent<Fort>();
            vFort.SetData(pKind, FGameLifeAy[pKind + 6], 0);
            vFort.Walk();

            AddGameObject(ref vObj);

            return true;
        }

        return false;
    }
    
    //新增Hero按鈕
    private bool AddHero()
    {
        // Nothing is spawned: the Hero button is only shown or hidden by whether summons remain in
        // slot 9.
        if(FGameLifeAy[9] > 0)
        {
            FHeroBtn.SetActiveRecursively(true);
        }
        else
        {
            FHeroBtn.SetActiveRecursively(false);
        }
        
        return true;
    }
    
    //新增Dragon按鈕 2012/12/21 蛇年動作
    private bool AddDragon()
    {
        if(FDragonNum > 0)
        {
            FDragonBtn.SetActiveRecursively(true);
        }
        else
        {
            FDragonBtn.SetActiveRecursively(false);
        }
        
        return true;
    }
    
    //新增軌跡
    private bool AddLine(float pLength, float pX, float pY, float pX2, float pY2)
    {
        // The new line is parented to this object and tracked in FGameList like other spawns.
        GameObject vObj = (GameObject)Instantiate(LinePrefab);
        vObj.transform.parent = this.transform;
        Line vLine = vObj.GetComponent<Line>();
        vLine.AddLine(pLength, pX, pY, pX2, pY2);

        AddGameObject(ref vObj);

        return true;
    }
    
    //檢查地面生物數量
    private bool ChkHaveMonster()
    {
        // True when any ground position is marked occupied; used with ChkHaveRock to decide that a
        // level has been cleared.
        for (int i = 0; i < FIsHaveMonsterAy.Length; i++)
        {
            if (FIsHaveMonsterAy[i])
            {
                return true;
            }
        }

        return false;
    }
    
    //檢查地面生物加入
    private bool ChkMonsterAdd()
    {
        // A kind with a remaining count and a free enabled position are both needed; on success
        // the slot is marked taken and the spawn timer restarts, on failure nothing changes, so
        // the next frame tries again.
        int vKind = GetMonsterKindNum();
        int vPos = GetMonsterPosNum();

        if ((vKind != -1) && (vPos != -1))
        {
            if (AddMonster(vKind, vPos))
            {
                FGameNowMonster++;
                FMonsterNumAy[vKind]--;
                FIsHaveMonsterAy[vPos] = true;
                FMonsterTime = 0;
                return true;
            }
        }

        return false;
    }
    
    //檢查地面生物間格時間加入
    private bool ChkTimeMonsterAdd(float pDelTime)
    {
        FHeroStageTime -= pDelTime;
        
        // Returns true whenever the countdown has run out, even if no slot was free; HeroUpdate
        // then skips the regular spawn that frame, and the timer stays negative, so the forced
        // spawn is retried next frame. A success sets the next one 25 to 30 seconds away, as
        // Random.Range(0, 6) yields 0 to 5. The forced kind 3 does not touch FMonsterNumAy.
        if(FHeroStageTime < 0) 
        {
            //棕色熊（Kind[3]）
           int vPos = GetMonsterPosNum();

            if (vPos != -1)
            {
                if (AddMonster(3, vPos))
                {
                    FGameNowMonster++;
                    FIsHaveMonsterAy[vPos] = true;
                    FMonsterTime = 0;
                    FHeroStageTime = 25 + Random.Range(0, 6);
                }
            }
            
            return true;
        }
        
        return false;
    }
    
    //檢查飛行生物加入
    private bool ChkFlyMonsterAdd()
    {
        // vDir is always 0 or 1, so only vKind can block the spawn.
        int vKind = GetFlyMonsterKindNum();
        int vDir = Random.Range(0, 2);

        if ((vKind != -1) && (vDir != -1))
        {
            if (AddFlyMonster(vKind, vDir))
            {
                // Kind 1 is not counted toward the flying cap, which matches DelFlyMonster not
                // lowering the count for kind 1.
                if (vKind != 1) { FGameNowFlyMonster++; }
                FFlyMonsterNumAy[vKind]--;
                FFlyMonsterTime = 0;
                return true;
            }
        }

        return false;
    }
    
    //檢查預觀軌跡長度
    private bool ChkLineLength(float pLength)
    {
        if ((pLength > 0) && (pLength <= GameData.MaxLineLength))
        {
            return true;
        }
        return false;
    }
    
    //檢查石頭存在
    private bool ChkHaveRock()
    {
        foreach(GameObject vObj in FGameList)
        {
            if(vObj.tag == "Rock")
            {
                return true;
            }
        }

        return false;
    }
    
    //取得生物Kind
    private int GetMonsterKindNum()
    {
        // In a stage, picks uniformly among the kinds that still have a count left, or -1 when all
        // are used up.
        int vValue = -1;
        int vNum = 0;
        int[] vAy = new int[GameData.MONSTER_NUMBER];
        
        if(FGameKind == GameData.GameKind.Stage)
        {
            for (int i = 0; i < FMonsterNumAy.Length; i++)
            {
                if (FMonsterNumAy[i] > 0)
                {
                    vAy[vNum] = i;
                    vNum += 1;
                }
            }

            if (vNum > 0)
            {
                vValue = vAy[Random.Range(0, vNum)];
            }
        }
        else
        {
            // Hero mode treats each row of GameData.HeroMonster as rising thresholds on a roll of
            // 0 to 99, and the first kind whose threshold exceeds the roll is chosen. With a row
            // of 50, 80, 100, a roll of 30 gives kind 0 and a roll of 60 gives kind 1. If no
            // threshold exceeds the roll, -1 is returned.
            vNum = Random.Range(0, 100);
            for (int i = 0; i < GameData.MONSTER_NUMBER; i++)
            {
                if (vNum < GameData.HeroMonster[FHeroLv, i])
                {
                    return i;
                }
            }
        }

        return vValue;
    }
    
    //取得生物位置
    private int GetMonsterPosNum()
    {
        // Collects the positions that are enabled in the FGameMonsterPos mask and not occupied,
        // then picks one at random; -1 means none is free. For mask 15 with position 1 taken, the
        // candidates are 0, 2 and 3.
        int vValue = -1;
        int vNum = 0;
        int[] vAy = new int[GameData.MONSTERPOS_NUMBER];

        for (int i = 0; i < FIsHaveMonsterAy.Length; i++)
        {
            if (((FGameMonsterPos >> i) & 1) > 0)
            {
                if (FIsHaveMonsterAy[i] == false)
                {
                    vAy[vNum] = i;
                    vNum += 1;
                }
            }
        }

        if (vNum > 0)
        {
            vValue = vAy[Random.Range(0, vNum)];
        }

        return vValue;
    }
    
    //取得飛行生物Kind
    private int GetFlyMonsterKindNum()
    {
        // Stage mode picks uniformly among flying kinds with a count left, like GetMonsterKindNum.
        int vValue = -1;
        int vNum = 0;
        int[] vAy = new int[GameData.FLYMONSTER_NUMBER];

        if(FGameKind == GameData.GameKind.Stage)
        {
            for (int i = 0; i < FFlyMonsterNumAy.Length; i++)
            {
                if (FFlyMonsterNumAy[i] > 0)
                {
                    vAy[vNum] = i;
                    vNum += 1;
                }
            }

            if (vNum > 0)
            {
                vValue = vAy[Random.Range(0, vNum)];
            }
        }
        else 
        {
            // Hero mode rolls 0 to 99 against the rising thresholds of GameData.HeroFlyMonster for
            // the current level.
            vNum = Random.Range(0, 100);
            for (int i = 0; i < GameData.HeroFlyMonster.Length; i++)
            {
                if (vNum < GameData.HeroFlyMonster[FHeroLv, i])
                {
                    // Table column 0 maps to kind 0 and columns 1 to 3 map to kinds 2 to 4, the
                    // same mapping SetHeroLv uses, so kind 1 is never chosen in Hero mode.
                    if(i > 0)
                    {
                        i += 1;
                        return i;
                    }
                    
                    return i;
                }
            }

        }

        return vValue;
    }
    
    //取得新生物
    private int GetNewMonster()
    {
        int i;
        
        // Returns the first of the seven GameData.NewMonsterAy rows that matches the current
        // season and level and that GameInfo has not yet marked as seen, or -1.
        for(i = 0; i < 7; i++)
        {
            if((GameData.NewMonsterAy[i, 0] == FGameSeason) && 
               (GameData.NewMonsterAy[i, 1] == FGameLv) && 
                (GameInfo.Instance().GetNewMonster(i) == false))
            {
                return i;
            }
        }
        return -1;
    }
    
    //取得軌跡長度
    private float GetLineLength(float pX, float pY, float pX2, float pY2)
    {
        // Plain Euclidean distance between the two points.
        float vPowX = Mathf.Pow((pX - pX2), 2.0f);
        float vPowY = Mathf.Pow((pY - pY2), 2.0f);
        return Mathf.Sqrt(vPowX + vPowY);
    }
    
    //繪製軌跡
    private void DrawLine(int pKind, float pX, float pY)
    {
        float vLong = 0;
        // Screen coordinates become world coordinates on the game plane at GameData.GAME_Z.
        Vector3 vPos = Camera.main.ScreenToWorldPoint(new Vector3(pX, pY,0));
        vPos.z = GameData.GAME_Z;

        switch (pKind)
        {
            //按下滑鼠
            case 1:
                // A press starts the preview with both ends at the start point; a second press
                // while drawing is ignored.
                if (FIsDrawLine == false)
                {
                    FIsDrawLine = true;
                    FStartPos = vPos;
                    FPreLine.SetPosition(0, FStartPos);
                    FPreLine.SetPosition(1, FStartPos);
                }
                break;
            
            //放開滑鼠
            case 2:
                if (FIsDrawLine == false)
                {
                    return;
                }

                // A line is kept only while fewer than three exist and both FEndPos.x and
                // FEndPos.y are non-zero. FEndPos is reset to zero after every release and set
                // only by a move, so a press and release without movement adds nothing.
                if ((FNowLineNum < 3) && (FEndPos.x != 0) && (FEndPos.y != 0))
                {
                    vLong = GetLineLength(FStartPos.x, FStartPos.y, FEndPos.x, FEndPos.y);
                    
                    if (AddLine(vLong, FStartPos.x, FStartPos.y, FEndPos.x, FEndPos.y))
                    {
                        FNowLineNum++;
                    }
                }

                // Whatever happened, drawing ends and the preview collapses to the origin.
                FIsDrawLine = false;
                FStartPos = Vector3.zero;
                FEndPos = Vector3.zero;
                FPreLine.SetPosition(0, FStartPos);
                FPreLine.SetPosition(1, FEndPos);
                break;
            
            //移動滑鼠
            case 3:
                if (FIsDrawLine)
                {
                    vLong = GetLineLength(FStartPos.x, FStartPos.y, vPos.x, vPos.y);
                    
                    // The end point is pulled back along the drag direction to
                    // GameData.MaxLineLength. For a start at (0, 0), a pointer at (6, 8) and a
                    // maximum of 5, the length is 10 and the end becomes (3, 4).
                    if(vLong > GameData.MaxLineLength)
                    {
                        vPos.x = FStartPos.x + ((vPos.x - FStartPos.x) * (GameData.MaxLineLength / vLong));
                        vPos.y = FStartPos.y + ((vPos.y - FStartPos.y) * (GameData.MaxLineLength / vLong));
                    }
                    
                    FEndPos = vPos;
                    FPreLine.SetPosition(1, FEndPos);
                }
                break;
        }
    }
    
    //初始化
    private void Init()
    {
        // The game kind has to be read before SetGameLv and ResetGame, which both branch on it.
        FGameKind = GameManager.Instance().GetGameKind();
        SetGameLv();
        ResetGame(1);
        
        if(FGameKind == GameData.GameKind.Stage)
        {
            // Stage levels above 1 open the invest screen instead of starting. A level 0 or 1 game
            // starts right away once FIsStart is set, unless season 1 still needs its rules
            // screen, after which ReadRules can start it.
            if (FGameLv > 1)
            {
                GameManager.Instance().CallInvestUI();
            }
            else
            {                
                if(FIsStart)
                {
                    if((FIsRules == false) && (FGameSeason == 1))
                    {
                        GameManager.Instance().CallRules(8);
                    }
                    else
                    {
                        StartGame();
                        if(FClickRetry)
                        {
                            GameManager.Instance().SetCameraFarClip(300);
                            FClickRetry = false;
                        }
                    }
                }
            }
        }
        else
        {
            // Hero mode sets its spawn tables for level 0, shows the rules and arms the first
            // forced monster 25 to 30 seconds out; StartGame is not called here.
            SetHeroLv();
            GameManager.Instance().CallRules(8);
            
            FTitle2.transform.Find("CM_UI_modes").GetComponent<PackedSprite>().PlayAnim(2);
            FHeroStageTime = 25 + Random.Range(0, 6);
            FAddTime.SetActiveRecursively(false);
        }
    }
    
    //取得遊戲關卡
    private void SetGameLv()
    {
        bool vBol = false;
        int vAck = 0;

        // Reads the current stage from GameInfo and switches the scene only when its season
        // differs from the one held before.
        if(FGameKind == GameData.GameKind.Stage)
        {
            FTitle.SetActiveRecursively(true);
            FTitle2.SetActiveRecursively(false);

            FStageData = GameInfo.Instance().Stage.GetNowStageData();
            FStageInfo = GameInfo.Instance().Stage.GetNowStageInfo();

            //設定場景 這裡會有個判斷要做為切換場景檢查
            if (FGameSeason != FStageData.Season)
            {
                vBol = true;
            }
            FGameSeason = FStageData.Season;
            FGameLv = FStageData.Lv;

            // The score digits are rebound to the HUD that is active for this mode.
            for (int i = 0; i < FScoreNumAy.Length; i++)
            {
                FScoreNumAy[i] = FTitle.transform.Find(FScoreNumNameAy[i]).gameObject;
            }
            
            if (vBol)
            {
                vAck = GameInfo.Instance().GetSelSeason();
                GameManager.Instance().GetScenesMag().SetScene(vAck);
            }
        }
        else
        {
            FTitle.SetActiveRecursively(false);
            FTitle2.SetActiveRecursively(true);
            
            FTitle2.transform.Find("Score").Find("ShowScore").gameObject.SetActiveRecursively(false);
            // Hero mode uses -1 for season and level, which sends ResetGame to its Hero branch and
            // AddCrop to the large crops.
            FGameSeason = -1;
            FGameLv = -1;

            for (int i = 0; i < FScoreNumAy.Length; i++)
            {
                FScoreNumAy[i] = FTitle2.transform.Find("Score").Find(FScoreNumNameAy[i]).gameObject;
            }

            // A random season is chosen and stored in GameInfo, so season-dependent calls such as
            // PlayBossUI and the music use it.
            vAck = Random.Range(0, GameData.SEASON_NUMBER);
            GameInfo.Instance().SetSelSeason(vAck);
            GameManager.Instance().GetScenesMag().SetScene(vAck);
        }
    }
    
    //設定BOSS生物
    private void SetBossMons()
    {
        // Sets the helper kinds for the boss level by season; the counts come later through
        // SetBossMos and SetBossFlyMos, and a kind left at -1 by ResetGame disables that helper
        // type in StageUpdate.
        switch (FGameSeason)
        {
            //春
            case 1:
                FBossMonsKind = 0;
                FBossMonsNum = 2;
            break;

            //夏
            case 2:
                FBossFlyMonsKind = 0;
                FBossMonsNum = 1;
            break;

            //秋
            case 3:
                FBossFlyMonsKind = 2;
                FBossMonsNum = 1;
                break;

            //冬
            case 4:
                FBossFlyMonsKind = 4;
                FBossMonsNum = 1;
                break;

            //年 金雞+棕色熊
            case 5:
                FBossFlyMonsKind = 3;
                FBossMonsKind = 0;
                FBossMonsNum = 2;
                break;
        }
    }
    
    //重設遊戲
    private void ResetGame(int pKind)
    {
        // REGAME keeps StageUpdate and HeroUpdate idle until StartGame sets START.
        FStatus = GameData.GameStatus.REGAME;

        switch (pKind)
        {
            //重設遊戲
            case 1:
                // Kind 1 reloads the life slots, kind 2 keeps them.
                SetGameLife();
                break;
            
            //靜候主選單
            case 2:
                break;
        }

        for (int i = 0; i < FIsHaveMonsterAy.Length; i++)
        {
            FIsHaveMonsterAy[i] = false;
        }

        FGameTime = 0;
        FFarmLife = 0; //farm life
        FGameScore = 0;
        FNowLineNum = 0;
        FMonsterTime = 0;
        FFlyMonsterTime = 0;
        FGameNowMonster = 0;
        FGameDelMonster = 0;
        FGameNowFlyMonster = 0;
        FGameDelFlyMonster = 0;
        FIsAddBoss = false;
        FIsBossMons = false;
        FBossMonsKind = -1;
        FBossFlyMonsKind = -1;
        FBossMonsNum = 0;
        FBossMonsNow = 0;
        FBossFlyMonsNum = 0;
        FBossFlyMonsNow = 0;
        FUseHero = false;
        FUseDragon = false;

        FHeroBtn.SetActiveRecursively(false);
        FHero.SetActiveRecursively(false);
        FDragonBtn.SetActiveRecursively(false);
        FDragon.GetComponent<NYDragon>().ClearParticles();
        FDragon.SetActiveRecursively(false);
        FWaterFlow.SetActiveRecursively(false);
        FBossUI.SetActiveRecursively(false);
        FBossUI2.SetActiveRecursively(false);

        // In the Christmas build only the tree of the selected season stays active, and snow shows
        // only for season 3.
        if(DefineCenter.IsXmas() == true)
        {
            FIsXmasMan = false;
            FXmasNum = 0;
            FXmasMan.SetActiveRecursively(false);
            for (int i = 0; i < XmasTree.Length; i++) 
            {
                XmasTree[i].active = false;
                if(i == GameInfo.Instance().GetSelSeason())
                {
                    XmasTree[i].active = true;
                }
            }

            FXmasSnow.SetActiveRecursively(false);
            if(GameInfo.Instance().GetSelSeason() == 3)
            {
                FXmasSnow.SetActiveRecursively(true);
            }
       }

        // Three setups follow: an ordinary level reads its limits and counts from the stage data,
        // the boss level allows a single ground monster and no regular spawns, and anything else,
        // which is Hero mode, gets open-ended settings.
        if (FGameLv >= 0 && FGameLv < GameData.STAGE_NUMBER)
        {
            // PosKind n enables the first n ground positions: for 4, 2^4 - 1 = 15 sets bits 0 to
            // 3.
            FGameMonsterPos = (int)Mathf.Pow(2, FStageData.PosKind) - 1;
            FGameAddMonsterTime = FStageData.AddMonsterTime;
            FGameMaxMonster = FStageData.MaxMonster;

            FGameMaxFlyMonster = FStageData.MaxFlyMonster;
            FGameAddFlyMonsterStartNum = FStageData.AddFlyMonster1;
            FGameAddFlyMonsterTime = FStageData.AddFlyMonster2;

            for (int i = 0; i < FMonsterNumAy.Length; i++)
            {
                FMonsterNumAy[i] = FStageData.MonsterAy[i];
            }

            for (int i = 0; i < FFlyMonsterNumAy.Length; i++)
            {
                // Flying counts start at index 3 of the stage's MonsterAy, after the ground kinds.
                FFlyMonsterNumAy[i] = FStageData.MonsterAy[i + 3];
            }
            
            GameManager.Instance().GetScenesMag().SetSceneBack(FStageData.PosKind - 2);
            
            SetStageNum();
            SetMonsterNum(0, FStageData.MonsterNum);
            SetScoreNum(FGameScore);
        }
        else if(FGameLv == GameData.STAGE_NUMBER)
        {
            if(FGameSeason == 5)
            {
                // Season 5 limits the boss level to positions 4 and 5 (the bits of 48); other
                // seasons enable positions 0 to 5 (63).
                FGameMonsterPos = 48;
            }
            else
            {
                FGameMonsterPos = 63;
            }
            FGameAddMonsterTime = 0;
            FGameMaxMonster = 1;

            FGameMaxFlyMonster = 0;
            FGameAddFlyMonsterStartNum = 0;
            FGameAddFlyMonsterTime = 0;

            for (int i = 0; i < FMonsterNumAy.Length; i++)
            {
                FMonsterNumAy[i] = 0;
            }

            for (int i = 0; i < FFlyMonsterNumAy.Length; i++)
            {
                FFlyMonsterNumAy[i] = 0;
            }

            GameManager.Instance().GetScenesMag().SetSceneBack(4);

            SetBossMons();
            SetStageNum();
            SetMonsterNum(0, FGameMaxMonster);
            SetScoreNum(FGameScore);
        }
        else
        {
            // Hero mode starts at level 0 with the full run time from GameData.HIDESTAGE_TIME[1];
            // the spawn intervals and the kill count set here are overwritten by SetHeroLv, which
            // Init calls next.
            FHeroLv = 0;    //Hero Time
            FRunTime = GameData.HIDESTAGE_TIME[1];
            FGameMonsterPos = 63;
            FGameAddMonsterTime = 2;
            FGameMaxMonster = -1;

            FGameMaxFlyMonster = -1;
            FGameAddFlyMonsterStartNum = 10;
            FGameAddFlyMonsterTime = 5;

            for (int i = 0; i < FMonsterNumAy.Length; i++)
            {
                FMonsterNumAy[i] = 0;
            }

            for (int i = 0; i < FFlyMonsterNumAy.Length; i++)
            {
                FFlyMonsterNumAy[i] = 0;
            }
            
            GameManager.Instance().GetScenesMag().SetSceneBack(4);
            
            SetScoreNum(FGameScore);
        }
    }

    //開始遊戲
    private void StartGame()
    {
        // Crops with positive life are spawned and counted. FFarmLife sums all crop lives, zero
        // ones included, and the public SetGameLife later moves it by each change.
        FGameNowCrop = 0;

        for (int i = 0; i < GameData.CROP_NUMBER; i++)
        {
            if (AddCrop(i, FGameLifeAy[i]))
            {
                FGameNowCrop++;
            }
            FFarmLife += FGameLifeAy[i]; //farm life
        }

        AddShield();
        AddFort(0);  //armor 由右砲塔
        AddFort(1);  //armor 由左砲塔
        AddHero();
        AddDragon();
        // START is what lets the per-frame game logic run.
        FStatus = GameData.GameStatus.START;
    }
    
    //設定遊戲生命
    private void SetGameLife()
    {
        // A stage level above 1 restores saved lives and Dragon charges when the stage info is
        // marked saved; otherwise, and in Hero mode, lives come from GameData.StartLifeAy and
        // charges start at 0.
        if(FGameKind == GameData.GameKind.Stage)
        {
            if(FGameLv > 1)
            {
                if(FStageInfo.IsSave)
                {
                    for (int i = 0; i < FGameLifeAy.Length; i++ )
                    {
                         FGameLifeAy[i] = FStageInfo.GameLifeAy[i];
                    }
                    FDragonNum = FStageInfo.DragonNum;
                }
                else
                {
                    for(int i = 0 ; i < FGameLifeAy.Length; i++)
                    {
                        FGameLifeAy[i] = GameData.StartLifeAy[i];
                    }
                    FDragonNum = 0;
                }
            }
            else
            {
                for(int i = 0 ; i < FGameLifeAy.Length; i++)
                {
                    FGameLifeAy[i] = GameData.StartLifeAy[i];
                }
                FDragonNum = 0;
            }
             // Stage mode also loads the stored points, which OverGame decodes and updates on a
             // finish.
             GameInfo.Instance().SetGamePoints(FStageInfo.GamePoints);
        }
        else
        {
            for (int i = 0; i < FGameLifeAy.Length; i++)
            {
                FGameLifeAy[i] = GameData.StartLifeAy[i];
            }
            FDragonNum = 0;
           
        }       
    }
    
    //遊戲結束
    private void OverGame(int pKind)
    {
        // pKind 0 is a loss, passed when no crop is left, and 1 a finish. Hero mode reports both
        // with codes 20 and 21 and saves the score as a challenge result.
        int vValue = 0;
        int vCode = 0;
        if (FGameKind == GameData.GameKind.Hero)
        {
            switch (pKind)
            {
                case 0:
                    GameManager.Instance().GameEnd(pKind + 20, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster + FGameDelFlyMonster, false);
                    break;
                case 1:
                    GameManager.Instance().GameEnd(pKind + 20, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster + FGameDelFlyMonster, false);
                    break;
            }
            GameInfo.Instance().Stage.SaveChallengeStage(0, FGameScore);
        }
        else
        {
            // The stored points are decoded, raised by this game's ground kills and capped at 999.
            vCode = GameInfo.Instance().Stage.DecodeValue(GameInfo.Instance().GetGamePoints());
            vCode += FGameDelMonster;
            if (vCode > 999)
            {
                vCode = 999;
            }

            // A finished stage earns a time bonus of TimeScore minus elapsed seconds times
            // DelTimeScore, added only when positive. With TimeScore 500, DelTimeScore 2 and 100
            // seconds the bonus is 300; after 250 seconds it is nothing.
            if (pKind != 0)
            {
                vValue = Mathf.RoundToInt(FStageData.TimeScore - (FGameTime * FStageData.DelTimeScore));
                if (vValue > 0)
                {
                    FGameScore += vValue;
                }
            }
            switch (pKind)
            {
                case 0:
                    GameManager.Instance().GameEnd(pKind, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster, false);
                    GameSocia.Instance().ChkSociaAchievement();
                    break;
                case 1:
                    // Only an ordinary level writes the updated points back; the boss level
                    // reports code 3 for season 4, 4 for season 5 and 2 otherwise. Both save
                    // progress, while a loss saves nothing.
                    if (FGameLv < GameData.STAGE_NUMBER)
                    {
                        vCode = GameInfo.Instance().Stage.EncodeValue(vCode);
                        GameInfo.Instance().SetGamePoints(vCode);
                        GameManager.Instance().GameEnd(pKind, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster, false);
                    }
                    else
                    {
                        if (FGameSeason == 4)
                        {
                            GameManager.Instance().GameEnd(3, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster, false);
                        }
                        else if (FGameSeason == 5)
                        {
                            GameManager.Instance().GameEnd(4, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster, false);
                        }
                        else
                        {
                            GameManager.Instance().GameEnd(2, FGameScore, (int)Mathf.Round(FGameTime), FGameDelMonster, false);
                        }
                    }
                    SaveData();
                    break;
            }
        }
        
        // Setting END and clearing the spawned objects also resets season, level and time scale
        // through DelAllGameObject.
        FStatus = GameData.GameStatus.END;
        DelAllGameObject();
    }
    
    //存檔
    private void SaveData()
    {
        int vSea = GameInfo.Instance().GetSelSeason();
        int vStage = GameInfo.Instance().GetSelStage();
        // The stage info key combines season and stage. For example, season 2 and stage 3 give 23.
        int vCode = (vSea * GameData.STAGE_NUMBER) + vStage;

        // The score and rounded time are saved for each finished stage; lives, points and Dragon
        // charges only for ordinary levels, so SetGameLife can restore them later.
        GameInfo.Instance().Stage.SaveStageData(vSea, vStage, FGameScore, (int)Mathf.Round(FGameTime));

        if (FGameLv < GameData.STAGE_NUMBER)
        {
            GameInfo.Instance().Stage.SaveStageInfo(vCode, GameInfo.Instance().GetGamePoints(), FGameLifeAy, FDragonNum);
        }

        GameInfo.Instance().Stage.BuyPoint = GameInfo.Instance().GetGameBuyPoints();
        GameInfo.Instance().Save(0);
    }
    
    //設定遊戲數字
    //設定關卡編號
    private void SetStageNum()
    {
        // Digit 0 shows the season and digit 1 the level, or 1 on the boss level; digit 2 is
        // shown, as 0, only on the boss level.
        for (int i = 0; i < FStageNumAy.Length; i++)
        {
            mNum = FStageNumAy[i].GetComponent<Number>();

            switch (i)
            {
                case 0:
                    mNum.SetNumber(FGameSeason);
                    break;

                case 1:
                    //Boss出來之前題目號碼永遠都是'1'
                    if (FGameLv == GameData.STAGE_NUMBER)
                    {
                        mNum.SetNumber(1);
                    }
                    else
                    {
                        mNum.SetNumber(FGameLv);
                    }
                    break;

                case 2:
                    if (FGameLv == GameData.STAGE_NUMBER)
                    {
                        mNum.gameObject.active = true;
                        mNum.SetNumber(0);
                    }
                    else
                    {
                        mNum.gameObject.active = false;
                    }
                    break;
            }
        }
    }
    
    //設定已打倒生物數目
    private void SetMonsterNum(int pNow, int pAll)
    {
        int vNum;
        
        // Each value fills two digit objects, ones first; a negative value leaves its digits
        // untouched, so DelMonster passes -1 to update only the defeated count. For 37 the ones
        // object shows 7 and the tens object 3; values above 99 keep only their last two digits.
        if(pAll >= 0)
        {
            for (int i = 0; i < 2; i++)
            {
                vNum = pAll % 10;
                mNum = FDelMonsterNumAy[i].GetComponent<Number>();
                mNum.SetNumber(vNum);
                pAll = pAll / 10;
            }
        }
            
        if(pNow >= 0)
        {
            for (int i = 0; i < 2; i++)
            {
                vNum = pNow % 10;
                mNum = FDelMonsterNumAy[i + 2].GetComponent<Number>();
                mNum.SetNumber(vNum);
                pNow = pNow / 10;
            }
        }
    }
    
    //設定分數
    private void SetScoreNum(int pGameScore)
    {
        int vNum;
        // Writes five digits, ones first: 12345 gives 5, 4, 3, 2, 1 in FScoreNumAy order, and
        // higher scores show only their last five digits.
        for (int i = 0; i < FScoreNumAy.Length; i++)
        {
            vNum = pGameScore % 10;
            mNum = FScoreNumAy[i].GetComponent<Number>();
            mNum.SetNumber(vNum);
            pGameScore = pGameScore / 10;
        }
    }
    
    //按下Hero按鈕
    private void ClickHeroBtn()
    {
        // A summon is refused while either the Hero or the Dragon is active.
        if((FUseHero) || (FUseDragon))
        {
            return;
        }

        GameInfo.Instance().FIsUseHeroNum ++;
        
        FUseHero = true;
        FHeroBtn.SetActiveRecursively(false);
        FTimeScale = Time.timeScale;
        // Time is slowed to 0.001; HeroAni sets the summon animations to speed 1000 so they play
        // at normal pace, and FHeroTime is counted down with deltaTime times 1000 for the same
        // reason.
        Time.timeScale = 0.001f;
        FHero.SetActiveRecursively(FUseHero);
        FHeroTime = 2.8f;
        HeroAni();
        GameManager.Instance().SetMusic("6026");
    }
    
    //執行Hero動畫
    private void HeroAni()
    {
        string vValue;
        string[] vAy;
        GameObject vObj;
        GameObject vParent = FHero.transform.Find("Hero_Man").gameObject;
        Animation vAni = vParent.GetComponent<Animation>();
        foreach(AnimationState vAs in vAni)
        {
            vAs.speed = 1000f;
        }
        
        //單位
        if (DefineCenter.IsXmas())
        {
            vAy = FHeroAniNameAy_Xmas;
        }
        else
        {
            vAy = FHeroAniNameAy;
        }

        for(int i = 0; i < vAy.Length; i++)
        {
            vObj = vParent.transform.Find(vAy[i]).gameObject;
            vAni = vObj.GetComponent<Animation>();
            foreach(AnimationState vAs in vAni)
            {
                vAs.speed = 1000f;
            }
        }
        
        if (DefineCenter.IsXmas())
        {
            // Snowflake groups in the first half of FHeroAniNameAy_XmasStar each hold
            // Xmas_snowflake01 to 04; spot groups hold Xmas_spot01 to Xmas_spot10, and the tenth
            // name is built without the leading zero.
            for(int j = 0; j < FHeroAniNameAy_XmasStar.Length; j++)
            {
                //雪花
                if (j < FHeroAniNameAy_XmasStar.Length / 2)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        vValue = "Xmas_snowflake0" + i;
                        vObj = FHero.transform.Find(FHeroAniNameAy_XmasStar[j]).transform.FindChild(vValue).gameObject;
                        vAni = vObj.GetComponent<Animation>();
                        foreach (AnimationState vAs in vAni)
                        {
                            vAs.speed = 1000f;
                        }
                    }
                }
                //光點
                else
                {
                    for (int i = 1; i <= 10; i++)
                    {
                        if (i == 10)
                        {
                            vValue = "Xmas_spot10";
                        }
                        else
                        {
                            vValue = "Xmas_spot0" + i;
                        }
                        vObj = FHero.transform.Find(FHeroAniNameAy_XmasStar[j]).transform.FindChild(vValue).gameObject;
                        vAni = vObj.GetComponent<Animation>();
                        foreach (AnimationState vAs in vAni)
                        {
                            vAs.speed = 1000f;
                        }
                    }
                }
            }
        }
    }
    
    //動畫停止 Hero過了時間後結束
    private void HeroEnd()
    {
        // The summon ends by hitting every ground and flying monster with power 6 while the status
        // is still START, restoring the saved time scale and spending one summon from slot 9; the
        // button returns only if summons remain.
        FUseHero = false;

        KillAllMonster(6);
        FHero.SetActiveRecursively(FUseHero);
        Time.timeScale = FTimeScale;
        FGameLifeAy[9] -= 1;
        if(FGameLifeAy[9] > 0)
        {
            FHeroBtn.SetActiveRecursively(true);
        }

        // Music goes back to the season track, or to the boss track on the boss level.
        if (FGameLv != GameData.STAGE_NUMBER)
        {
            GameManager.Instance().SetMusic(GameData.StageMusicNameAy[GameInfo.Instance().GetSelSeason()]);
        }
        else
        {
            GameManager.Instance().SetMusic(GameData.BossMusic);
        }
    }
    
    //是否可以啟用XmasMan
    private bool UseXmasMan()
    {
        // Random.Range(0, 10) gives 0 to 9; even values refuse, so the Christmas helper starts
        // half the time.
        int vNum = Random.Range(0, 10);
        if(vNum % 2 == 0)
        {
            return false;
        }
        
        FIsXmasMan = true;
        FXmasMan.GetComponent<XmasMan>().Walk();

        return true;
    }

    //關閉XmasMan
    public void XmasManEnd()
    {
        // When the helper leaves, AllCropLifeChange(-1) passes -1 to every crop through the branch
        // that skips the damage-state checks.
        FIsXmasMan = false;
        FXmasMan.SetActiveRecursively(FIsXmasMan);
        AllCropLifeChange(-1);
    }

    //按下Dragon按鈕
    private void ClickDragonBtn()
    {
        if ((FUseDragon) || (FUseHero))
        {
            return;
        }

        GameInfo.Instance().FIsUseDragonNum ++;

        FUseDragon = true;
        // FDragonNum is the Dragon charge count. It is saved with the stage info and restored by
        // SetGameLife, so the charge is spent here, before a win during the flight saves it.
        FDragonNum -= 1;
        FDragonBtn.SetActiveRecursively(false);
        FDragon.SetActiveRecursively(true);
        FDragon.GetComponent<NYDragon>().Walk();
    }

    //動畫停止 Dragon過了時間後結束
    public void DragonEnd()
    {
        // Mirrors HeroEnd for flying monsters only: power 6 against each flyer, particles cleared,
        // and the button returns while charges remain.
        FUseDragon = false;
        KillAllFlyMonster(6);
        FDragon.GetComponent<NYDragon>().ClearParticles();
        FDragon.SetActiveRecursively(false);
        if (FDragonNum > 0)
        {
            FDragonBtn.SetActiveRecursively(true);
        }
    }
    
    //觸碰事件
    private void TouchEvent()
    {
		// On phones only a single touch draws, and the position is read from Input.mousePosition
		// in both branches.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			if(Input.touchCount != 1)
			{
				return;
			}
			
			//按下
			if (FIsDrawLine == false && (Input.touches[0].phase == TouchPhase.Began))
			{
				DrawLine(1, Input.mousePosition.x, Input.mousePosition.y);
			}
			//移動
			else if (Input.touches[0].phase == TouchPhase.Moved)
			{
				DrawLine(3, Input.mousePosition.x, Input.mousePosition.y);
			}
			//放開
			else if(Input.touches[0].phase == TouchPhase.Ended)
			{
				DrawLine(2, Input.mousePosition.x, Input.mousePosition.y);
			}
		}
		else
		{
			// Elsewhere the mouse event saved by OnGUI drives the same three DrawLine phases.
			if(e != null)
			{
				//按下
				if (FIsDrawLine == false && e.type == EventType.MouseDown)
				{
					DrawLine(1, Input.mousePosition.x, Input.mousePosition.y);
				}
				//移動
				else if (e.type == EventType.MouseDrag)
				{
					DrawLine(3, Input.mousePosition.x, Input.mousePosition.y);
				}
				//放開
				else if (e.type == EventType.MouseUp)
				{
					DrawLine(2, Input.mousePosition.x, Input.mousePosition.y);
				}
			}
		}
    }
    
    //場景遊戲模式
    private void StageUpdate()
    {
        //關卡一中表現Hero模式
        if (FUseHero)
        {
            // While a summon runs, only the countdown advances and the rest of the frame is
            // skipped.
            FHeroTime -= Time.deltaTime * 1000;
			if (FHeroTime <= 0.0f)
            {
                HeroEnd();
            }
            return;
        }

        //一般遊戲模式
        if ((FStatus == GameData.GameStatus.REGAME) || (FStatus == GameData.GameStatus.END))
        {
            return;
        }
        
        // FGameTime counts only frames in which play is active; it feeds the time bonus and the
        // reported time.
        FDeltaTime = Time.deltaTime;
        FGameTime += FDeltaTime;
        
        //檢查遊戲農場
        if (FGameNowCrop == 0)
        {
            // With no crops left the stage is lost.
            OverGame(0);
            return;
        }
        
        TouchEvent();
        
        //普通遊戲
        if (FGameLv != GameData.STAGE_NUMBER)
        {
            // FMonsterTime grows until it passes the interval, then a spawn is tried each frame
            // until one succeeds. If the spawn fails and no ground monster or rock is left, the
            // level is finished. This check runs only while fewer than the maximum are alive.
            if(FGameNowMonster < FGameMaxMonster)
            {
                if(FMonsterTime > FGameAddMonsterTime)
                {
                    if ((ChkMonsterAdd() == false) && (ChkHaveMonster() == false) && (ChkHaveRock() == false))
                    {
                        OverGame(1);
                        return;
                    }
                }
                else
                {
                    FMonsterTime += FDeltaTime;
                }
            }

            //飛行生物
            if ((FGameMaxFlyMonster > 0) && 
                (FGameDelFlyMonster < FStageData.FlyMonsterNum) && 
                (FGameDelMonster >= FGameAddFlyMonsterStartNum) &&
                (FGameMaxFlyMonster > FGameNowFlyMonster))
            {
                // Flying monsters need a positive cap, fewer flyer kills than the stage's
                // FlyMonsterNum, enough ground kills and room under the cap.
                if (FFlyMonsterTime > FGameAddFlyMonsterTime)
                {
                    ChkFlyMonsterAdd();
                }
                else
                {
                    FFlyMonsterTime += FDeltaTime;
                }
            }
        }
        //BOSS
        else
        {
            //BOSS出場
            if (FIsAddBoss == false)
            {
                // The first boss-level frame starts the intro; BossShow sets REGAME at once, so
                // later frames return early until the boss is on the field.
                StartCoroutine(BossShow(1.2f));
                return;
            }

            //BOSS已被打倒
            if (FGameNowMonster < FGameMaxMonster)
            {
                // The count falling below the maximum of 1 means the boss died; BossShow(2) clears
                // the field and finishes the stage.
                StartCoroutine(BossShow(2));
                return;
            }

            // Helpers are added only after SetBossMos or SetBossFlyMos turned FIsBossMons on, one
            // of each type per frame until FBossMonsNow or FBossFlyMonsNow reaches its number; a
            // ground helper also needs a free position.
            if (FIsBossMons)
            {
                if ((FBossMonsKind >= 0) && (FBossMonsNow < FBossMonsNum))
                {
                    mValue = GetMonsterPosNum();
                    if (mValue >= 0)
                    {
                        FBossMonsNow++;
                        FIsHaveMonsterAy[mValue] = true;
                        AddMonster(FBossMonsKind, mValue);
                    }
                }

                if ((FBossFlyMonsKind >= 0) && (FBossFlyMonsNow < FBossFlyMonsNum))
                {
                    FBossFlyMonsNow++;
                    AddFlyMonster(FBossFlyMonsKind, Random.Range(0, 2));
                }
            }
        }
    }
    
    //Hero 遊戲模式
    private void HeroUpdate()
    {
        // As in StageUpdate, the Hero summon counts down and ends here, skipping the normal update.
        if (FUseHero)
        {
            FHeroTime -= Time.deltaTime * 1000;
            if (FHeroTime <= 0.0f)
            {
                HeroEnd();
            }
            return;
        }

        if((FStatus == GameData.GameStatus.REGAME) || (FStatus == GameData.GameStatus.END))
        {
            return;
        }
            
        FDeltaTime = Time.deltaTime;
        FGameTime += FDeltaTime;
        
        //檢查遊戲農場
        if (FGameNowCrop == 0)
        {
            OverGame(0);
            return;
        }
        
        // The run clock drains by scaled time, and AddHeroTime can extend it; when LifeBar.SetLife
        // returns true the run is over and reported as a finish.
        FRunTime -= FDeltaTime;
        if (FBar.GetComponent<LifeBar>().SetLife(FRunTime / GameData.HIDESTAGE_TIME[1]))
        {
            OverGame(1);
            return;
        }
        
        TouchEvent();
            
        // The Hero level rises when ground kills exceed (level + 1) * 10, stopping at 9: level 0
        // moves to 1 at 11 kills, level 1 to 2 at 21.
        if (((FGameDelMonster > ((FHeroLv + 1) * 10)) && (FHeroLv < 9)))
        {
            FHeroLv++;
            SetHeroLv();
        }
        
        //地面生物
        if (ChkTimeMonsterAdd(FDeltaTime) == false)
        {
            // The regular ground spawn runs only on frames where ChkTimeMonsterAdd returned false,
            // with the same clear check that ends the run if nothing can spawn and the field is
            // empty.
            if(FMonsterTime > FGameAddMonsterTime)
            {
                if ((ChkMonsterAdd() == false) && (ChkHaveMonster() == false) && (ChkHaveRock() == false))
                {
                    OverGame(1);
                    return;
                }
            }
            else
            {
                FMonsterTime += FDeltaTime;
            }
        }
        
        //飛行生物
        if ((FGameDelMonster >= FGameAddFlyMonsterStartNum) && (FGameNowFlyMonster <= 5))
        {
            // Flyers start after FGameAddFlyMonsterStartNum ground kills and keep coming while at
            // most 5 are counted, so up to 6 can be counted at once.
            if (FFlyMonsterTime > FGameAddFlyMonsterTime)
            {
                ChkFlyMonsterAdd();
            }
            else
            {
                FFlyMonsterTime += FDeltaTime;
            }
        }
    }
    
    //設定Hero等級
    private void SetHeroLv()
    {
        // Clamps to 9, the last level SetHeroLv reads from the tables.
        if(FHeroLv >= 10)
        {
            FHeroLv = 9;
        }
        
        // These are int divisions stored in floats: the ground interval is 2 at level 0, 1 at
        // levels 1 to 5 and 0 from level 6, and the flying interval falls from 6 at level 0 to 1
        // at level 9.
        FGameAddMonsterTime = (10 - FHeroLv) / 5;
        FGameAddFlyMonsterStartNum = 20;
        FGameAddFlyMonsterTime = (12 - FHeroLv) / 2;
        
        FMonsterNumAy[0] = GameData.HeroMonster[FHeroLv, 0];
        FMonsterNumAy[1] = GameData.HeroMonster[FHeroLv, 1];
        FMonsterNumAy[2] = GameData.HeroMonster[FHeroLv, 2];

        // Flying table columns 0 to 3 go to kinds 0, 2, 3 and 4; kind 1 gets no count in Hero
        // mode.
        FFlyMonsterNumAy[0] = GameData.HeroFlyMonster[FHeroLv, 0];
        FFlyMonsterNumAy[2] = GameData.HeroFlyMonster[FHeroLv, 1];
        FFlyMonsterNumAy[3] = GameData.HeroFlyMonster[FHeroLv, 2];
        FFlyMonsterNumAy[4] = GameData.HeroFlyMonster[FHeroLv, 3];
    }
    
    //遊戲BOSS的UI出現
    private void PlayBossUI()
    {
        int vSeason = GameInfo.Instance().GetSelSeason();
        GameManager.Instance().SetCameraMask(19);
        
        // Selected seasons 0 to 3 play their own banner animation; later seasons use the second
        // banner.
        if(vSeason < 4)
        {
            FBossUI.SetActiveRecursively(true);
            FBossUI.transform.Find("Scene_BossUI").GetComponent<PackedSprite>().PlayAnim(vSeason);
        }
        else
        {
            FBossUI2.SetActiveRecursively(true);
            FBossUI2.transform.Find("Scene_BossUI").GetComponent<PackedSprite>().PlayAnim(0);
        }
    }
    #endregion

    #region Unity function
    void Awake() 
    {
        // Awake builds what the rest of the class uses without checks: both HUD variants, the
        // preview line, walls, buttons, the summon, holiday objects, the Dragon, the water flow
        // and the boss banners.
        FInstance = this;
        
        string vPath = string.Empty;
                
        FTitle = (GameObject)Instantiate(TitlePrefabAy[0], TitlePrefabAy[0].transform.position, TitlePrefabAy[0].transform.rotation);
        FTitle.transform.parent = this.transform;
        GameObject vSprite = FTitle.transform.Find("Title_Pause").gameObject;
        UIButton vUIButton = vSprite.GetComponent<UIButton>();
        // Buttons call back by method name, so these strings must match ClickPause, ClickHeroBtn
        // and ClickDragonBtn.
        vUIButton.scriptWithMethodToInvoke = this;
        vUIButton.methodToInvoke = "ClickPause";
        
        FTitle2 = (GameObject)Instantiate(TitlePrefabAy[1], TitlePrefabAy[1].transform.position, TitlePrefabAy[1].transform.rotation);
        FTitle2.transform.parent = this.transform;
        FTitle2.transform.Find("CM_UI_modes").GetComponent<PackedSprite>().PlayAnim(2);
        vSprite = FTitle2.transform.Find("btn_Pause").gameObject;
        vUIButton = vSprite.GetComponent<UIButton>();
        vUIButton.scriptWithMethodToInvoke = this;
        vUIButton.methodToInvoke = "ClickPause";
        FBar = FTitle2.transform.Find("LifeBar").Find("UI_Blood_Full").gameObject;
        FAddTime = FTitle2.transform.Find("AddTime").gameObject;
        FAddTime.transform.Find("Number_01").GetComponent<PackedSprite>().PlayAnim(1);
        
        // The digit arrays first bind to the stage HUD; SetGameLv rebinds the score digits to the
        // Hero HUD when needed.
        for (int i = 0; i < FStageNumAy.Length; i++)
        {
            FStageNumAy[i] = FTitle.transform.Find(FStageNumNameAy[i]).gameObject;
        }
        for (int i = 0; i < FDelMonsterNumAy.Length; i++)
        {
            FDelMonsterNumAy[i] = FTitle.transform.Find(FDelNumNameAy[i]).gameObject;
        }
        for (int i = 0; i < FScoreNumAy.Length; i++)
        {
            FScoreNumAy[i] = FTitle.transform.Find(FScoreNumNameAy[i]).gameObject;
        }

        // The preview line lives on this object, and DrawLine moves its two points.
        FPreLine = this.gameObject.AddComponent<LineRenderer>();
        FPreLine.transform.parent = this.transform;
        FPreLine.material = (Material)Resources.Load("6.Material/Line", typeof(Material));
        FPreLine.SetColors(Color.green, Color.green);
        FPreLine.SetWidth(0.05f, 0.05f);
        
        FWalls = (GameObject)Instantiate(WallsPrefab);
        FWalls.transform.parent = this.transform;

        FHeroBtn = (GameObject)Instantiate(HeroBtnPrefab);
        FHeroBtn.transform.parent = this.transform;
        vUIButton = FHeroBtn.transform.Find("btn_hero").GetComponent<UIButton>();
        vUIButton.scriptWithMethodToInvoke = this;
        vUIButton.methodToInvoke = "ClickHeroBtn";

        // Prefab paths depend on the version name from GameInfo and on the holiday; a holiday also
        // swaps monster prefab 0 for a holiday variant.
        if (DefineCenter.IsXmas())
        {
            vPath = "1.Prefabs/Scenes/" + GameData.VersionNameAy[GameInfo.Instance().Version] + "/Hero_Xmas";
        }
        else
        {
            vPath = "1.Prefabs/Scenes/" + GameData.VersionNameAy[GameInfo.Instance().Version] + "/Hero";
        }
        FHero = Resources.Load(vPath, typeof(GameObject)) as GameObject; 
        FHero = (GameObject)Instantiate(FHero);
        FHero.transform.parent = this.transform;

        if (DefineCenter.IsXmas())
        {
            vPath = "1.Prefabs/Scenes/Obj/Monster/Monster1_Xmas";
            MonsterPrefabAy[0] = Resources.Load(vPath, typeof(GameObject)) as GameObject;  
            
            vPath = "1.Prefabs/Scenes/Obj/Xmas/XmasMan";
            FXmasMan = Resources.Load(vPath, typeof(GameObject)) as GameObject; 
            FXmasMan = (GameObject)Instantiate(FXmasMan);
            FXmasMan.transform.parent = this.transform;

            // One tree per season, loaded as Tree0, Tree1 and so on; ResetGame shows only the
            // selected season's tree.
            for (int i = 0; i < XmasTree.Length; i++)
            {
                vPath = "1.Prefabs/Scenes/Obj/Xmas/Tree" + i;
                XmasTree[i] = Resources.Load(vPath, typeof(GameObject)) as GameObject;
                XmasTree[i] = (GameObject)Instantiate(XmasTree[i]);
                XmasTree[i].transform.parent = this.transform;
            }

            vPath = "1.Prefabs/Scenes/Obj/Xmas/Xmas_Snow";
            FXmasSnow = Resources.Load(vPath, typeof(GameObject)) as GameObject; 
            FXmasSnow = (GameObject)Instantiate(FXmasSnow);
            FXmasSnow.transform.position = Vector3.zero;
            FXmasSnow.transform.parent = this.transform;
        }
        else if(DefineCenter.IsNewYear() == true)
        {
            vPath = "1.Prefabs/Scenes/Obj/Monster/Monster1_NewYear";
            MonsterPrefabAy[0] = Resources.Load(vPath, typeof(GameObject)) as GameObject; 
        }

        FDragonBtn = (GameObject)Instantiate(DragonBtnPrefab);
        FDragonBtn.transform.parent = this.transform;
        // Versions 1 and 2 move the Dragon button; other versions keep the prefab position.
        if(GameInfo.Instance().Version == 1)
        {
            FDragonBtn.transform.position = new Vector3(3.5f , 1.65f, GameData.GAME_Z);
            FDragonBtn.transform.localScale = new Vector3(0.82f, 0.82f, 0.82f);
        }
        else if(GameInfo.Instance().Version == 2)
        {
            FDragonBtn.transform.position = new Vector3(3.54f , 2.4f, GameData.GAME_Z);
        }

        vUIButton = FDragonBtn.GetComponent<UIButton>();
        vUIButton.scriptWithMethodToInvoke = this;
        vUIButton.methodToInvoke = "ClickDragonBtn";
        FDragon = Resources.Load("1.Prefabs/Scenes/Obj/NewYear/Dragon", typeof(GameObject)) as GameObject; 
        FDragon = (GameObject)Instantiate(FDragon);
        FDragon.transform.parent = this.transform;
        FWaterFlow = Resources.Load("1.Prefabs/Scenes/Obj/NewYear/WaterFlow", typeof(GameObject)) as GameObject; 
        FWaterFlow = (GameObject)Instantiate(FWaterFlow);
        FWaterFlow.transform.parent = this.transform;

        //BOSS UI
        FBossUI = Resources.Load("1.Prefabs/Scenes/Obj/Boss/BossUI", typeof(GameObject)) as GameObject; 
        FBossUI = (GameObject)Instantiate(FBossUI);
        FBossUI.transform.parent = this.transform;
        FBossUI2 = Resources.Load("1.Prefabs/Scenes/Obj/Boss/BossUI2", typeof(GameObject)) as GameObject; 
        FBossUI2 = (GameObject)Instantiate(FBossUI2);
        FBossUI2.transform.parent = this.transform;
    }
    
    void Update()
    {
        // Nothing runs before GameStart or ReTry set FIsStart, nor while the status is NONE or
        // STOP, which ClickPause sets.
        if(!FIsStart || FStatus == GameData.GameStatus.NONE || FStatus == GameData.GameStatus.STOP)
        {
            return;
        }
        
        if(FGameKind == GameData.GameKind.Stage)
        {
            StageUpdate();
        }
        else
        {
            HeroUpdate();
        }
    }

    /// <summary>
    /// Last GUI event on non-mobile platforms; TouchEvent reads it from Update.
    /// </summary>
    private Event e;
    void OnGUI() 
    {
		// On Android and iPhone the event is never stored, so e stays null there and touches are
		// read directly.
		switch (Application.platform)
		{
			case RuntimePlatform.Android:   
			case RuntimePlatform.IPhonePlayer:  
			break;
			default:    
				e = Event.current;
			break;  
		}
    }
    #endregion

    #region 外部trigger function
    public static GameControl Instance()
    {
        return FInstance;
    }

    //設置生命
    public void SetLifeAy(int[] pLifeAy)
    {
        // The caller's array is kept, not copied, so later changes on either side are shared.
        FGameLifeAy = pLifeAy;
    }

    //取得生命
    public int[] GetLifeAy()
    {
        // Returns the live array, not a copy.
        return FGameLifeAy;
    }
    
    //取得設置鈕DragonNum
    public int GetDragonNum()
    {
        return FDragonNum;
    }
    
    public void SetDragonNum(int pNum)
    {
        FDragonNum = pNum;
    }
    
    //取得攻擊座標
    public int GetAckPos(int pDir, float pX)
    {
        // Picks a random living crop as an attack target relative to pX: direction 0 keeps crops
        // whose GameData.MonsterAckPosAy x is greater than pX, direction 1 those with a smaller x,
        // and direction 2 any living crop; -1 means no crop qualifies.
        int vValue = -1;
        int vNum = 0;
        float vPx = 0;
        int[] vAy = new int[GameData.CROP_NUMBER];
        
        for(int i = 0; i < GameData.CROP_NUMBER; i++)
        {
            if(FGameLifeAy[i] > 0)
            {
                vPx = GameData.MonsterAckPosAy[i].x;
                
                switch(pDir)
                {
                    //左方
                    case 0:
                        if(vPx > pX)
                        {
                            vAy[vNum] = i;
                            vNum += 1;
                        }
                        break;

                    //右方
                    case 1:        
                        if(vPx < pX)
                        {
                            vAy[vNum] = i;
                            vNum += 1;
                        }
                        break;

                    //中間
                    case 2:
                        vAy[vNum] = i;
                        vNum += 1;
                        break;
                }   
            }
        }

        if(vNum > 0)
        {
            vValue = vAy[Random.Range(0, vNum)];
        }
        
        return vValue;
    }
    
    //設定遊戲生命
    public void SetGameLife(int pKind, int pLife)
    {
        // Only crop slots in stage mode take part in the farm total and the Christmas helper
        // check; other slots, and every slot in Hero mode, are simply assigned at the end.
        if((pKind < GameData.CROP_NUMBER) && (FGameKind == GameData.GameKind.Stage))
        {
            // FFarmLife is moved by the difference between the old and new life. For example, a
            // crop at 3 set to 1 lowers it by 2.
            FFarmLife -= (FGameLifeAy[pKind] - pLife);
            // A rise in life is stored at once and skips the helper check.
            if(pLife > FGameLifeAy[pKind])
            {
                FGameLifeAy[pKind] = pLife;
                return;
            }
            
            //聖誕節時 農場生命低於門檻 有機率出現聖誕人
            if(DefineCenter.IsXmas() == true)
            {
                // The helper is tried only when the farm total is positive but under
                // GameData.UseXmasManNum, no helper is active and fewer than
                // GameData.UseXmasManMaxNum have come; UseXmasMan then succeeds half the time.
                if((FFarmLife > 0) && (FFarmLife < GameData.UseXmasManNum) && 
                   (FIsXmasMan == false) && (FXmasNum < GameData.UseXmasManMaxNum) && 
                   (UseXmasMan()))
                {
                    FXmasNum++;
                }
            }
        }

        FGameLifeAy[pKind] = pLife;
    }

    //添加遊戲物件
    public void AddGameObject(ref GameObject pObj)
    {
        // Parenting here also lets ClickPause's BroadcastMessage reach the object.
        pObj.transform.parent = this.transform;
        FGameList.Add(pObj);
    }

    //刪除遊戲物件
    public void DelGameObject(GameObject pObj)
    {
        // Removes the object from the list and destroys it; callers do their own counter updates.
        FGameList.Remove(pObj);
        Destroy(pObj);
    }

    //刪除所有遊戲物件
    public void DelAllGameObject()
    {
        for (int i = 0; i < FGameList.Count; i++)
        {
            Destroy(FGameList[i]);
        }

        FGameList.Clear();

        // Season and level go to 0, so a later SetGameLv compares the new season against 0 and a
        // season above 0 reloads the scene.
        FGameSeason = 0;
        FGameLv = 0;
        FIsDrawLine = false;
        FStartPos = Vector3.zero;
        FEndPos = Vector3.zero;
        FPreLine.SetPosition(0, FStartPos);
        FPreLine.SetPosition(1, FEndPos);

        // Also restores normal time if a Hero summon was active.
        Time.timeScale = 1.0f;
    }
    
    //刪除農作物
    public void DelCrop(int pKind)
    {
        // pKind is not used; only the crop count falls, and StageUpdate or HeroUpdate ends the
        // game when it reaches zero.
        FGameNowCrop--;
    }

    //刪除地面生物
    public void DelMonster(bool pIsBoss, bool pBol, int pKind, int pScore, Vector3 pPos)
    {
        // pKind is the ground position to free; KillAllMonster passes GetPos() for it.
        FIsHaveMonsterAy[pKind] = false;

        //BOSS遊戲場景，而且不是BOSS
        if ((FGameLv == GameData.STAGE_NUMBER) && (!pIsBoss))
        {
            // On the boss level helpers lower their own count, while the boss, and every monster
            // elsewhere, lowers FGameNowMonster.
            FBossMonsNow--;
        }
        else
        {
            FGameNowMonster--;
        }

        // pBol false frees the slot without crediting a kill or score.
        if (!pBol)
        {
            return;
        }

        //如果不是BOSS遊戲場景
        if ((FGameLv != GameData.STAGE_NUMBER) || ((FGameLv == GameData.STAGE_NUMBER) && (pIsBoss)))
        {
            // Kills count unless the monster is a boss-level helper; only stage mode updates the
            // HUD count.
            FGameDelMonster++;
            if(FGameKind == GameData.GameKind.Stage)
            {
                SetMonsterNum(FGameDelMonster, -1);
            }
        }

        // Score for ground kills is awarded only off the boss level.
        if (FGameLv != GameData.STAGE_NUMBER)
        {
            AddScore(1, pScore, pPos);
        }
    }

    //刪除飛行生物
    public void DelFlyMonster(int pKind, int pScore, Vector3 pPos)
    {
        // Kind 1 is never counted as alive, so its death changes no count; on the boss level
        // season 5 leaves the helper count alone.
        if (pKind != 1)
        {
            if (FGameLv == GameData.STAGE_NUMBER)
            {
                if (FGameSeason != 5)
                {
                    FBossFlyMonsNow--;
                }
            }
            else
            {
                FGameNowFlyMonster--;
            }
        }

        // Only kills reported with a positive score count toward FGameDelFlyMonster;
        // KillAllMonster and KillAllFlyMonster pass 0.
        if (pScore > 0)
        {
            FGameDelFlyMonster++;
        }

        //如果不是BOSS遊戲場景
        if (FGameLv != GameData.STAGE_NUMBER)
        {
            AddScore(1, pScore, pPos);
        }
    }

    //刪除軌跡
    public void DelLine()
    {
        FNowLineNum--;
    }

    //添加分數
    public void AddScore(int pKind, int pScore, Vector3 pPos)
    {
        //播放分數標籤
        if (pScore > 0)
        {
            // A zero or negative score does nothing; otherwise it is added, shown at pPos and
            // drawn on the digits.
            FGameScore += pScore;
            GameManager.Instance().ShowAddScore(pKind, pPos, pScore);

            //分數數字
            SetScoreNum(FGameScore);
        }
    }
    
    //農作物生命變化
    public void AllCropLifeChange(int pPower)
    {
        //當遊戲處於暫時停止的時候 不可以觸發此功能
        if(FStatus != GameData.GameStatus.START)
        {
            return;
        }
        
        //護盾存在時 由護盾承受攻擊
        if(pPower > 0 && FGameLifeAy[8] > 0)
        {
            Shield vShield = FShield.GetComponent<Shield>();
            vShield.DelLife(pPower);
            return;
        }

        foreach(GameObject vObj in FGameList)
        {
            if(vObj.tag == "Crop")
            {
                mCrop = vObj.GetComponent<Crop>();

                //聖誕人出現時 對農作物有特殊處理
                if(pPower == -1)
                {
                    mCrop.GetLife(pPower);
                }
                //此討論的是一般怪物攻擊的時候
                else
                {
                    // Crops already in DAMAGE are skipped, so a hit lands at most once on a crop
                    // until it leaves that state.
                    if(mCrop.GetStatus() == GameData.ActStatus.DAMAGE)
                    {
                        continue;
                    }
                    
                    if(mCrop.GetLife(pPower) > 0)
                    {
                        mCrop.SetActStatus(GameData.ActStatus.DAMAGE);
                    }
                    else
                    {
                        // DEATH is set only once, so the crop's death handling, which calls DelCrop,
                        // does not run twice.
                        if(mCrop.GetStatus() != GameData.ActStatus.DEATH)
                        {
                            mCrop.SetActStatus(GameData.ActStatus.DEATH);
                        }
                     }
                }
            }
        }
    }
    
    //消滅所有遊戲地面生物
    public void KillAllMonster(int pPower)
    {
        // Works only during START, so callers must hit before changing the status; BossShow relies
        // on that order.
        if(FStatus != GameData.GameStatus.START)
        {
            return;
        }

        Monster vMons = null;
        FlyMonster vFly = null;
        Rock vRock = null;
        int vNum = 0;
        int vValue = 0;
        
        foreach (GameObject vObj in FGameList)
        {
            //生物
            if(vObj.tag == "Monster")
            {
                vMons = vObj.GetComponent<Monster>();
                // vValue holds the result of GetLife with power 0, taken before the hit with
                // pPower.
                vValue = vMons.GetLife(false, 0);

                if(vMons.GetLife(false, pPower) > 0)
                {
                    // Bosses, kind 10 or above, earn Score times pPower for a hit they survive; a
                    // kind-10 boss in its skill state is reset from its jump instead of entering
                    // DAMAGE.
                    if(vMons.GetKind() >= 10)
                    {
                        vNum += vMons.Data.Score * pPower;
                        if ((vMons.GetKind() == 10) && (vMons.GetStatus() == GameData.ActStatus.SKILL))
                        {
                            vMons.ReSetJump();
                        }
                        else
                        {
                            vMons.SetActStatus(GameData.ActStatus.DAMAGE);
                        }
                    }
                    else
                    {
                        vMons.SetActStatus(GameData.ActStatus.DAMAGE);
                    }
                }
                else
                {
                    // The DEATH check keeps a monster that is already dying from being counted
                    // twice.
                    if(vMons.GetStatus() != GameData.ActStatus.DEATH)
                    {
                        // A killed boss earns Score times vValue, the life it had before the hit;
                        // other ground monsters earn Score only off the boss level. DelMonster
                        // gets score 0, so points are added once at the end. For a boss with Score
                        // 10 and 4 life hit with power 6, the kill adds 40.
                        DelMonster(vMons.GetKind() >= 10, true, vMons.GetPos(), 0, Vector3.zero);
                        if(vMons.GetKind() >= 10)
                        {
                            vNum += vMons.Data.Score * vValue;
                        }
                        else if(FGameLv != GameData.STAGE_NUMBER)
                        {
                        	vNum += vMons.Data.Score;
                        }
                        vMons.SetActStatus(GameData.ActStatus.DEATH);
                    }
                }
            }
            //飛行生物
            else if(vObj.tag == "FlyMonster")
            {
                vFly = vObj.GetComponent<FlyMonster>();
                if(vFly.GetLife(pPower) > 0)
                {
                    vFly.SetActStatus(GameData.ActStatus.DAMAGE);
                }
                else
                {                    
                    if(vFly.GetStatus() != GameData.ActStatus.DEATH)
                    {
                        if(FGameLv != GameData.STAGE_NUMBER)
                        {
                            vNum += vFly.Data.Score;
                        }
                        DelFlyMonster(vFly.GetKind(), 0, Vector3.zero);
                        vFly.SetActStatus(GameData.ActStatus.DEATH);
                    }
                }
            }
            //石頭
            else if(vObj.tag == "Rock")
            {
                // Rocks are removed whatever the power.
                vRock = vObj.GetComponent<Rock>();
                vRock.Death();
            }
        }

        // All earned points are added once, scaled by GameData.ScoreRange[1], as a kind-2 score at
        // the origin; a total of 0 adds nothing.
        AddScore(2, (int)(vNum * GameData.ScoreRange[1]), Vector3.zero);
    }

    //消滅所有飛行生物
    public void KillAllFlyMonster(int pPower)
    {
        // Same rules as the flying branch of KillAllMonster; DragonEnd uses it.
        if(FStatus != GameData.GameStatus.START)
        {
            return;
        }

        FlyMonster vFly = null;
        int vNum = 0;

        foreach (GameObject vObj in FGameList)
        {
            //飛行生物
            if(vObj.tag == "FlyMonster")
            {
                vFly = vObj.GetComponent<FlyMonster>();
                if(vFly.GetLife(pPower) > 0)
                {
                    vFly.SetActStatus(GameData.ActStatus.DAMAGE);
                }
                else
                {
                    if(vFly.GetStatus() != GameData.ActStatus.DEATH)
                    {
                        if(FGameLv != GameData.STAGE_NUMBER)
                        {
                            vNum += vFly.Data.Score;
                        }
                        DelFlyMonster(vFly.GetKind(), 0, Vector3.zero);
                        vFly.SetActStatus(GameData.ActStatus.DEATH);
                    }
                }
            }
        }
        
        AddScore(2, (int)(vNum * GameData.ScoreRange[1]), Vector3.zero);
    }

    //開始遊戲 GameManager.cs呼叫傳接
    public void GameStart() 
    {
        // Entry point from outside: marks the session started and runs the full setup.
        FIsStart = true;
        Init();
    }
    
    //按下Retry
    public void ReTry() 
    {
        // Once started, a retry clears everything and runs Init again with FClickRetry set; before
        // the first start it only starts the current setup.
        if(FIsStart)
        {
            // A retry during a summon restores the season music here, and DelAllGameObject resets
            // the time scale.
            if(FUseHero)
            {
                GameManager.Instance().SetMusic(GameData.StageMusicNameAy[GameInfo.Instance().GetSelSeason()]);
            }
			// The lower far clip set here is raised back to 300 by Init once the retried game
			// starts.
			GameManager.Instance().SetCameraFarClip(150);
            FClickRetry = true;
            DelAllGameObject();
            Init();
        }
        else
        {
            FIsStart = true;
            StartGame();
        }
    }

    //按下Pause
    public void ClickPause()
    {
        // Pause is ignored during a summon. GamePause returns true when pausing: STOP is set so
        // Update idles, and PauseAnim is broadcast to this object and its children; otherwise play
        // resumes with UnpauseAnim.
        if(FUseHero)
        {
            return;
        }
        
        if(GameManager.Instance().GamePause())
        {
            FStatus = GameData.GameStatus.STOP;
            this.gameObject.BroadcastMessage("PauseAnim");
        }
        else
        {
            FStatus = GameData.GameStatus.START;
            this.gameObject.BroadcastMessage("UnpauseAnim");
        }
    }

    public void ReadRules(bool pBol)
    {
        // While the current season and level still have an unseen monster, it is marked seen and
        // its introduction is shown instead of starting; with none left, a true pBol starts the
        // game and restores the far clip.
        int vKind = GetNewMonster();

        if(vKind >= 0)
        {
            GameInfo.Instance().SetNewMonster(vKind);
            GameManager.Instance().CallAddMonster(vKind);
        }
        else
        {
            FIsRules = pBol;
            if(FIsRules)
            {
                StartGame();
                GameManager.Instance().SetCameraFarClip(300);
            }
        }
    }

    //增加Hero時間
    public void AddHeroTime(float pTime)
    {
        // Extends the Hero-mode run clock and shows the added-time badge.
        FRunTime += pTime;
        FAddTime.SetActiveRecursively(true);
    }

    public void SetBossMos(bool pBol, int pNum)
    {
        // Turning FIsBossMons on lets StageUpdate add ground helpers up to pNum on the boss level.
        FIsBossMons = pBol;
        FBossMonsNum = pNum;
    }
    
    public void SetBossFlyMos(bool pBol, int pNum)
    {
        FIsBossMons = pBol;
        FBossFlyMonsNum = pNum;
    }

    //農場下降 GameManager呼叫傳接
    public void SetCropDown(int pKind)
    {
        // Lowers the first flying crop of kind pKind; a negative kind does nothing.
        if (pKind < 0)
        {
            return;
        }
        
        foreach(GameObject vObj in FGameList)
        {
            if(vObj.tag == "Crop")
            {
                mCrop = vObj.GetComponent<Crop>();
                if(mCrop.GetIsFly() && mCrop.GetKind() == pKind)
                {
                    mCrop.CropDown();
                    break;
                }
            }
        }
    }
    
    //农场上升 GameManager呼叫傳接
    public float SetCropUp(int pKind, Vector3 pPos)
    {
        // Works only while the shield slot is empty. The first grounded crop of kind pKind is
        // lifted and its CropUp result returned; if that crop is dead, or none matches, the result
        // is -1.
        if(FGameLifeAy[8] <= 0)
        {
            foreach(GameObject vObj in FGameList)
            {
                if(vObj.tag == "Crop")
                {
                    mCrop = vObj.GetComponent<Crop>();
                    if(mCrop.GetIsFly() == false && mCrop.GetKind() == pKind)
                    {
                        if(mCrop.GetStatus() != GameData.ActStatus.DEATH)
                        {
                            return mCrop.CropUp(pPos);
                        }
                        break;
                    }
                }
            }
        }
        
        return -1;
    }
    //取得BOSS生物數量
    public int GetBossMosNum()
    {
        return FBossMonsNum;
    }
    #endregion
    
    #region 遊戲場景Coroutine
    //BOSS出場
    IEnumerator BossShow(float waitTime)
    {
        //BOSS已出場 關閉場景
        if(FIsAddBoss == true)
        {
            // Second call, after the boss died: KillAllMonster must run before FStatus becomes
            // REGAME below, because it only works during START.
            GameManager.Instance().SetCameraMask(19);
            KillAllMonster(6);
        }
        else 
        {
            // First call: the banner shows while play is held.
            PlayBossUI();
        }
        // REGAME keeps StageUpdate from starting another BossShow during the wait.
        FStatus = GameData.GameStatus.REGAME;

        yield return new WaitForSeconds(waitTime);

        // After the wait a defeated boss ends the stage as a finish; otherwise the boss is
        // spawned, play resumes, the banners close and the camera mask changes to 18.
        if(FIsAddBoss)
        {
            OverGame(1);
        } 
        else 
        {
            FIsAddBoss = true;
            FStatus = GameData.GameStatus.START;
            FBossUI.SetActiveRecursively(false);
            FBossUI2.SetActiveRecursively(false);
            AddBoss();
            GameManager.Instance().SetCameraMask(18);
        }
    }
    #endregion
    
    #region 遊戲BOSS水流處理
    //遊戲BOSS水流處理
    public void SetBossFlow()
    {
        // Plays the water flow and a bubble for each of the first six life slots still above zero;
        // bubbles of empty slots are hidden.
        FWaterFlow.SetActiveRecursively(true);
        FWaterFlow.transform.Find("CNY_flow").GetComponent<Animation>().Play();
        for(int i = 0; i < FNYBubbleNameAy.Length; i++)
        {
            if(FGameLifeAy[i] > 0)
            {
                FWaterFlow.transform.Find(FNYBubbleNameAy[i]).GetComponent<Animation>().Play();
            }
            else
            {
                FWaterFlow.transform.Find(FNYBubbleNameAy[i]).gameObject.SetActiveRecursively(false);
            }
        }
    }
    //遊戲BOSS水流結束
    public void BossFlowEnd()
    {
        // Ends the flow and deals one point of damage through AllCropLifeChange, which goes to the
        // shield if it is up.
        FWaterFlow.SetActiveRecursively(false);
        AllCropLifeChange(1);
    }
    #endregion
}
