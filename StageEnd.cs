/*
 * Drives the end-of-round summary panel. SetEnd is the entry point: it takes a result kind, score,
 * time, points and a flag, and it picks the stage-result layout for kinds below 10 or the other
 * layout for 10 and above. Awake caches every child sprite and binds the three buttons, so SetEnd
 * relies on Awake having run. For winning stage kinds, SetEnd fills FStarAy and starts a timer
 * that Update uses to reveal the stars one by one. The kind is kept in FEndKind, which ClickNext
 * reads later to decide where Next leads, while ClickReTry branches on GameManager's game kind
 * instead.
 */
using UnityEngine;

public class StageEnd : MonoBehaviour
{
    // スコアの後にスターを出すようにしたので判定を出しておく
    private bool FIsShowStar;
    /// <summary>
    /// Scratch value shared by the three digit-writing loops; it is reset at the start of each.
    /// </summary>
    private int FDigit;
    /// <summary>
    /// Result kind from the last SetEnd call. ClickNext branches on 3, 4 and 11, and any other
    /// value advances to the next stage.
    /// </summary>
    private int FEndKind;
    /// <summary>
    /// Index of the next star to reveal. Together with FShowStarTime, the seconds left before
    /// Update reveals it, it is reset by SetEnd.
    /// </summary>
    private int FShowStarNum;
    private float FShowStarTime;
    private Vector3 FScorePos;
    private string[] FStarNameAy = new string[] { "Star_01", "Star_02", "Star_03", };
    private string[] FStageNumNameAy = new string[] { "Sum_NumA_A_01", "Sum_NumA_B_01", "Sum_NumA_B_02", };
    /// <summary>
    /// Digit sprite names, least significant first: index 0 receives the ones digit, so the names
    /// run from 05 down to 01.
    /// </summary>
    private string[] FScoreNumNameAy = new string[] { "Sum_NumB_05", "Sum_NumB_04", "Sum_NumB_03", "Sum_NumB_02", "Sum_NumB_01" };
    private string[] FTimeNumNameAy = new string[] { "Sum_NumB_04", "Sum_NumB_03", "Sum_NumB_02", "Sum_NumB_01" };
    private string[] FPointNumNameAy = new string[] { "Sum_NumB_03", "Sum_NumB_02", "Sum_NumB_01" };
    private string[] FObjNameAy = new string[] { "Sum_score", "Sum_time", "Sum_skpoints", "Sum_words" };
    /// <summary>
    /// Vertical position for Sum_ShowScore, with entry 0 for stage results and 1 otherwise, added
    /// to the FShowScorePosAy2 entry chosen by GameInfo Version. For example, Version 1 on a
    /// non-stage result gives -0.9 + -0.84 = -1.74.
    /// </summary>
    private float[] FShowScorePosAy = new float[] { 0f ,-0.9f};
    private float[] FShowScorePosAy2 = new float[] { 0f,-0.84f, -0.41f};
    /// <summary>
    /// Which of the three stars the score earned. SetEnd fills it and Update reads it.
    /// </summary>
    private bool[] FStarAy = new bool[3];
	
    private GameObject FHomeBtn;
    private GameObject FRetryBtn;
    private GameObject FNextBtn;
    private GameObject FObj;
    /// <summary>
    /// Reused in Awake for each button in turn, so afterwards it holds only the Next button.
    /// </summary>
    private UIButton FBtn;
    private PackedSprite[] FEndStarAy = new PackedSprite[3];
    private PackedSprite[] FEndStageNumAy = new PackedSprite[3];
    private PackedSprite[] FEndScoreNumAy = new PackedSprite[5];
    private PackedSprite[] FEndTimeNumAy = new PackedSprite[4];
    private PackedSprite[] FEndPointNumAy = new PackedSprite[3];
    private PackedSprite[] FEndObjAy = new PackedSprite[4];

    private PackedSprite FEndPic;//結算物件
    private PackedSprite FEndPic2;

    /// <summary>
    /// Current stage data, fetched only on the stage-result path; its StartAy thresholds decide the
    /// stars.
    /// </summary>
    private GameStage.StageData FData;

    // ホームボタンを押したとき
    private void ClickHome(IUIObject pObj)
    {
        GameManager.Instance().BtnAudio();
        GameManager.Instance().ClickHome();
        GameManager.Instance().SetCameraMask(18);
    }

    // リトライボタンを押したとき
    private void ClickReTry(IUIObject pObj)
    {
        // The season is read once up front. Only the branches that index StageMusicNameAy with it
        // check its range, and they fall back to season 0 with a log.
        int tSeason = GameInfo.Instance().GetSelSeason();
        GameManager.Instance().BtnAudio();
        GameManager.Instance().SetCameraMask(18);
        // Stage and Hero restart through GameControl behind panel 4, and the four watering and
        // harvest kinds restart through GameChallenge behind panel 10. Any kind not listed gets
        // only the click sound and the camera mask.
        switch (GameManager.Instance().GetGameKind())
        {
            case GameData.GameKind.Stage:
                {
                    if (tSeason < 0 || tSeason >= GameData.SEASON_NUMBER)
                    {
                        Debug.Log("GetSeason Error : " + tSeason);
                        tSeason = 0;
                    }
                    GameManager.Instance().GetUIPanelMag().BringIn(4);
                    GameManager.Instance().SetMusic(GameData.StageMusicNameAy[tSeason]);
                    GameControl.Instance().ReTry();
                    break;
                }
            case GameData.GameKind.Hero:
                {
                    // Hero, Watering and Harvest use the shared challenge track, so these branches
                    // need no season check.
                    GameManager.Instance().GetUIPanelMag().BringIn(4);
                    GameManager.Instance().SetMusic(GameData.ChallengeMusic);
                    GameControl.Instance().ReTry();
                    break;
                }
            case GameData.GameKind.HideWatering:
                {
                    if (tSeason < 0 || tSeason >= GameData.SEASON_NUMBER)
                    {
                        Debug.Log("GetSeason Error : " + tSeason);
                        tSeason = 0;
                    }
                    GameManager.Instance().GetUIPanelMag().BringIn(10);
                    GameManager.Instance().SetMusic(GameData.StageMusicNameAy[tSeason]);
                    GameChallenge.Instance().ReTry();
                    break;
                }
            case GameData.GameKind.Watering:
                {
                    GameManager.Instance().GetUIPanelMag().BringIn(10);
                    GameManager.Instance().SetMusic(GameData.ChallengeMusic);
                    GameChallenge.Instance().ReTry();
                    break;
                }
            case GameData.GameKind.HideHarvest:
                {
                    if (tSeason < 0 || tSeason >= GameData.SEASON_NUMBER)
                    {
                        Debug.Log("GetSeason Error : " + tSeason);
                        tSeason = 0;
                    }
                    GameManager.Instance().GetUIPanelMag().BringIn(10);
                    GameManager.Instance().SetMusic(GameData.StageMusicNameAy[tSeason]);
                    GameChallenge.Instance().ReTry();
                    break;
                }
            case GameData.GameKind.Harvest:
                {
                    GameManager.Instance().GetUIPanelMag().BringIn(10);
                    GameManager.Instance().SetMusic(GameData.ChallengeMusic);
                    GameChallenge.Instance().ReTry();
                    break;
                }
        }
    }

    // ネクストボタンを押したとき
    private void ClickNext(IUIObject pObj)
    {
        GameManager.Instance().BtnAudio();
        GameManager.Instance().SetCameraMask(18);
        // Branches on the kind stored by SetEnd. Kinds 3 and 4 hand off to completion calls and
        // switch the mask to 19, kind 11 calls Stage with the selected season and 5, and every
        // other kind advances GameInfo and restarts play.
        if (FEndKind == 3)
        {
            GameManager.Instance().CallCompleted();
            GameManager.Instance().SetCameraMask(19);
        }
        else if (FEndKind == 4)
        {
            GameManager.Instance().NewCallCompleted();
            GameManager.Instance().SetCameraMask(19);
        }
        else if(FEndKind == 11)
        {
            GameManager.Instance().HideStageVisible(false);
            // 隠しステージを変更する為、ステージより
            //変更実行プロシージャを
            GameManager.Instance().Stage(GameInfo.Instance().GetSelSeason(),5);
        }
        else
        {
            // NextStage runs before the season is read, so the music follows whatever selection
            // NextStage leaves.
            GameInfo.Instance().NextStage();
            GameManager.Instance().SetMusic(GameData.StageMusicNameAy[GameInfo.Instance().GetSelSeason()]);
            GameControl.Instance().ReTry();
        }
    }

    // ステージ数表示変更
    private void SetStageNum()
    {
        // Fills the three stage-label sprites: slot 0 shows the season, slot 1 the stage, and slot
        // 2 is enabled only for stage 9. For example, season 2, stage 4 plays frames 2 and 4 and
        // disables slot 2, while stage 9 plays 0 in slot 1 and 9 in slot 2.
        int tStage = GameInfo.Instance().GetSelStage();
        for (int i = 0; i < FEndStageNumAy.Length; i++)
        {
            switch (i)
            {
                case 0:
                    {
                        FEndStageNumAy[i].PlayAnim(GameInfo.Instance().GetSelSeason());
                        break;
                    }
                case 1:
                    {
                        // ボスの場合は０表示
                        if (tStage == 9)
                        {
                            FEndStageNumAy[i].PlayAnim(0);
                        }
                        else
                        {
                            FEndStageNumAy[i].PlayAnim(GameInfo.Instance().GetSelStage());
                        }
                        break;
                    }
                case 2:
                    {
                        FEndStageNumAy[i].gameObject.active = (tStage == 9);
                        // ボスの場合はBのみ表示
                        if (tStage == 9)
                        {
                            FEndStageNumAy[i].PlayAnim(9);
                        }
                        break;
                    }
            }
        }
    }

    // スコア表示変更
    private void SetScoreNum(int pScore)
    {
        // Writes the digits least significant first, one per sprite, so only the five lowest
        // digits are drawn. For example, 1234 plays 4, 3, 2, 1, 0 on indices 0 to 4, and 123456
        // shows as 23456.
        FDigit = 0;
        for (int i = 0; i < FScoreNumNameAy.Length; i++)
        {
            FDigit = pScore % 10;
            FEndScoreNumAy[i].PlayAnim(FDigit);
            pScore /= 10;
        }
    }

    // 時間表示変更
    private void SetTimeNum(int pTime)
    {
        // The same digit split over four sprites, so times past 9999 lose their leading digits.
        FDigit = 0;
        for (int i = 0; i < FEndTimeNumAy.Length; i++)
        {
            FDigit = pTime % 10;
            FEndTimeNumAy[i].PlayAnim(FDigit);
            pTime /= 10;
        }
    }

    // ポイント表示変更
    private void SetPointNum(int pPoint)
    {
        // Three sprites here, so a value of 1000 or more shows only its last three digits.
        FDigit = 0;
        for (int i = 0; i < FEndPointNumAy.Length; i++)
        {
            FDigit = pPoint % 10;
            FEndPointNumAy[i].PlayAnim(FDigit);
            pPoint /= 10;
        }
    }

    /// <summary>
    /// Caches every child the panel needs by path. Renaming a child breaks these Find calls,
    /// because Find returns null and the following .gameObject access throws. Button delegates are
    /// bound here, and all stars and digits start at frame 0.
    /// </summary>
    private void Awake()
    {
        // ボタン
        FHomeBtn = transform.Find("btn_home").gameObject;
        FBtn = FHomeBtn.GetComponent<UIButton>();
        FBtn.SetValueChangedDelegate(ClickHome);
        FRetryBtn = transform.Find("btn_retry").gameObject;
        FBtn = FRetryBtn.GetComponent<UIButton>();
        FBtn.SetValueChangedDelegate(ClickReTry);
        FNextBtn = transform.Find("btn_next").gameObject;
        FBtn = FNextBtn.GetComponent<UIButton>();
        FBtn.SetValueChangedDelegate(ClickNext);
        // クリアーオーバー表示
        FEndPic = transform.Find("Sum_win_n_lose").gameObject.GetComponent<PackedSprite>();
        // Starts on the same frame that SetEnd plays for the loss kind 0.
        FEndPic.PlayAnim(1);
        // ホームのウォリアー勝利表示（ボスの勝敗）
        FEndPic2 = transform.Find("Watering_win").gameObject.GetComponent<PackedSprite>();
        // クリアーステージ表示取得
        for (int i = 0; i < FStageNumNameAy.Length; i++)
        {
            FObj = transform.Find("Sum_Stage_Num/" + FStageNumNameAy[i]).gameObject;
            FEndStageNumAy[i] = FObj.GetComponent<PackedSprite>();
        }
        for (int i = 0; i < FStarNameAy.Length; i++)
        {
            FEndStarAy[i] = transform.Find("Stars/" + FStarNameAy[i]).gameObject.GetComponent<PackedSprite>();
            FEndStarAy[i].PlayAnim(0);
        }
        for (int i = 0; i < FScoreNumNameAy.Length; i++)
        {
            // Score digits sit under Sum_ShowScore, so when SetEnd moves that parent, the digits
            // move together with the Sum_score label.
            FEndScoreNumAy[i] = transform.Find("Sum_ShowScore").Find("Sum_Score_Num/" + FScoreNumNameAy[i]).gameObject.GetComponent<PackedSprite>();
            FEndScoreNumAy[i].PlayAnim(0);
        }
        for (int i = 0; i < FTimeNumNameAy.Length; i++)
        {
            FEndTimeNumAy[i] = transform.Find("Sum_Time_Num/" + FTimeNumNameAy[i]).gameObject.GetComponent<PackedSprite>();
            FEndTimeNumAy[i].PlayAnim(0);
        }
        for (int i = 0; i < FPointNumNameAy.Length; i++)
        {
            FEndPointNumAy[i] = transform.Find("Sum_SP_Num/" + FPointNumNameAy[i]).gameObject.GetComponent<PackedSprite>();
            FEndPointNumAy[i].PlayAnim(0);
        }

        for (int i = 0; i < FObjNameAy.Length; i++)
        {
            // Only Sum_score is nested under Sum_ShowScore; the other labels are direct children.
            if (i == 0)
            {
                FEndObjAy[i] = transform.Find("Sum_ShowScore").Find(FObjNameAy[i]).gameObject.GetComponent<PackedSprite>();
            }
            else
            {
                FEndObjAy[i] = transform.Find(FObjNameAy[i]).gameObject.GetComponent<PackedSprite>();
            }
        }
    }

    private void Start()
    {
        // The buttons are looked up again here and put on Layer19, after Awake has already bound
        // their delegates.
        FHomeBtn = transform.Find("btn_home").gameObject;
        FHomeBtn.layer = GameData.Layer.Layer19;
        FRetryBtn = transform.Find("btn_retry").gameObject;
        FRetryBtn.layer = GameData.Layer.Layer19;
        FNextBtn = transform.Find("btn_next").gameObject;
        FNextBtn.layer = GameData.Layer.Layer19;
    }

    /// <summary>
    /// While FIsShowStar is set, reveals one earned star every 0.5 seconds, stopping at the end of
    /// the array or at the first unearned star. For example, with FStarAy {true, true, false}, star
    /// 0 appears after 0.5 s and star 1 after 1.0 s, and the check at 1.5 s clears the flag.
    /// </summary>
    private void Update()
    {
        // 星表示
        if (FIsShowStar == true)
        {
            if (FShowStarTime > 0)
            {
                FShowStarTime -= Time.deltaTime;
            }
            else
            {
                if (FShowStarNum < FStarAy.Length)
                {
                    if (FStarAy[FShowStarNum])
                    {
                        FEndStarAy[FShowStarNum].gameObject.SetActiveRecursively(true);
                        FShowStarNum++;
                        FShowStarTime = 0.5f;
                    }
                    else
                    {
                        FIsShowStar = false;
                    }
                }
                else
                {
                    FIsShowStar = false;
                }
            }
        }
    }

    // 終了認定
    public void SetEnd(int pKind, int pScore, int pTime, int pPoint, bool pBol)
    {
        // Every button handler sets mask 18 when leaving this panel; ClickNext sets 19 again for
        // kinds 3 and 4.
        GameManager.Instance().SetCameraMask(19);
        // Kinds below 10 show FEndPic with the stage number, time and points, while 10 and above
        // show FEndPic2 and only the score. Both paths reposition Sum_ShowScore vertically using
        // FShowScorePosAy plus the Version offset.
        if (pKind < 10)//ステージ結果表示
        {
            // FData must be loaded before the switch, since kinds 1 to 4 read its StartAy
            // thresholds.
            FData = GameInfo.Instance().Stage.GetNowStageData();
            FEndPic.gameObject.SetActiveRecursively(true);
            FEndPic2.gameObject.SetActiveRecursively(false);
            FScorePos = transform.Find("Sum_ShowScore").transform.position;
            FScorePos.y = FShowScorePosAy[0] + FShowScorePosAy2[GameInfo.Instance().Version];
            transform.Find("Sum_ShowScore").transform.position = FScorePos;
        }
        else//ウォリアー結果表示
        {
            FEndPic.gameObject.SetActiveRecursively(false);
            FEndPic2.gameObject.SetActiveRecursively(true);
            FScorePos = transform.Find("Sum_ShowScore").transform.position;
            FScorePos.y = FShowScorePosAy[1] + FShowScorePosAy2[GameInfo.Instance().Version];
            transform.Find("Sum_ShowScore").transform.position = FScorePos;
        }
        // Clearing the star state and hiding all stars first keeps a previous result's stars from
        // showing on this one.
        FIsShowStar = false;
        FShowStarNum = 0;
        // A reused screen offers Next again; a result below that has no next step hides it.
        FNextBtn.active = true;
        for (int i = 0; i < FEndStarAy.Length; i++)
        {
            FEndStarAy[i].gameObject.SetActiveRecursively(false);
        }
        switch (pKind)
        {
            // Kind 0 is the loss case: FEndPic plays frame 1, Next is hidden, no stars show, and
            // the social loss counter goes up by one.
            case 0:
                {
                    FEndPic.PlayAnim(1);
                    FNextBtn.active = false;
                    for (int i = 0; i < FEndStarAy.Length; i++)
                    {
                        FEndStarAy[i].gameObject.active = false;
                    }
                    GameInfo.Instance().Stage.GameSocialData.LossNum ++;
                    break;
                }
            // Kinds 1 to 4 play frame 0 and start the star reveal. A star is earned only when
            // pScore is strictly greater than its threshold, so an equal score does not earn it.
            // Only kind 2 also hides Next.
            case 1:
                {
                    FEndPic.PlayAnim(0);
                    FIsShowStar = true;
                    FShowStarTime = 0.5f;
                    for (int i = 0; i < FStarAy.Length; i++)
                    {
                        // For example, thresholds {100, 200, 300} with a score of 250 give {true,
                        // true, false}.
                        FStarAy[i] =  pScore > FData.StartAy[i];
                    }
                    break;
                }
            case 2:
                {
                    FEndPic.PlayAnim(0);
                    FNextBtn.active = false;
                    FIsShowStar = true;
                    FShowStarTime = 0.5f;
                    for (int i = 0; i < FStarAy.Length; i++)
                    {
                        FStarAy[i] = pScore > FData.StartAy[i];
                    }
                    break;
                }
            case 3:
                {
                    FEndPic.PlayAnim(0);
                    FIsShowStar = true;
                    FShowStarTime = 0.5f;
                    for (int i = 0; i < FStarAy.Length; i++)
                    {
                        FStarAy[i] = pScore > FData.StartAy[i];
                    }
                    break;
                }
            case 4:
                {
                    FEndPic.PlayAnim(0);
                    FIsShowStar = true;
                    FShowStarTime = 0.5f;
                    for (int i = 0; i < FStarAy.Length; i++)
                    {
                        FStarAy[i] = pScore > FData.StartAy[i];
                    }
                    break;
                }
            // Kinds 10, 11, 20 and 21 do nothing here, since their layout is set after the switch;
            // any other kind skips the switch entirely.
            case 10:
                {
                    break;
                }
            case 11:
                {
                    break;
                }
            case 20:
                {
                    break;
                }
            case 21:
                {
                    break;
                }
        }
        if (pKind < 10)
        {
            FEndKind = pKind;
            // Starts at 1 so that Sum_score is left as it is; time and skill points are shown and
            // words are hidden.
            for (int i = 1; i < FObjNameAy.Length; i++)
            {
                FEndObjAy[i].gameObject.active = (i < 3);
            }
            transform.Find("Sum_Stage_Num").gameObject.SetActiveRecursively(true);
            transform.Find("Sum_Time_Num").gameObject.SetActiveRecursively(true);
            transform.Find("Sum_SP_Num").gameObject.SetActiveRecursively(true);
            SetStageNum();
            SetScoreNum(pScore);
            SetTimeNum(pTime);
            SetPointNum(pPoint);
        }
        else
        {
            FEndKind = pKind;
            // Next is hidden for these kinds, unless kind 11 in a HideWatering game turns it back
            // on just below.
            FNextBtn.active = false;
            for (int i = 0; i < FEndStarAy.Length; i++)
            {
                FEndStarAy[i].gameObject.active = false;
            }
            for (int i = 1; i < FObjNameAy.Length; i++)
            {
                FEndObjAy[i].gameObject.active = false;
            }
            if (FEndKind == 11 && GameManager.Instance().GetGameKind() == GameData.GameKind.HideWatering)
            {
                FNextBtn.active = true;
            }
            // Sum_words is shown only for kind 11 in a hidden watering or harvest game, and only
            // when pBol is true.
            if (FEndKind == 11)
            {
                if (GameManager.Instance().GetGameKind() == GameData.GameKind.HideWatering || GameManager.Instance().GetGameKind() == GameData.GameKind.HideHarvest)
                {
                    if (pBol)
                    {
                        FEndObjAy[3].gameObject.active = true;
                    }
                }
            }
            transform.Find("Sum_Stage_Num").gameObject.SetActiveRecursively(false);
            transform.Find("Sum_Time_Num").gameObject.SetActiveRecursively(false);
            transform.Find("Sum_SP_Num").gameObject.SetActiveRecursively(false);
            // Only the score digits are updated, because the stage, time and point groups were
            // disabled above.
            SetScoreNum(pScore);
        }
    }
}
