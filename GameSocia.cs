/*
 * Checks saved play statistics against fixed threshold tables, unlocks the achievements they
 * qualify for through a shared social manager, submits challenge scores to leaderboards, and posts
 * a localized wall message through a Facebook wrapper when the achievement count passes set
 * milestones. DoInitialize must run first. It creates the single instance and stores both services
 * in static fields that every other method reads. ChkSociaAchievement and SetAllSocia follow the
 * same path: gate by platform, read the link state, walk each table while counting entries in
 * FValue, then, only when logged in to Facebook, compare that count with AcmNumAy and mark each
 * milestone so it posts once. GameStage calls ChkSociaSubmit when a challenge best score improves.
 */
using UnityEngine;

public class GameSocia {
     /// <summary>
     /// Static, so every caller of Instance() uses the services given to the first DoInitialize
     /// call; later calls skip the assignment because FInstance already exists.
     /// </summary>
     private static SocialManager FSocialMag;
     private static CGFacebook FCGFacebook;
	 /// <summary>
	 /// Recomputed from the platform at the start of each public method; only Android and iPhone
	 /// builds get past the gate.
	 /// </summary>
	 private bool FIsChk;
	 /// <summary>
	 /// When false, the scans still count qualifying entries in FValue but skip the
	 /// UnlockAchievement calls, except in SetAllSocia, where it only gates the Facebook unlock.
	 /// </summary>
	 private bool FIsLink;
     /// <summary>
     /// Number of achievements the current data qualifies for. It is reset to 0 at the start of
     /// each scan and compared with AcmNumAy at the end.
     /// </summary>
     private int FValue;
     /// <summary>
     /// Ascending kill thresholds. Column j of MosAcmName pairs with entry j, so a monster type
     /// with 60 kills passes 1 and 50 and adds 2 to FValue.
     /// </summary>
     public int[] KillMosNumAy = new int[4] {1, 50, 500, 1000};
	 /// <summary>
	 /// Thresholds for flying monster kills, paired by column with FMosAcmName.
	 /// </summary>
	 public int[] KillFlyMosNumAy = new int[4] {1, 30, 50, 100};
	 /// <summary>
	 /// Score thresholds applied to each of the three challenge stages. Row i of ChaAcName is
	 /// challenge stage i, and column j is threshold j.
	 /// </summary>
	 private int[] ChallengeScoreAy = new int[3] {2000, 3000, 4000};
	 private int[] HighestScoreAy = new int[3] {1000, 3000, 5000};
     private int[] ThreeStarAy = new int[2] {10, 30};
     private int[] AllStarAy = new int[4] {30, 60, 90, 120};
     public int[] UmbrellaAy = new int[3] {10, 30, 50};
     private int[] PlayTimeAy = new int[3] {300, 600, 1800};
	 private int[] AcmNumAy = new int[3] {1, 5, 30};
	 /// <summary>
	 /// Message prefixes indexed by GameInfo.Language. AcmStringE holds the matching suffixes, and
	 /// the milestone number goes between them, so both arrays must keep the same language order
	 /// and length.
	 /// </summary>
	 private string[] AcmStringS = new string[5] {"在 Fruit Heroes 獲得 ", "Obtain ", "「フルーツ　ヒーローズ」で ", "굿잡! Fruit Heroes 에서 ", "在 水果英雄 获得 "};
     private string[] AcmStringE = new string[5] {" 項成就，真是厲害啊!", " achivements in Fruit Heros, awesome!", " 個のトロフィーを取得しました。すごいです！", " 성취를 획득하셨습니다!", " 项成就，真是厉害啊！"};
	 /// <summary>
	 /// Number of losses needed for the single loss achievement.
	 /// </summary>
	 private int LossNum = 3;
     /// <summary>
     /// Achievement IDs by ground monster type (row) and kill threshold (column). The scans index
     /// rows up to GameData.MONSTER_NUMBER.
     /// </summary>
     private string[,] MosAcmName = new string[3, 4] {{"1204032", "1204042", "1204052", "1204062"}, 
                                                     {"1204072", "1204082", "1204092", "1204102"}, 
                                                     {"1204122", "1204132", "1204142", "1204152"}};
     /// <summary>
     /// Rows are indexed by flying monster type up to GameData.FLYMONSTER_NUMBER, and columns
     /// follow KillFlyMosNumAy.
     /// </summary>
     private string[,] FMosAcmName = new string[5, 4] {{"1204392", "1204402", "1204412", "1204422"}, 
                                                       {string.Empty, string.Empty, string.Empty, string.Empty}, 
                                                       {"1204222", "1204232", "1204262", "1204282"}, 
                                                       {"1204162", "1204172", "1204182", "1204202"},
                                                       {"1204332", "1204342", "1204372", "1204382"}};
     private string[,] ChaAcName = new string[3, 3] {{"1203572", "1203582", "1203592"}, 
                                                     {"1203702", "1203712", "1203732"}, 
                                                     {"1203752", "1203762", "1203782"}};
     private string[] HigStageAcName = new string[3] {"1203442", "1203452", "1203462"};
     private string[] TStarAcName = new string[2] {"1203422", "1203432"};
     private string[] AStarAcName = new string[4] {"1203512", "1203522", "1203532", "1203542"};
     /// <summary>
     /// Indexed by the same position as Stage.HideStageAy, so entry i unlocks when hidden stage i
     /// is open.
     /// </summary>
     private string[] HideOpenAcName = new string[10] {"1203602", "1203612", "1203622", "1203632", string.Empty, 
                                                       "1203642", "1203662", "1203672", "1203682", string.Empty};
     private string[] SeaClearAcName = new string[5] {"1203472", "1203482", "1203492", "1203502", string.Empty};
     /// <summary>
     /// Indexed by season. ChkSociaAchievement limits the season-clear unlock to the first four
     /// seasons, but the boss unlock applies to every season, including the fifth entry here.
     /// </summary>
     private string[] KillBossAcName = new string[5] {"1204442", "1204462", "1204472", "1204482", "1447112"};
     private string[] UmbrellaAcName = new string[3] {"1203912", "1203922", "1203932"};
     private string[] PlayTimeAcName = new string[3] {"1203362", "1203372", "1203382"};
     public GameSocia() {}
	 /// <summary>
	 /// Null until DoInitialize runs, so Instance() returns null before that.
	 /// </summary>
	 private static GameSocia FInstance = null;

     /// <summary>
     /// Creates the singleton only once and keeps the first services passed in. The ref parameters
     /// are only read.
     /// </summary>
     public static void DoInitialize(ref SocialManager pSocialMag, ref CGFacebook pCGFacebook) {
         if(FInstance == null) {
			 FInstance = new GameSocia();
             FSocialMag = pSocialMag;
             FCGFacebook = pCGFacebook;
         }
     }
     public static GameSocia Instance() {
         return FInstance;
     }
     /// <summary>
     /// Rescans all stored statistics and unlocks each achievement whose threshold is met, on every
     /// call. Off Android and iPhone, or without a social manager, it returns before counting
     /// anything.
     /// </summary>
     public void ChkSociaAchievement() {
         switch(Application.platform) {
             case RuntimePlatform.Android:
                 FIsChk = true;
                 break;
             case RuntimePlatform.IPhonePlayer:
                 FIsChk = true;
                 break;
             default:
                 FIsChk = false;
                 break;
         }
         if(!FSocialMag || !FIsChk) {
             Debug.Log("SocialMag Error!");
             return;    
         }
         // On Android the link flag is forced off, so there this method counts achievements
         // without unlocking any. iPhone unlocks only when the social manager reports a link.
         if(Application.platform == RuntimePlatform.Android) {
             FIsLink = false;
         }
         else {
             if(!FSocialMag.GetIsLink()) {
                 FIsLink = false;
                 Debug.Log("SocialMag Not Link!");
             }
             else {
                 FIsLink = true;
             }
         }
         // Counting runs whether or not the manager is linked, so the Facebook milestones below
         // can still be reached on Android.
         FValue = 0;
         // A monster type can pass several thresholds at once. For example, 500 kills meets 1, 50
         // and 500, adding three to FValue.
         for(int i = 0; i < GameData.MONSTER_NUMBER; ++i) {
             for(int j = 0; j < KillMosNumAy.Length; ++j) {
                 if(GameInfo.Instance().Stage.GameSocialData.MonsterAy[i] >= KillMosNumAy[j]) {
                     if(FIsLink) {
                         FSocialMag.UnlockAchievement(MosAcmName[i, j]);
                     }
                     ++FValue;
                 }
             }
         }
		 for(int i = 0; i < GameData.FLYMONSTER_NUMBER; ++i) {
			 for(int j = 0; j < KillFlyMosNumAy.Length; ++j) {
				 if(GameInfo.Instance().Stage.GameSocialData.FlyMonsterAy[i] >= KillFlyMosNumAy[j]) {
					 if(FIsLink) {
						 FSocialMag.UnlockAchievement(FMosAcmName[i, j]);
					 }
					 ++FValue;
				 }
			 }
		 }
         // Three challenge stages, matching the three ChallengeScore entries and ChaAcName rows. A
         // best of 3500 on one stage passes 2000 and 3000.
         for(int i = 0; i < 3; ++i) {
             for(int j = 0; j < ChallengeScoreAy.Length; ++j) {
                 if(GameInfo.Instance().Stage.GameSocialData.ChallengeScore[i] >= ChallengeScoreAy[j]) {
                     if(FIsLink) {
                         FSocialMag.UnlockAchievement(ChaAcName[i, j]);
                     }
                     ++FValue;
                 }
             }
         }
         // The single best score across stages is compared with each threshold. For example, 3200
         // passes 1000 and 3000.
         for(int i = 0; i < HighestScoreAy.Length; ++i) {
             if(GameInfo.Instance().Stage.GameSocialData.HighestScore >= HighestScoreAy[i]) {
                 if(FIsLink) {
                     FSocialMag.UnlockAchievement(HigStageAcName[i]);
                 }
                 ++FValue;
             }
         }
         for(int i = 0; i < ThreeStarAy.Length; ++i) {
             if(GameInfo.Instance().Stage.GameSocialData.ThreeStarNum >= ThreeStarAy[i]) {
                 if(FIsLink) {
                     FSocialMag.UnlockAchievement(TStarAcName[i]);
                 }
                 ++FValue;
             }
         }
         for(int i = 0; i < AllStarAy.Length; ++i) {
             if(GameInfo.Instance().Stage.GameSocialData.AllStarNum >= AllStarAy[i]) {
                 if(FIsLink) {
                     FSocialMag.UnlockAchievement(AStarAcName[i]);
                 }
                 ++FValue;
             }
         }
         // One achievement for each hidden stage that is open.
         for(int i = 0; i < GameInfo.Instance().Stage.HideStageAy.Length; ++i) {
             if(GameInfo.Instance().Stage.HideStageAy[i].IsOpen) {
                 if(FIsLink) {
                     FSocialMag.UnlockAchievement(HideOpenAcName[i]);
                 }
                 ++FValue;
             }
         }
         // A cleared season counts two achievements (season clear and boss) for indices 0 to 3 and
         // one (boss only) from index 4 on.
         for(int i = 0; i < GameInfo.Instance().Stage.GameSocialData.SeasonClear.Length; ++i) {
             if(GameInfo.Instance().Stage.GameSocialData.SeasonClear[i]) {
                 if(FIsLink) {
                     if(i < 4) {
                         FSocialMag.UnlockAchievement(SeaClearAcName[i]);
                     }
                     FSocialMag.UnlockAchievement(KillBossAcName[i]);
                 }
                 if(i < 4) {
                     ++FValue;
                 }
                 ++FValue;    
             }
         }
         for(int i = 0; i < UmbrellaAy.Length; ++i) {
             if(GameInfo.Instance().Stage.GameSocialData.UmbrellaNum >= UmbrellaAy[i]) {
                 if(FIsLink) {
                     FSocialMag.UnlockAchievement(UmbrellaAcName[i]);
                 }
                 ++FValue;
             }
         }
         for(int i = 0; i < PlayTimeAy.Length; ++i) {
             if(GameInfo.Instance().Stage.GameSocialData.PlayTime >= PlayTimeAy[i]) {
                 if(FIsLink) {
                     FSocialMag.UnlockAchievement(PlayTimeAcName[i]);
                 }
                 ++FValue;
             }
         }
         if(GameInfo.Instance().Stage.GameSocialData.LossNum >= LossNum) {
             if(FIsLink) {
                 FSocialMag.UnlockAchievement("1203792");
             }
             ++FValue;      
         }
		 // Holiday achievements need DefineCenter's date check plus the hero use count. The
		 // GameSocialData flag is set only when linked, but FValue rises either way.
		 if(DefineCenter.IsXmas() && GameInfo.Instance().FIsUseHeroNum >= 1) {
			 if(FIsLink) {
                 GameInfo.Instance().Stage.GameSocialData.IsXmas = true;
				 FSocialMag.UnlockAchievement("1413542");
			 }
             ++FValue;	 
		 }
         // Same pattern as the holiday check above, but it needs at least two dragon uses.
         if(DefineCenter.IsNewYear() && GameInfo.Instance().FIsUseDragonNum >= 2) {
             if(FIsLink) {
                 GameInfo.Instance().Stage.GameSocialData.IsNewYear = true;
                 FSocialMag.UnlockAchievement("1447102");
             }
             ++FValue;      
         }
         // Everything after this needs the Facebook wrapper. Without it, or without a login, the
         // milestone posts are skipped, while the unlocks above have already happened.
         if(!FCGFacebook) {
             Debug.Log("Facebook Error");
             return;
         }
         if(!FCGFacebook.GetIsLoggedIn()) {
             return;
         }
		 // Being logged in sets LinkFB, so the next test always passes and the Facebook
		 // achievement is counted on every logged-in scan.
		 GameInfo.Instance().Stage.GameSocialData.LinkFB = true;
		 if(GameInfo.Instance().Stage.GameSocialData.LinkFB) {
			 if(FIsLink) {
         	    FSocialMag.UnlockAchievement("1203842");
			 }
			 ++FValue;
		 }
		 // Each milestone posts once because IsSendFB[i] is set before posting. For example, an
		 // FValue of 12 posts milestones 1 and 5 on the first run and neither again, leaving 30
		 // pending.
		 for(int i = 0; i < AcmNumAy.Length; ++i) {
			 if((FValue >= AcmNumAy[i]) && (!GameInfo.Instance().Stage.GameSocialData.IsSendFB[i])) {
                 GameInfo.Instance().Stage.GameSocialData.IsSendFB[i] = true;
				 // The message text is the language prefix, the milestone number and the suffix,
				 // so Language must index both string arrays.
				 FCGFacebook.PostMessageOnWallDialog(string.Empty,
					"http://203.0.113.10/Fruitheroes/Fruit.jpg",
					"http://www.facebook.com/fruitheroes",
					"Fruit Heroes",
					AcmStringS[GameInfo.Instance().Language] + AcmNumAy[i] + AcmStringE[GameInfo.Instance().Language],
					string.Empty);
			 }
		 }
     }
     /// <summary>
     /// Submits pScore to one of three leaderboards chosen by pKind 0 to 2; any other value submits
     /// nothing. iPhone submits unconditionally, and Android submits only when the manager reports
     /// a link.
     /// </summary>
     public void ChkSociaSubmit(int pKind, int pScore) {
         switch(Application.platform) {
             case RuntimePlatform.IPhonePlayer:
                 FIsChk = true;
                 break;
             case RuntimePlatform.Android:
                 if(FSocialMag.GetIsLink()) {
                     FIsChk = true;
                 }
                 else {
                     FIsChk = false;
                 }
                 break;
             default:
                 FIsChk = false;
                 break;
         }
         if(!FSocialMag || !FIsChk) {
             Debug.Log("SocialMag Error!");
             return;    
         }
         switch(pKind) {
             case 0:
                 FSocialMag.SubmitScore("889447", pScore);
                 break;
             case 1:
                 FSocialMag.SubmitScore("889457", pScore);
                 break;
             case 2:
                 FSocialMag.SubmitScore("889467", pScore);
                 break;   
         }
     }
	 /// <summary>
	 /// Unlocks every achievement in the tables without comparing stored statistics with
	 /// thresholds; the Debug.Log calls only print values and thresholds. Unlike
	 /// ChkSociaAchievement, it unlocks even when not linked and sets the Xmas and NewYear flags
	 /// unconditionally. FValue ends at the full table count, so any unsent Facebook milestone it
	 /// reaches gets posted.
	 /// </summary>
	 public void SetAllSocia() {
		 switch(Application.platform) {
             case RuntimePlatform.Android:
                 FIsChk = true;
                 break;
             case RuntimePlatform.IPhonePlayer:
                 FIsChk = true;
                 break;
             default:
                 FIsChk = false;
                 break;
         }
         if(!FSocialMag || !FIsChk) {
             Debug.Log("SocialMag Error!");
             return;    
         }
         // Android also checks the link here. In this method FIsLink only gates the Facebook
         // unlock further down.
         if(!FSocialMag.GetIsLink()) {
             FIsLink = false;
             Debug.Log("SocialMag Not Link!");
         }
         else {
             FIsLink = true;
         }
         FValue = 0;
         for(int i = 0; i < GameData.MONSTER_NUMBER; ++i) {
             for(int j = 0; j < KillMosNumAy.Length; ++j) {
                 Debug.Log(GameInfo.Instance().Stage.GameSocialData.MonsterAy[i]);
                 Debug.Log(KillMosNumAy[j]);
                 FSocialMag.UnlockAchievement(MosAcmName[i, j]);
                 ++FValue;  
             }
         }
         for(int i = 0; i < GameData.FLYMONSTER_NUMBER; ++i) {
            for(int j = 0; j < KillFlyMosNumAy.Length; ++j) {
                Debug.Log(GameInfo.Instance().Stage.GameSocialData.FlyMonsterAy[i]);
                Debug.Log(KillFlyMosNumAy[j]);
                FSocialMag.UnlockAchievement(FMosAcmName[i, j]);
                ++FValue; 
            }
         }
         for(int i = 0; i < 3; ++i) {
             for(int j = 0; j < ChallengeScoreAy.Length; ++j) {
                 Debug.Log(GameInfo.Instance().Stage.GameSocialData.ChallengeScore[i]);
                 Debug.Log(KillMosNumAy[j]);
				 FSocialMag.UnlockAchievement(ChaAcName[i, j]);
				 ++FValue;
             }
         }
         for(int i = 0; i < HighestScoreAy.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.GameSocialData.HighestScore);
             Debug.Log(HighestScoreAy[i]);
             FSocialMag.UnlockAchievement(HigStageAcName[i]);
             ++FValue;
         }
         for(int i = 0; i < ThreeStarAy.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.GameSocialData.ThreeStarNum);
             Debug.Log(ThreeStarAy[i]);
             FSocialMag.UnlockAchievement(TStarAcName[i]);
             ++FValue;
         }
         for(int i = 0; i < AllStarAy.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.GameSocialData.AllStarNum);
             Debug.Log(AllStarAy[i]);
             FSocialMag.UnlockAchievement(AStarAcName[i]);
             ++FValue;
         }
         for(int i = 0; i < GameInfo.Instance().Stage.HideStageAy.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.HideStageAy[i].IsOpen);
             FSocialMag.UnlockAchievement(HideOpenAcName[i]);
             ++FValue;
         }
         // Each season adds two to FValue whether or not it was cleared.
         for(int i = 0; i < GameInfo.Instance().Stage.GameSocialData.SeasonClear.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.GameSocialData.SeasonClear[i]);
			 FSocialMag.UnlockAchievement(SeaClearAcName[i]);
             FSocialMag.UnlockAchievement(KillBossAcName[i]);
             ++FValue;
             ++FValue;    
         }
         for(int i = 0; i < UmbrellaAy.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.GameSocialData.UmbrellaNum);
             Debug.Log(UmbrellaAy[i]);
             FSocialMag.UnlockAchievement(UmbrellaAcName[i]);
             ++FValue;
         }
         for(int i = 0; i < PlayTimeAy.Length; ++i) {
             Debug.Log(GameInfo.Instance().Stage.GameSocialData.PlayTime);
             Debug.Log(PlayTimeAy[i]);
             FSocialMag.UnlockAchievement(PlayTimeAcName[i]);
             ++FValue;
         }
         Debug.Log(GameInfo.Instance().Stage.GameSocialData.LossNum);
         Debug.Log(LossNum);
         FSocialMag.UnlockAchievement("1203792");
         ++FValue;      
		 Debug.Log(GameInfo.Instance().FIsUseHeroNum);
         GameInfo.Instance().Stage.GameSocialData.IsXmas = true;
		 FSocialMag.UnlockAchievement("1413542");
         ++FValue;	 
         Debug.Log(GameInfo.Instance().FIsUseDragonNum);
         GameInfo.Instance().Stage.GameSocialData.IsNewYear = true;
         FSocialMag.UnlockAchievement("1447102");
         ++FValue;   
         // From here the Facebook milestone logic matches ChkSociaAchievement.
         if(!FCGFacebook) {
             Debug.Log("Facebook Error");
             return;
         }
         if(!FCGFacebook.GetIsLoggedIn()) {
             return;
         }
         GameInfo.Instance().Stage.GameSocialData.LinkFB = true;
         if(GameInfo.Instance().Stage.GameSocialData.LinkFB) {
             if(FIsLink) {
                 FSocialMag.UnlockAchievement("1203842");
             }
             ++FValue;
         }
         for(int i = 0; i < AcmNumAy.Length; ++i) {
             if((FValue >= AcmNumAy[i]) && (!GameInfo.Instance().Stage.GameSocialData.IsSendFB[i])) {
                 GameInfo.Instance().Stage.GameSocialData.IsSendFB[i] = true;
                 FCGFacebook.PostMessageOnWallDialog(string.Empty,
                    "http://203.0.113.10/Fruitheroes/Fruit.jpg",
                    "http://www.facebook.com/fruitheroes",
                    "Fruit Heroes",
                    AcmStringS[GameInfo.Instance().Language] + AcmNumAy[i] + AcmStringE[GameInfo.Instance().Language],
                    string.Empty);
             }
         }
	 }
}
