/*
 * Holds saved stage progress and the current stage selection in one shared object; DoInitialize
 * creates it once and Instance returns it. Load reads the save file from the persistent data
 * folder, or falls back to the bundled stage data with results zeroed. Old-format saves are
 * rebuilt by DoChangeValue. LoadData and SaveData derive per-season star totals and the skill and
 * monster flags from the stage arrays. Save copies results into StageInfoAy, then writes the whole
 * GameStage as XML.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GameInfo {
	/*----------------參數變數集變數---------------------*/
	private const string PlayerName = "FruitHeroes";
	
	public int Version = 0;
	public int Language = 0;
	/// <summary>
	/// Resources path of the bundled stage XML, used when no save can be read and when rebuilding
	/// an old save.
	/// </summary>
	const string STAGEDATA_FILENAME = "4.Data/GameStage";
	/// <summary>
	/// File name under Application.persistentDataPath; Load reads it and Save writes it.
	/// </summary>
	const string STAGEINFO_FILENAME = "StageInfo";

	// 遊戲數值金鑰
	public int GameKey = 2;

	// 選取的關卡
	private int FSelSeason = -1;
	/// <summary>
	/// Season and stage selection start at -1 until set; NextStage and BackStage keep them within
	/// SEASON_NUMBER and STAGE_NUMBER.
	/// </summary>
	private int FSelStage = -1;
	
	// 遊戲結束後的分數
	private int FGamePoints = 0;
	/// <summary>
	/// Load copies Stage.BuyPoint here exactly as stored, with no decoding step.
	/// </summary>
	private int FGameBuyPoints = 0;

	public bool FTestGame = false;

	// 關卡數值
	public GameStage Stage = new GameStage();
	XmlSerializer FFormatter = new XmlSerializer(typeof(GameStage));

	// 是否開啟技能
	private bool[] FGameSkill = new bool[4];
	// 是否開新的元素果果
	private bool[] FGameNewMonster = new bool[7];

	// 隱藏關卡的關卡表
	private int[] FHideStarAy = new int[2];
	// 各季的獲得星星數
	private int[] FSeasonStarAy = new int[GameData.SEASON_NUMBER];
	// Hero/Dragon use number
	public int FIsUseHeroNum = 0;
	public int FIsUseDragonNum = 0;
	// 音量
	private float FVolume = 0;
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	private static GameInfo FInstance = null;
	/// <summary>
	/// Returns null until DoInitialize has run.
	/// </summary>
	public static GameInfo Instance() {
		return FInstance;
	}
	
	/// <summary>
	/// A second call keeps the existing instance and all of its state.
	/// </summary>
	public static void DoInitialize() {
		if (FInstance != null) {
			return;
		}
		FInstance = new GameInfo();
	}
	
	/// <summary>
	/// 讀取成績
	/// </summary>
	public void Load() {
		// Stays false if the file is missing, cannot be parsed, or any later step throws, and then
		// the fallback below runs.
		bool LLoadData = false;
		string name = string.Empty;
		try {
			name = Application.persistentDataPath + "/" + STAGEINFO_FILENAME;
			if (System.IO.File.Exists(name)) {
				Stage = XmlSL<GameStage>.LoadXmlData(name);
			}
			else {
				Stage = null;
			}
			
			if (Stage != null) {
				// DataValue is raised to 3 before DoChangeValue, because the rebuilt data copies
				// this value and saves it, so the next Load skips the rebuild.
				if (Stage.DataValue <= 2) {
					Stage.DataValue = 3;
					this.DoChangeValue();
				}
				this.LoadData();
				LLoadData = true;
			}
		}
		catch {
			// Stage may already hold partly loaded data here, but the fallback below replaces it.
			Debug.Log("LoadDataFile Error!");
		}
		
		// With no save file, or one that cannot be read, the bundled stage data is loaded and every
		// result, hidden stage and social entry is reset to zero before use.
		if (!LLoadData) {
			TextAsset LAsset = (TextAsset)Resources.Load(STAGEDATA_FILENAME , typeof(TextAsset));
			// On this early return SetGameBuyPoints is skipped, and Stage can be left null.
			if (LAsset == null) {
				Debug.Log("LoadXmlFile Error!");
				return;
			}
			
			if (LAsset != null) {
				Stage = XmlSL<GameStage>.LoadXmlData(LAsset);
			}

			Stage.BuyPoint = Stage.EncodeValue(0);
			for (int LI = 0; LI < Stage.StageInfoAy.Length; LI++) {
				Stage.StageInfoAy[LI] = new GameStage.StageInfo(0);
				Stage.StageInfoAy[LI].GamePoints = Stage.EncodeValue(0);
			}
			for (int LI = 0; LI < Stage.HideStageAy.Length; LI++) {
				Stage.HideStageAy[LI] = new GameStage.HideStage(0);
			}
			
			Stage.GameSocialData = new GameStage.SocialData(0);
			// Marks the fresh data as the current format, so a later Load of its saved copy does
			// not run DoChangeValue.
			Stage.DataValue = 3;
		}
		SetGameBuyPoints(Stage.BuyPoint);
	}
	
	/// <summary>
	/// 存檔
	/// 0=遊戲存檔
	/// 1=設定存檔
	/// </summary>
	/// <param name='pKind'>
	/// P_kind.
	/// </param>
	public void Save(int pKind) {
		// Only kind 0 recomputes results and checks achievements; any other kind writes Stage as
		// it is, which is how DoChangeValue saves with 1.
		if (pKind == 0) {
			this.SaveData();
			GameSocia.Instance().ChkSociaAchievement();
		}
		try {
			string name = Application.persistentDataPath + "/" + STAGEINFO_FILENAME;
			// Write failures are only logged, so callers cannot tell whether the file was saved.
			XmlSL<GameStage>.SaveXmlData(name, Stage);
			Debug.Log("SaveStage_OK!!");
		}
		catch {
			Debug.Log("SaveStage_Error!!");
		}
	}
	
	/// <summary>
	/// 讀取
	/// </summary>
	private void LoadData() {
		int LSta;
		
		// Index LI is season LI / STAGE_NUMBER and stage LI % STAGE_NUMBER, and each season's
		// total is cleared at its stage 0. With 10 stages per season, LI 12 is season 1, stage 2.
		for (int LI = 0; LI < Stage.StageDataAy.Length; LI++) {
			LSta = LI % GameData.STAGE_NUMBER;
			if (LSta == 0) {
				FSeasonStarAy[LI / GameData.STAGE_NUMBER] = 0;
			}
			// One star for each of the three StartAy thresholds the score strictly exceeds; with
			// thresholds 100, 200 and 300, a score of 200 gives 1 star and 250 gives 2.
			for (int LJ = 0; LJ < 3; LJ++) {
				if (Stage.StageInfoAy[LI].GameScore > Stage.StageDataAy[LI].StartAy[LJ]) {
					FSeasonStarAy[LI / GameData.STAGE_NUMBER]++;
				}
			}
		}

		// A skill counts as unlocked when its stage is open and has a positive best score; skills
		// 0 and 1 both follow stage 2.
		FGameSkill[0] = Stage.StageDataAy[2].IsOpen && (Stage.StageDataAy[2].MaxScore > 0);
		FGameSkill[1] = Stage.StageDataAy[2].IsOpen && (Stage.StageDataAy[2].MaxScore > 0);
		FGameSkill[2] = Stage.StageDataAy[3].IsOpen && (Stage.StageDataAy[3].MaxScore > 0);
		FGameSkill[3] = Stage.StageDataAy[6].IsOpen && (Stage.StageDataAy[6].MaxScore > 0);
		// Monster flags check only MaxScore, not IsOpen; SaveData repeats this same mapping.
		FGameNewMonster[0] = Stage.StageDataAy[0].MaxScore > 0;
		FGameNewMonster[1] = Stage.StageDataAy[4].MaxScore > 0;
		FGameNewMonster[2] = Stage.StageDataAy[2].MaxScore > 0;
		FGameNewMonster[3] = Stage.StageDataAy[3].MaxScore > 0;
		FGameNewMonster[4] = Stage.StageDataAy[23].MaxScore > 0;
		FGameNewMonster[5] = Stage.StageDataAy[33].MaxScore > 0;
		FGameNewMonster[6] = Stage.StageDataAy[13].MaxScore > 0;
	}
	
	/// <summary>
	/// 存檔
	/// </summary>
	private void SaveData() {
		bool LIsBoss;
		int LSea;
		int LSta;
		int LC = 0;
		int LB = 0;
		int LStarSum = 0;
		// Cleared here and set again at the end from the loop's count.
		Instance().Stage.GameSocialData.ThreeStarNum = 0;
		for (int LI = 0; LI < Stage.StageDataAy.Length; LI++) {
			LSea = LI / GameData.STAGE_NUMBER;
			LSta = LI % GameData.STAGE_NUMBER;
			if (LSta == 0) {
				LIsBoss = false;
				FSeasonStarAy[LSea] = 0;
			}
			// StageDataAy holds the live results; they are copied into StageInfoAy before its
			// StarNum is read.
			Stage.StageInfoAy[LI].IsOpen = Stage.StageDataAy[LI].IsOpen;
			Stage.StageInfoAy[LI].GameScore = Stage.StageDataAy[LI].MaxScore;
			Stage.StageInfoAy[LI].GameTime = Stage.StageDataAy[LI].SpendTime;
			LC = Stage.StageInfoAy[LI].StarNum;
			FSeasonStarAy[LSea] += LC;
			LB += LC;
			// Stages with three or more stars add to ThreeStarNum.
			if (LC >= 3) { LStarSum++; }
			// LIsBoss is overwritten for every stage, so SeasonClear depends only on stage 9 of
			// each season being open with a positive score.
			if (Stage.StageInfoAy[LI].IsOpen && (Stage.StageInfoAy[LI].GameScore > 0)) {
				LIsBoss = true;
			}
			else {
				LIsBoss = false;
			}
			if (LSta == 9) {
				Instance().Stage.GameSocialData.SeasonClear[LSea] = LIsBoss;
			}
		}
		Instance().Stage.GameSocialData.AllStarNum = LB;
		Instance().Stage.GameSocialData.ThreeStarNum = LStarSum;
		
		FGameNewMonster[0] = Stage.StageDataAy[0].MaxScore > 0;
		FGameNewMonster[1] = Stage.StageDataAy[4].MaxScore > 0;
		FGameNewMonster[2] = Stage.StageDataAy[2].MaxScore > 0;
		FGameNewMonster[3] = Stage.StageDataAy[3].MaxScore > 0;
		FGameNewMonster[4] = Stage.StageDataAy[23].MaxScore > 0;
		FGameNewMonster[5] = Stage.StageDataAy[33].MaxScore > 0;
		FGameNewMonster[6] = Stage.StageDataAy[13].MaxScore > 0;
	}
	
	/// <summary>
	/// 轉換關卡
	/// </summary>
	public void NextStage() {
		// Pre-increment; moving past the last stage goes to stage 0 of the next season, and past
		// the last season it returns to season 0.
		if ((++FSelStage) >= GameData.STAGE_NUMBER) {
			FSelStage = 0;
			if ((++FSelSeason) >= GameData.SEASON_NUMBER) {
				FSelSeason = 0;
			}
		}
	}
	
	/// <summary>
	/// Backs the stage.
	/// </summary>
	public void BackStage() {
		// Mirror of NextStage: going below stage 0 moves to the last stage of the previous season,
		// wrapping to the last season.
		if ((--FSelStage) < 0) {
			FSelStage = GameData.STAGE_NUMBER - 1;
			if ((--FSelSeason) < 0) {
				FSelSeason = GameData.SEASON_NUMBER - 1;
			}
		}
	}
	
	/// <summary>
	/// 設定目前賺起的積分
	/// </summary>
	public void SetGamePoints(int pGamePoints) {
		FGamePoints = pGamePoints;
	}
	
	/// <summary>
	/// 設定購買積分
	/// </summary>
	/// <param name="pGameBuyPoints"></param>
	public void SetGameBuyPoints(int pGameBuyPoints) {
		FGameBuyPoints = pGameBuyPoints;
	}
	
	/// <summary>
	/// 設定選擇到哪一關
	/// </summary>
	public void SetSelSeason(int pSeason) {
		FSelSeason = pSeason;
	}
	
	/// <summary>
	/// 設定選擇到哪一關
	/// </summary>
	public void SetSelStage(int pStage) {
		FSelStage = pStage;
	}
	
	/// <summary>
	/// 取得目前選則的季節
	/// </summary>
	public int GetSelSeason() {
		return FSelSeason;
	}
	
	/// <summary>
	/// 取得目前選擇到哪一關
	/// </summary>
	public int GetSelStage() {
		return FSelStage;
	}
	
	/// <summary>
	/// 取得目前賺起的積分
	/// </summary>
	public int GetGamePoints() {
		return FGamePoints;
	}

	/// <summary>
	/// 取得購買的積分
	/// </summary>
	/// <returns></returns>
	public int GetGameBuyPoints() {
		return FGameBuyPoints;
	}

	/// <summary>
	/// 獲取該季的總星星數
	/// </summary>
	public int GetSeasonStar(int pKind) {
		// Totals are only filled in after LoadData or SaveData has run.
		return FSeasonStarAy[pKind];
	}
	
	/// <summary>
	/// 讀取隱藏關卡解開的星星數
	/// </summary>
	/// <param name="pKind"></param>
	public int GetHideStar(int pKind) {
		return FHideStarAy[pKind];
	}
	
	/// <summary>
	/// 設定開啟的隱藏關卡數
	/// </summary>
	/// <param name="pKind"></param>
	/// <param name="pNum"></param>
	public void SetHideStar(int pKind, int pNum) {
		FHideStarAy[pKind] = pNum;
	}
	
	/// <summary>
	/// 設定已開啟的技能
	/// </summary>
	public void SetIsSkill(int pKind) {
		FGameSkill[pKind] = true;
	}

	/// <summary>
	/// 讀取已開啟的技能
	/// </summary>
	public bool GetIsSkill(int pKind) {
		// Indexes past the four skill flags count as unlocked instead of throwing.
		if (pKind >= FGameSkill.Length) { return true; }
		return FGameSkill[pKind];
	}

	/// <summary>
	/// 設定已開啟的元素果果
	/// </summary>
	public void SetNewMonster(int pKind) {
		FGameNewMonster[pKind] = true;
	}

	/// <summary>
	/// 讀取已開啟的元素果果
	/// </summary>
	public bool GetNewMonster(int pKind) {
		return FGameNewMonster[pKind];
	}
	
	public void SetTestGame() {
		// Toggles the flag, so two calls restore the previous value.
		FTestGame = !FTestGame;
	}
	
	/// <summary>
	/// DoChangeValue()
	/// </summary>
	private void DoChangeValue() {
		Debug.Log("ChangeValue");
		
		GameStage LStageData = new GameStage();
		
		// Rebuilds from the bundled resource so the arrays take the resource's lengths, then
		// copies the old save into them. If the resource is missing, Stage is left unchanged apart
		// from DataValue.
		TextAsset LAsset = (TextAsset)Resources.Load(STAGEDATA_FILENAME , typeof(TextAsset));
		if (LAsset == null) {
			Debug.Log("LoadXmlFile Error!");
			return;
		}
		
		LStageData = XmlSL<GameStage>.LoadXmlData(LAsset);
		
		LStageData.DataValue = Stage.DataValue;
		// The old BuyPoint, and each GamePoints below, goes through the new data's EncodeValue.
		LStageData.BuyPoint = LStageData.EncodeValue(Stage.BuyPoint);
		
		// Bundled entries past the old save's length keep their resource values.
		for (int LI = 0; LI < Stage.StageDataAy.Length; LI++) {
			LStageData.StageDataAy[LI] = Stage.StageDataAy[LI];
		}
		
		// Entries the old save lacks are created zeroed, and hidden stages are handled the same
		// way below.
		for (int LI = 0; LI < LStageData.StageInfoAy.Length; LI++) {
			if (LI < Stage.StageInfoAy.Length) {
				LStageData.StageInfoAy[LI] = Stage.StageInfoAy[LI];
				LStageData.StageInfoAy[LI].GamePoints = LStageData.EncodeValue(Stage.StageInfoAy[LI].GamePoints);
			}
			else {
				LStageData.StageInfoAy[LI] = new GameStage.StageInfo(0);
				LStageData.StageInfoAy[LI].GamePoints = LStageData.EncodeValue(0);
			}
		}
		
		for (int LI = 0; LI < LStageData.HideStageAy.Length; LI++) {
			if (LI < Stage.HideStageAy.Length) {
				LStageData.HideStageAy[LI] = Stage.HideStageAy[LI];
			}
			else {
				LStageData.HideStageAy[LI] = new GameStage.HideStage(0);
			}
		}
		
		// Sized to SEASON_NUMBER; seasons missing from the old save start as not cleared.
		bool[] LSeasonClear = new bool[GameData.SEASON_NUMBER];
		
		for (int LI = 0; LI < LSeasonClear.Length; LI++) {
			if (LI < Stage.GameSocialData.SeasonClear.Length) {
				LSeasonClear[LI] = Stage.GameSocialData.SeasonClear[LI];
			}
			else {
				LSeasonClear[LI] = false;
			}
		}
		
		// The old social data object is reused, and only its SeasonClear array is replaced.
		LStageData.GameSocialData = Stage.GameSocialData;
		LStageData.GameSocialData.SeasonClear = LSeasonClear;
		Stage = LStageData;
		
		// Kind 1 writes the rebuilt data without recomputing results.
		this.Save(1);
	}
}
