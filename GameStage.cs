/// <summary>
/// Holds per-stage configuration and progress, hidden-stage state and the social statistics that
/// GameSocia reads, and updates them when a stage ends. Stages are stored flat at index season *
/// GameData.STAGE_NUMBER + stage, which the getters, SaveStageData and SaveStageInfo all use.
/// SaveStageData records the best score, stars, best time and play time, opens the next stage and
/// may open the season's two hidden stages. SaveHideStage and SaveChallengeStage store hidden and
/// challenge results and then call GameInfo.Save. The getters return struct copies, so editing
/// their results leaves the arrays unchanged.
/// </summary>
public class GameStage {
    public struct StageInfo {
        public bool IsSave;
        public bool IsOpen;
        public int StarNum;
        public int GamePoints;
        public int GameScore;
        public int GameTime;
        public int DragonNum;
        public int[] GameLifeAy;
        /// <summary>
        /// pValue is not read. default(StageInfo) leaves GameLifeAy null, so an entry needs this
        /// constructor before SaveStageInfo copies lives into it.
        /// </summary>
        public StageInfo(int pValue) {
            IsSave = false;
            IsOpen = false;
            StarNum = 0;
            GamePoints = 0;
            GameScore = 0;
            GameTime = 0;
            DragonNum = 0;
            // Ten slots. SaveStageInfo copies this many values from pLifeAy, so that array needs
            // at least ten.
            GameLifeAy = new int[10];
            for(int i = 0; i < GameLifeAy.Length; ++i) {
                GameLifeAy[i] = 0;
            }
        }
    }
    public struct HideStage {
        public bool IsOpen;
        public bool IsAddPoint;
        public bool IsShowPass;
        public int GameTime;
        public int GameScore;
        public HideStage(int pValue) {
            IsOpen = false;
            IsAddPoint = false;
            IsShowPass = false;
            GameTime = 0;
            GameScore = 0;
        }
    }
    public struct SocialData {
        public bool LinkFB;
        public bool IsXmas;
        public bool IsNewYear;
        public bool IsComment;
        public int HighestScore;
        public int ThreeStarNum;
        public int AllStarNum;
        public int UmbrellaNum;
        public int PlayTime;
        public int AcmNum;
        public int LossNum;
        public bool[] SeasonClear;
        /// <summary>
        /// One flag per AcmNumAy milestone in GameSocia, so its length must stay three.
        /// </summary>
        public bool[] IsSendFB;
        public int[] MonsterAy;
        public int[] FlyMonsterAy;
        /// <summary>
        /// One best score per challenge stage, indexed by the pStageNo given to SaveChallengeStage.
        /// </summary>
        public int[] ChallengeScore;
        public SocialData(int pValue) {
            LinkFB = false;
            IsXmas = false;
            IsNewYear = false;
            IsComment = false;
            HighestScore = 0;
            ThreeStarNum = 0;
            AllStarNum = 0;
            UmbrellaNum = 0;
            PlayTime = 0;
            AcmNum = 0;
            LossNum = 0;
            SeasonClear = new bool[GameData.SEASON_NUMBER];
            for(int i = 0; i < SeasonClear.Length; ++i) {
                SeasonClear[i] = false;
            }
            IsSendFB = new bool[3];
            for(int i = 0; i < IsSendFB.Length; ++i) {
                IsSendFB[i] = false;
            }
            MonsterAy = new int[GameData.MONSTER_NUMBER];
            for(int i = 0; i < MonsterAy.Length; ++i) {
                MonsterAy[i] = 0;
            }
            FlyMonsterAy = new int[GameData.FLYMONSTER_NUMBER];
            for(int i = 0; i < FlyMonsterAy.Length; ++i) {
                FlyMonsterAy[i] = 0;
            }
            ChallengeScore = new int[3];
            for(int i = 0; i < ChallengeScore.Length; ++i) {
                ChallengeScore[i] = 0;
            }
        }
    }
    public struct StageData {
        public int Season;
        public int Lv;
        public int MonsterNum;
        public int[] MonsterAy;
        public int PosKind;
        public int AddMonsterTime;
        public int MaxMonster;
        public int FlyMonsterNum;
        public int AddFlyMonster1;
        public int AddFlyMonster2;
        public int MaxFlyMonster;
        public bool IsOpen;
        public int TimeScore;
        public int DelTimeScore;
        public int MaxScore;
        public int SpendTime;
        /// <summary>
        /// Star score thresholds. SaveStageData counts how many of them a new best score strictly
        /// exceeds.
        /// </summary>
        public int[] StartAy;
    }

    public int BuyPoint;
    public int DataValue = 1;
    /// <summary>
    /// Flat per-stage arrays indexed by season * STAGE_NUMBER + stage.
    /// </summary>
    public StageData[] StageDataAy = new StageData[GameData.SEASON_NUMBER * GameData.STAGE_NUMBER];
	public StageInfo[] StageInfoAy = new StageInfo[GameData.SEASON_NUMBER * GameData.STAGE_NUMBER];
    /// <summary>
    /// Two hidden stages per season. Index season*2 is checked after stage 4 of that season has a
    /// score, and season*2+1 after stage 9.
    /// </summary>
    public HideStage[] HideStageAy = new HideStage[GameData.SEASON_NUMBER * 2];
	public SocialData GameSocialData;
	
	/// <summary>
	/// Uses the season and stage currently selected in GameInfo and returns a copy.
	/// </summary>
	public StageData GetNowStageData() {
        return StageDataAy[GameInfo.Instance().GetSelSeason() * GameData.STAGE_NUMBER + GameInfo.Instance().GetSelStage()];
    }
    public StageInfo GetNowStageInfo() {
        return StageInfoAy[GameInfo.Instance().GetSelSeason() * GameData.STAGE_NUMBER + GameInfo.Instance().GetSelStage()];
    }
    /// <summary>
    /// Returns a copy, so writes must go through HideStageAy directly.
    /// </summary>
    public HideStage GetNowHideStage(int pNum) {
        return HideStageAy[pNum];
    }
    public void SaveStageData(int pSeason, int pStage, int pScore, int pTime) {
        int i = 0;
        int j = pSeason * GameData.STAGE_NUMBER + pStage;
        // Reads the high score through GameInfo.Instance().Stage but writes this object's field,
        // so the two must be the same object.
        if(pScore > GameInfo.Instance().Stage.GameSocialData.HighestScore) {
            GameSocialData.HighestScore = pScore;
        }
        // For example, with thresholds {1000, 2000, 3000} and no earlier score, 2500 sets MaxScore
        // to 2500 and StarNum to 2.
        if(pScore > StageDataAy[j].MaxScore) {
            StageDataAy[j].MaxScore = pScore;
            // Stars equal the number of StartAy thresholds the new best score beats, as the result
            // screen and the stage select count them, and they are recalculated only when MaxScore
            // improves.
            for(int k = 0; k < StageDataAy[j].StartAy.Length; ++k) {
                if(pScore > StageDataAy[j].StartAy[k]) {
                    ++i;
                }
            }
            StageInfoAy[j].StarNum = i; 
        }
        // A SpendTime of 0 means no time has been recorded yet, so the first time is always taken;
        // after that only a faster time replaces it.
        if(StageDataAy[j].SpendTime == 0 || pTime < StageDataAy[j].SpendTime) {
            StageDataAy[j].SpendTime = pTime;
        }
        GameSocialData.PlayTime += pTime;
        // Opens the next stage in flat order, which crosses into the next season's first stage.
        // The last stage has no successor.
        if(j + 1 < GameData.SEASON_NUMBER * GameData.STAGE_NUMBER) {
            StageDataAy[j + 1].IsOpen = true;
        }
        // Runs once the season's stage at index 4 has a score and the hidden stage is still
        // closed. It totals stars across all of the season's stages and compares the sum with
        // GameData.HIDESTAGE_OPENNUMAY[0].
        if(StageDataAy[pSeason * GameData.STAGE_NUMBER + 4].MaxScore > 0 && !HideStageAy[pSeason * 2].IsOpen) {
            i = 0;
            for(int k = 0; k < GameData.STAGE_NUMBER; ++k) {
                i += StageInfoAy[pSeason * GameData.STAGE_NUMBER + k].StarNum;
            }
            if(i >= GameData.HIDESTAGE_OPENNUMAY[0]) {
                HideStageAy[pSeason * 2].IsOpen = true;
            }
        }
        if(StageDataAy[pSeason * GameData.STAGE_NUMBER + 9].MaxScore > 0 && !HideStageAy[pSeason * 2 + 1].IsOpen) {
            i = 0;
            for(int k = 0; k < GameData.STAGE_NUMBER; ++k) {
                i += StageInfoAy[pSeason * GameData.STAGE_NUMBER + k].StarNum;
            }
            if(i >= GameData.HIDESTAGE_OPENNUMAY[1]) {
                HideStageAy[pSeason * 2 + 1].IsOpen = true;
            }
        }
    }
    /// <summary>
    /// Stores carry-over state in the entry after pStageNo, the stage played next. For the last
    /// stage there is no next entry, so it returns.
    /// </summary>
    public void SaveStageInfo(int pStageNo, int pPoints, int[] pLifeAy, int pDragonNum) {
        if(pStageNo + 1 >= GameData.SEASON_NUMBER * GameData.STAGE_NUMBER) {
            return;    
        }
        StageInfoAy[pStageNo + 1].IsSave = true;
        StageInfoAy[pStageNo + 1].GamePoints = pPoints;
        for(int i = 0; i < StageInfoAy[pStageNo + 1].GameLifeAy.Length; ++i) {
            StageInfoAy[pStageNo + 1].GameLifeAy[i] = pLifeAy[i];
        }
        StageInfoAy[pStageNo + 1].DragonNum = pDragonNum;
    }
    /// <summary>
    /// Keeps the best score. IsAddPoint becomes true once a score reaches
    /// GameData.HIDESTAGE_ADDSCORE for that stage and stays true. Every call ends with
    /// GameInfo.Save(0).
    /// </summary>
    public void SaveHideStage(int pStageNo, int pScore) {
        if(pStageNo >= GameData.SEASON_NUMBER * 2) {
            return;    
        }
        if(pScore > HideStageAy[pStageNo].GameScore) {
            HideStageAy[pStageNo].GameScore = pScore;
        }
        if(pScore >= GameData.HIDESTAGE_ADDSCORE[pStageNo] && !HideStageAy[pStageNo].IsAddPoint) {
            HideStageAy[pStageNo].IsAddPoint = true;
        }
        GameInfo.Instance().Save(0);
    }
    /// <summary>
    /// Only a new best is stored and submitted. pStageNo also selects the leaderboard in
    /// ChkSociaSubmit, so it should be 0 to 2. Every call ends with GameInfo.Save(1).
    /// </summary>
    public void SaveChallengeStage(int pStageNo, int pScore) {
        if(pScore > GameSocialData.ChallengeScore[pStageNo]) {
            GameSocialData.ChallengeScore[pStageNo] = pScore;
            GameSocia.Instance().ChkSociaSubmit(pStageNo, pScore);
        }
        GameInfo.Instance().Save(1);
    }
    /// <summary>
    /// XOR with a fixed key is its own inverse, so DecodeValue(EncodeValue(n)) equals n. For
    /// example, 100 ^ 79 = 43 and 43 ^ 79 = 100.
    /// </summary>
    public int EncodeValue(int num)
	{
		return num ^ 79;
	}
	
	public int DecodeValue(int num)
	{
		return num ^ 79;
	}
}
