/*
 * Holds the constant sizes and static tables that the game classes index into. Position tables run
 * [kind or season, position]. Even positions lie on the left at negative x and odd ones on the
 * right; ground kind 0 at position 3, for example, starts at (6, -2.2) and stops at (3.75, -2.2).
 * Ground creatures in rows further up the screen stop further out: 3.3, 3.75, then 4.2. Chance
 * tables hold cumulative percentages per level and end each row at 100, so the Hero ground row
 * {70, 90, 100} means 70, 20 and 10 percent. The investment arrays line up index by index.
 */
using UnityEngine;

/// <summary>
/// The game's fixed numbers and tables: sizes, monster data, positions, costs, music and product
/// names. Positions are world units on the 960 x 640 screen around the camera, at GAME_Z.
/// </summary>
public class GameData
{
	#region 數量
	/// <summary>
	/// Five seasons give five boss rows and five stage tracks, and ten hidden-stage slots at season
	/// * 2 plus 0 or 1. HIDESTAGE_ADDSCORE follows that order, so slot 7 is season 3, B.
	/// </summary>
	public const int SEASON_NUMBER = 5;      //季節數
	public const int STAGE_NUMBER = 10;      //每季關卡數 (Lv 10 為BOSS)
	/// <summary>
	/// MonsterDataAy and both ground position tables hold four rows, one more than this count.
	/// </summary>
	public const int MONSTER_NUMBER = 3;     //地面生物種類
	/// <summary>
	/// Matches the five rows of FlyMonsterDataAy. FlyMonster treats kind 1 as the thief, and the
	/// Hero fly table covers only kinds 0 and 2 to 4: its row {60, 85, 95, 100} gives 60, 25, 10
	/// and 5 percent.
	/// </summary>
	public const int FLYMONSTER_NUMBER = 5;  //飛行生物種類
	/// <summary>
	/// Every ground and boss position table has six columns.
	/// </summary>
	public const int MONSTERPOS_NUMBER = 6;  //地面生物位置
	/// <summary>
	/// GameChallenge sizes its slot arrays by this count and puts slot i at MonsterAckPosAy[i].
	/// Those six spots run from x -2.0 to 2.0, 0.8 apart, at y -3.0.
	/// </summary>
	public const int CROP_NUMBER = 6;        //農作物數
	/// <summary>
	/// Crop clamps its life to 0 through 3 and shows frame 0 at 3, frame 1 in between and frame 2
	/// at 0. StartLifeAy starts each of the six crops at this value.
	/// </summary>
	public const int CROP_MAXLIFE = 3;       //農作物生命上限
	public const int SHIELD_LV = 3;          //護盾生命上限
	/// <summary>
	/// Fort, FlyMonster and every position table place objects at this z.
	/// </summary>
	public const float GAME_Z = 205f;        //遊戲物件的Z軸
	public const float MaxLineLength = 2.4f; //軌跡長度上限
	public const int MonsterUseSkillValue = 30; //雨傘閃避機率(%)
	public const int UseXmasManNum = 9;      //農場生命低於此值時可能出現聖誕人
	public const int UseXmasManMaxNum = 2;   //每局聖誕人出現次數上限
	#endregion

	#region 狀態
	/// <summary>
	/// GameChallenge moves through NONE, REGAME, START and END, with STOP while paused.
	/// </summary>
	public enum GameStatus { NONE, START, STOP, REGAME, END }
	/// <summary>
	/// GameChallenge treats Watering and HideWatering alike as watering. Hidden kinds save to the
	/// season's hidden slot, and the plain ones save to challenge slots 1 and 2.
	/// </summary>
	public enum GameKind { Stage, Hero, Watering, HideWatering, Harvest, HideHarvest }
	public enum GameUIStatus { Logo, Main, StagePlay }
	/// <summary>
	/// The Update methods switch on this per-object state. Crop, FlyMonster and Fort each ignore
	/// any change after DEATH.
	/// </summary>
	public enum ActStatus { STOP, IDLE, WALK, ATTACK, DAMAGE, DEATH, SKILL }

	/// <summary>
	/// Each monster copies its row, so its Life can fall without touching the table.
	/// </summary>
	public struct MonsterData
	{
		/// <summary>
		/// GetLife lowers it on a monster's own copy and floors it at 0.
		/// </summary>
		public int Life;
		public int Power;
		public int Score;
		public float ActTime;
		/// <summary>
		/// FlyMonster stays in DAMAGE for this many seconds after a hit.
		/// </summary>
		public float SkillTime;

		public MonsterData(int pLife, int pPower, int pScore, float pActTime, float pSkillTime)
		{
			Life = pLife;
			Power = pPower;
			Score = pScore;
			ActTime = pActTime;
			SkillTime = pSkillTime;
		}
	}

	public class Layer
	{
		public const int Layer09 = 9;
		public const int Layer12 = 12;
		public const int Layer13 = 13;
		public const int Layer19 = 19;
		public const int Layer21 = 21;
	}
	#endregion

	#region 生物資料
	//地面生物 0~2 與棕色熊 3
	public static MonsterData[] MonsterDataAy = new MonsterData[] {
		new MonsterData(1, 1, 100, 3.0f, 0.5f),
		new MonsterData(1, 1, 150, 3.0f, 0.5f),
		new MonsterData(2, 1, 200, 3.0f, 1.5f),
		new MonsterData(1, 1, 300, 3.5f, 1.5f) };

	//飛行生物 (1 為偷農作物的小偷)
	public static MonsterData[] FlyMonsterDataAy = new MonsterData[] {
		new MonsterData(1, 1, 150, 2.0f, 1.0f),
		new MonsterData(1, 0, 250, 2.0f, 1.0f),
		new MonsterData(1, 1, 200, 2.0f, 1.0f),
		new MonsterData(2, 1, 250, 2.0f, 1.0f),
		new MonsterData(2, 2, 300, 2.0f, 1.0f) };

	//各季BOSS (季節1的跳躍要3秒落地，SkillTime 要比它長才會回跳)
	public static MonsterData[] BossDataAy = new MonsterData[] {
		new MonsterData(10, 2, 300, 3.0f, 4.0f),
		new MonsterData(10, 2, 350, 3.0f, 2.0f),
		new MonsterData(10, 2, 400, 3.0f, 2.0f),
		new MonsterData(10, 3, 450, 3.0f, 2.0f),
		new MonsterData(10, 3, 500, 3.0f, 2.0f) };
	#endregion

	#region 座標
	//地面生物出發座標 [種類, 位置]，偶數位置在左邊，奇數在右邊
	public static Vector3[,] MonsterStrPosAy = new Vector3[,] {
		{ new Vector3(-6.0f, -3.0f, GAME_Z), new Vector3(6.0f, -3.0f, GAME_Z), new Vector3(-6.0f, -2.2f, GAME_Z), new Vector3(6.0f, -2.2f, GAME_Z), new Vector3(-6.0f, -1.4f, GAME_Z), new Vector3(6.0f, -1.4f, GAME_Z) },
		{ new Vector3(-6.0f, -3.0f, GAME_Z), new Vector3(6.0f, -3.0f, GAME_Z), new Vector3(-6.0f, -2.2f, GAME_Z), new Vector3(6.0f, -2.2f, GAME_Z), new Vector3(-6.0f, -1.4f, GAME_Z), new Vector3(6.0f, -1.4f, GAME_Z) },
		{ new Vector3(-6.0f, -3.0f, GAME_Z), new Vector3(6.0f, -3.0f, GAME_Z), new Vector3(-6.0f, -2.2f, GAME_Z), new Vector3(6.0f, -2.2f, GAME_Z), new Vector3(-6.0f, -1.4f, GAME_Z), new Vector3(6.0f, -1.4f, GAME_Z) },
		{ new Vector3(-6.0f, -3.0f, GAME_Z), new Vector3(6.0f, -3.0f, GAME_Z), new Vector3(-6.0f, -2.2f, GAME_Z), new Vector3(6.0f, -2.2f, GAME_Z), new Vector3(-6.0f, -1.4f, GAME_Z), new Vector3(6.0f, -1.4f, GAME_Z) } };

	//地面生物站定座標 [種類, 位置] (Android 畫面寬到 x ±4.45)
	public static Vector3[,] MonsterEndPosAy = new Vector3[,] {
		{ new Vector3(-3.3f, -3.0f, GAME_Z), new Vector3(3.3f, -3.0f, GAME_Z), new Vector3(-3.75f, -2.2f, GAME_Z), new Vector3(3.75f, -2.2f, GAME_Z), new Vector3(-4.2f, -1.4f, GAME_Z), new Vector3(4.2f, -1.4f, GAME_Z) },
		{ new Vector3(-3.3f, -3.0f, GAME_Z), new Vector3(3.3f, -3.0f, GAME_Z), new Vector3(-3.75f, -2.2f, GAME_Z), new Vector3(3.75f, -2.2f, GAME_Z), new Vector3(-4.2f, -1.4f, GAME_Z), new Vector3(4.2f, -1.4f, GAME_Z) },
		{ new Vector3(-3.3f, -3.0f, GAME_Z), new Vector3(3.3f, -3.0f, GAME_Z), new Vector3(-3.75f, -2.2f, GAME_Z), new Vector3(3.75f, -2.2f, GAME_Z), new Vector3(-4.2f, -1.4f, GAME_Z), new Vector3(4.2f, -1.4f, GAME_Z) },
		{ new Vector3(-3.3f, -3.0f, GAME_Z), new Vector3(3.3f, -3.0f, GAME_Z), new Vector3(-3.75f, -2.2f, GAME_Z), new Vector3(3.75f, -2.2f, GAME_Z), new Vector3(-4.2f, -1.4f, GAME_Z), new Vector3(4.2f, -1.4f, GAME_Z) } };

	//BOSS出發座標 [季節, 位置]
	public static Vector3[,] BossStrPosAy = new Vector3[,] {
		{ new Vector3(-6.5f, -2.4f, GAME_Z), new Vector3(6.5f, -2.4f, GAME_Z), new Vector3(-6.5f, -1.8f, GAME_Z), new Vector3(6.5f, -1.8f, GAME_Z), new Vector3(-6.5f, -1.2f, GAME_Z), new Vector3(6.5f, -1.2f, GAME_Z) },
		{ new Vector3(-6.5f, -2.4f, GAME_Z), new Vector3(6.5f, -2.4f, GAME_Z), new Vector3(-6.5f, -1.8f, GAME_Z), new Vector3(6.5f, -1.8f, GAME_Z), new Vector3(-6.5f, -1.2f, GAME_Z), new Vector3(6.5f, -1.2f, GAME_Z) },
		{ new Vector3(-6.5f, -2.4f, GAME_Z), new Vector3(6.5f, -2.4f, GAME_Z), new Vector3(-6.5f, -1.8f, GAME_Z), new Vector3(6.5f, -1.8f, GAME_Z), new Vector3(-6.5f, -1.2f, GAME_Z), new Vector3(6.5f, -1.2f, GAME_Z) },
		{ new Vector3(-6.5f, -2.4f, GAME_Z), new Vector3(6.5f, -2.4f, GAME_Z), new Vector3(-6.5f, -1.8f, GAME_Z), new Vector3(6.5f, -1.8f, GAME_Z), new Vector3(-6.5f, -1.2f, GAME_Z), new Vector3(6.5f, -1.2f, GAME_Z) },
		{ new Vector3(-6.5f, -2.4f, GAME_Z), new Vector3(6.5f, -2.4f, GAME_Z), new Vector3(-6.5f, -1.8f, GAME_Z), new Vector3(6.5f, -1.8f, GAME_Z), new Vector3(-6.5f, -1.2f, GAME_Z), new Vector3(6.5f, -1.2f, GAME_Z) } };

	//BOSS站定座標 [季節, 位置]
	public static Vector3[,] BossEndPosAy = new Vector3[,] {
		{ new Vector3(-3.6f, -2.4f, GAME_Z), new Vector3(3.6f, -2.4f, GAME_Z), new Vector3(-4.0f, -1.8f, GAME_Z), new Vector3(4.0f, -1.8f, GAME_Z), new Vector3(-4.4f, -1.2f, GAME_Z), new Vector3(4.4f, -1.2f, GAME_Z) },
		{ new Vector3(-3.6f, -2.4f, GAME_Z), new Vector3(3.6f, -2.4f, GAME_Z), new Vector3(-4.0f, -1.8f, GAME_Z), new Vector3(4.0f, -1.8f, GAME_Z), new Vector3(-4.4f, -1.2f, GAME_Z), new Vector3(4.4f, -1.2f, GAME_Z) },
		{ new Vector3(-3.6f, -2.4f, GAME_Z), new Vector3(3.6f, -2.4f, GAME_Z), new Vector3(-4.0f, -1.8f, GAME_Z), new Vector3(4.0f, -1.8f, GAME_Z), new Vector3(-4.4f, -1.2f, GAME_Z), new Vector3(4.4f, -1.2f, GAME_Z) },
		{ new Vector3(-3.6f, -2.4f, GAME_Z), new Vector3(3.6f, -2.4f, GAME_Z), new Vector3(-4.0f, -1.8f, GAME_Z), new Vector3(4.0f, -1.8f, GAME_Z), new Vector3(-4.4f, -1.2f, GAME_Z), new Vector3(4.4f, -1.2f, GAME_Z) },
		{ new Vector3(-3.6f, -2.4f, GAME_Z), new Vector3(3.6f, -2.4f, GAME_Z), new Vector3(-4.0f, -1.8f, GAME_Z), new Vector3(4.0f, -1.8f, GAME_Z), new Vector3(-4.4f, -1.2f, GAME_Z), new Vector3(4.4f, -1.2f, GAME_Z) } };

	//農作物座標 (生物攻擊的目標)
	public static Vector3[] MonsterAckPosAy = new Vector3[] {
		new Vector3(-2.0f, -3.0f, GAME_Z), new Vector3(-1.2f, -3.0f, GAME_Z), new Vector3(-0.4f, -3.0f, GAME_Z),
		new Vector3(0.4f, -3.0f, GAME_Z), new Vector3(1.2f, -3.0f, GAME_Z), new Vector3(2.0f, -3.0f, GAME_Z) };

	//場景背景物件名稱
	public static string[] BackNameAy = new string[] { "Scene_BG_01", "Scene_BG_02", "Scene_BG_03", "Scene_BG_04" };
	#endregion

	#region 關卡
	//新生物出現的 {季節, Lv}
	public static int[,] NewMonsterAy = new int[,] { {1, 1}, {1, 5}, {1, 3}, {1, 4}, {3, 4}, {4, 4}, {2, 4} };

	//Hero模式 地面生物累計機率 [等級, 種類]
	public static int[,] HeroMonster = new int[,] {
		{100, 100, 100}, {80, 100, 100}, {70, 90, 100}, {60, 85, 100}, {50, 80, 100},
		{45, 75, 100}, {40, 70, 100}, {35, 65, 100}, {30, 60, 100}, {25, 55, 100} };

	//Hero模式 飛行生物累計機率 [等級, 欄] (欄 0 為種類0，其餘為種類 2~4)
	public static int[,] HeroFlyMonster = new int[,] {
		{100, 100, 100, 100}, {90, 100, 100, 100}, {80, 95, 100, 100}, {70, 90, 100, 100}, {60, 85, 95, 100},
		{50, 75, 90, 100}, {45, 70, 85, 100}, {40, 65, 80, 100}, {35, 60, 80, 100}, {30, 55, 75, 100} };

	//隱藏關卡: 開啟所需星星數 (A, B)
	public static int[] HIDESTAGE_OPENNUMAY = new int[] { 10, 20 };
	//隱藏關卡: 達到此分數時加送點數 [季節*2 + A/B]
	public static int[] HIDESTAGE_ADDSCORE = new int[] { 2600, 2600, 2650, 2650, 2700, 2700, 2750, 2750, 2800, 2800 };
	//隱藏關卡加送的點數 (A, B)
	public static int[] HIDESTAGE_ADDPOINT = new int[] { 5, 10 };
	//時間(秒): 0 澆水/收成一局, 1 Hero模式
	public static float[] HIDESTAGE_TIME = new float[] { 30f, 60f };

	//軌跡分數倍率 (Line.GetScoreLv 的等級，0 為沒碰到軌跡)
	public static float[] ScoreRange = new float[] { 1.0f, 1.0f, 1.5f, 2.0f };
	#endregion

	#region 投資
	//生命陣列初值: 0~5 農作物, 6~7 砲塔(右,左), 8 護盾, 9 Hero次數
	public static int[] StartLifeAy = new int[] { CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, 0, 0, 0, 0 };
	//投資上限: 0~5 農作物, 6~7 砲塔, 8 護盾, 9 Hero, 10 Dragon
	public static int[] MaxPointNum = new int[] { CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, CROP_MAXLIFE, 3, 3, SHIELD_LV, 3, 3 };
	//投資花費
	public static int[] SpendPointNum = new int[] { 1, 1, 1, 1, 1, 1, 3, 3, 5, 20, 10 };
	#endregion

	#region 商店
	/// <summary>
	/// Product names in the same order as BuyPointAy, so the third product gives 200 points.
	/// </summary>
	public static string[] StorePointAy = new string[] { "SkillPoint050", "SkillPoint100", "SkillPoint200", "SkillPoint300", "SkillPoint500" };
	/// <summary>
	/// Lite product names that match StorePointAy index for index.
	/// </summary>
	public static string[] StoreLitePointAy = new string[] { "SkillPoint050_Lite", "SkillPoint100_Lite", "SkillPoint200_Lite", "SkillPoint300_Lite", "SkillPoint500_Lite" };
	//與商品順序相同的點數
	public static int[] BuyPointAy = new int[] { 50, 100, 200, 300, 500 };
	#endregion

	#region 版本與音樂
	//版面資料夾: 0 iPad, 1 Android, 2 iPhone與其他
	public static string[] VersionNameAy = new string[] { "iPad", "Android", "iPhone" };
	//介面音樂: 0 主選單, 1 選季, 2 勝利, 3 失敗, 4 破關
	public static string[] MusicUINameAy = new string[] { "MainMenu", "SelectSeason", "Win", "Lose", "Completed" };
	//各季關卡音樂
	public static string[] StageMusicNameAy = new string[] { "Spring", "Summer", "Autumn", "Winter", "NewYear" };
	/// <summary>
	/// Single track names kept outside the per-season StageMusicNameAy list.
	/// </summary>
	public static string ChallengeMusic = "Challenge";
	public static string BossMusic = "Boss";
	#endregion
}
