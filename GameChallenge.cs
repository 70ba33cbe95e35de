/*
 * Runs one watering or harvest round on its panel. LoadGame reads the game kind, resets, and waits
 * in REGAME until StartGame is called. In START, Update counts the 30-second bar down, handles one
 * tap, ages each crop and spawns one crop per second into a random free slot. FCropAy and
 * FCropTimeAy share their indices with MonsterAckPosAy, and a null slot means the spot is free.
 * OverGame saves the score by game kind and passes the end kind and the score to GameManager.
 */
using UnityEngine;

/// <summary>
/// The watering and harvest games, played on the challenge panel: from the mode select as
/// challenges, and as the hidden stages A (watering) and B (harvest) of each season. Crops come up
/// one at a time on free spots, dry for watering or ripe for harvest; a tap on one scores, and one
/// left too long is lost. The round ends when its time is up (kind 11) or too many are lost
/// (kind 10).
/// </summary>
public class GameChallenge : MonoBehaviour
{
	private const float ADD_TIME = 1.0f;     //農作物出現間隔
	private const float CROP_TIME = 3.0f;    //農作物等待點擊的秒數
	private const int CROP_SCORE = 100;      //點擊一個農作物的分數
	private const int MAX_LOST = 5;          //失去幾個農作物即結束
	private const float TOUCH_X = 0.4f;      //點擊判斷範圍
	private const float TOUCH_Y = 0.5f;
	
	/// <summary>
	/// Index 0 is the ones digit, because SetScoreNum fills the array from the lowest digit up.
	/// </summary>
	private string[] FScoreNumNameAy = new string[] {"Num_S_05", "Num_S_04", "Num_S_03", "Num_S_02", "Num_S_01"};
	
	private int FScore;
	private int FLostNum;
	private float FRunTime;
	private float FAddTime;
	private GameData.GameKind FGameKind;
	private GameData.GameStatus FStatus;
	private GameData.GameStatus FPauseStatus;
	private LifeBar FBar;
	private GameObject[] FScoreNumAy = new GameObject[5];
	
	//場上的農作物 [位置] 與其等待時間
	private GameObject[] FCropAy = new GameObject[GameData.CROP_NUMBER];
	private float[] FCropTimeAy = new float[GameData.CROP_NUMBER];
	
	/// <summary>
	/// The last GUI event that OnGUI stored on non-mobile platforms; TouchEvent checks it for a
	/// mouse press.
	/// </summary>
	private Event e;
	
	private static GameChallenge FInstance = null;
	public static GameChallenge Instance()
	{
		return FInstance;
	}
	
	void Awake()
	{
		// The static instance is whichever panel woke last.
		FInstance = this;
		FStatus = GameData.GameStatus.NONE;
		
		// The panel's pause button is bound here, as GameControl binds the title's.
		Transform lPanel = transform.parent;
		UIButton lBtn = lPanel.Find("btn_Pause").GetComponent<UIButton>();
		lBtn.scriptWithMethodToInvoke = this;
		lBtn.methodToInvoke = "ClickPause";
		FBar = lPanel.Find("LifeBar").Find("UI_Blood_Full").GetComponent<LifeBar>();
		for (int i = 0; i < FScoreNumAy.Length; i++)
		{
			FScoreNumAy[i] = lPanel.Find("Score").Find(FScoreNumNameAy[i]).gameObject;
		}
	}
	
	void Update()
	{
		if (FStatus != GameData.GameStatus.START)
		{
			return;
		}
		
		FRunTime -= Time.deltaTime;
		// The bar shows the remaining time over the full 30 seconds. SetLife returns true once the
		// ratio reaches 0, which ends the round as kind 11.
		if (FBar.SetLife(FRunTime / GameData.HIDESTAGE_TIME[0]))
		{
			OverGame(11);
			return;
		}
		
		// Taps are handled before the crops age, so a crop hit in this frame scores instead of
		// being lost.
		TouchEvent();
		
		//等太久的農作物就失去
		for (int i = 0; i < FCropAy.Length; i++)
		{
			if (FCropAy[i] == null)
			{
				continue;
			}
			FCropTimeAy[i] += Time.deltaTime;
			// After 3 seconds without a tap a crop is lost. The fifth loss ends the round as kind
			// 10 at once, leaving the rest of the loop and the spawn undone.
			if (FCropTimeAy[i] > CROP_TIME)
			{
				DelCrop(i);
				GameManager.Instance().SetAudio("6044");
				if (++FLostNum >= MAX_LOST)
				{
					OverGame(10);
					return;
				}
			}
		}
		
		//一次出現一個農作物
		FAddTime += Time.deltaTime;
		if (FAddTime > ADD_TIME)
		{
			// The timer restarts even when AddCrop finds no free slot, so a full field simply
			// skips that second.
			FAddTime = 0;
			AddCrop();
		}
	}
	
	void OnGUI()
	{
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
	
	//觸碰事件: 按下時點擊農作物
	private void TouchEvent()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Only a single finger counts, and only in the frame it touches down.
			if (Input.touchCount != 1)
			{
				return;
			}
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				ClickCrop(Input.mousePosition.x, Input.mousePosition.y);
			}
		}
		else
		{
			if (e != null && e.type == EventType.MouseDown)
			{
				ClickCrop(Input.mousePosition.x, Input.mousePosition.y);
			}
		}
	}
	
	//在空的位置長出一個農作物 (澆水: 乾的 0, 收成: 成熟的 1)
	private void AddCrop()
	{
		int[] lFreeAy = new int[FCropAy.Length];
		int lNum = 0;
		for (int i = 0; i < FCropAy.Length; i++)
		{
			if (FCropAy[i] == null)
			{
				lFreeAy[lNum++] = i;
			}
		}
		if (lNum == 0)
		{
			return;
		}
		
		// Random.Range with ints excludes its upper bound. Example: free slots 1 and 4 give lNum
		// 2, so lFreeAy[0] or lFreeAy[1] is picked.
		int lPos = lFreeAy[Random.Range(0, lNum)];
		GameObject lObj = (GameObject)Instantiate(GameManager.Instance().GetHCrop(), GameData.MonsterAckPosAy[lPos], Quaternion.identity);
		lObj.transform.parent = transform;
		// Frame 0 is the dry crop for watering; frame 1 is the ripe crop for harvest.
		lObj.GetComponent<PackedSprite>().PlayAnim(IsWatering() ? 0 : 1);
		FCropAy[lPos] = lObj;
		FCropTimeAy[lPos] = 0;
	}
	
	private void ClickCrop(float pX, float pY)
	{
		Vector3 lPos = Camera.main.ScreenToWorldPoint(new Vector3(pX, pY, 0));
		for (int i = 0; i < FCropAy.Length; i++)
		{
			if (FCropAy[i] == null)
			{
				continue;
			}
			Vector3 lCrop = FCropAy[i].transform.position;
			// The hit box is 0.4 by 0.5 units around the crop. Crop spots sit 0.8 apart in x, so
			// boxes of neighbouring crops never overlap and a tap scores at most one crop.
			if (Mathf.Abs(lCrop.x - lPos.x) < TOUCH_X && Mathf.Abs(lCrop.y - lPos.y) < TOUCH_Y)
			{
				GameManager.Instance().SetAudio(IsWatering() ? "0043" : "0795");
				FScore += CROP_SCORE;
				GameManager.Instance().ShowAddScore(1, lCrop, CROP_SCORE);
				SetScoreNum(FScore);
				DelCrop(i);
				return;
			}
		}
	}
	
	private void DelCrop(int pPos)
	{
		Destroy(FCropAy[pPos]);
		FCropAy[pPos] = null;
	}
	
	private bool IsWatering()
	{
		return FGameKind == GameData.GameKind.Watering || FGameKind == GameData.GameKind.HideWatering;
	}
	
	private void SetScoreNum(int pScore)
	{
		// Five digits, lowest first: 1300 sets 0, 0, 3, 1, 0. A score past 99999 loses its higher
		// digits.
		for (int i = 0; i < FScoreNumAy.Length; i++)
		{
			FScoreNumAy[i].GetComponent<Number>().SetNumber(pScore % 10);
			pScore = pScore / 10;
		}
	}
	
	private void ResetGame()
	{
		DelAllGameObject();
		FScore = 0;
		FLostNum = 0;
		FAddTime = 0;
		// The round length is HIDESTAGE_TIME[0], 30 seconds, and the bar restarts full.
		FRunTime = GameData.HIDESTAGE_TIME[0];
		FBar.SetLife(1f);
		SetScoreNum(FScore);
	}
	
	//遊戲結束: 存檔並顯示結算
	private void OverGame(int pKind)
	{
		int lSeason = GameInfo.Instance().GetSelSeason();
		FStatus = GameData.GameStatus.END;
		DelAllGameObject();
		
		switch (FGameKind)
		{
			case GameData.GameKind.HideWatering:
				// Hidden stages save per season at season * 2 for A (watering) and season * 2 + 1
				// for B (harvest). Example: harvest in season 3 uses slot 7.
				GameInfo.Instance().Stage.SaveHideStage(lSeason * 2, FScore);
				GameManager.Instance().GameEnd(pKind, FScore, GameInfo.Instance().Stage.HideStageAy[lSeason * 2].IsAddPoint);
				break;
			case GameData.GameKind.HideHarvest:
				GameInfo.Instance().Stage.SaveHideStage(lSeason * 2 + 1, FScore);
				GameManager.Instance().GameEnd(pKind, FScore, GameInfo.Instance().Stage.HideStageAy[lSeason * 2 + 1].IsAddPoint);
				break;
			// Challenges save under 1 for watering and 2 for harvest. Stage and Hero kinds match
			// no case, so they save nothing and GameEnd is not called.
			case GameData.GameKind.Watering:
				GameInfo.Instance().Stage.SaveChallengeStage(1, FScore);
				GameManager.Instance().GameEnd(pKind, FScore);
				break;
			case GameData.GameKind.Harvest:
				GameInfo.Instance().Stage.SaveChallengeStage(2, FScore);
				GameManager.Instance().GameEnd(pKind, FScore);
				break;
		}
	}
	
	//---------------------------------------------------------
	// 功 用： 讀取遊戲 (等待規則畫面結束)
	//---------------------------------------------------------
	public void LoadGame()
	{
		FGameKind = GameManager.Instance().GetGameKind();
		ResetGame();
		FStatus = GameData.GameStatus.REGAME;
	}
	
	//開始遊戲 (規則畫面按下後)
	public void StartGame()
	{
		FStatus = GameData.GameStatus.START;
	}
	
	//按下Pause
	public void ClickPause()
	{
		// When GamePause returns true, the state is kept and set to STOP, which Update skips, and
		// the crops under this object pause. Otherwise the kept state returns and the crops
		// resume.
		if (GameManager.Instance().GamePause())
		{
			FPauseStatus = FStatus;
			FStatus = GameData.GameStatus.STOP;
			this.gameObject.BroadcastMessage("PauseAnim");
		}
		else
		{
			FStatus = FPauseStatus;
			this.gameObject.BroadcastMessage("UnpauseAnim");
		}
	}
	
	//重新開始
	public void ReTry()
	{
		ResetGame();
		// Retry resets and starts at once, skipping the REGAME wait.
		StartGame();
	}
	
	//刪除所有遊戲物件
	public void DelAllGameObject()
	{
		for (int i = 0; i < FCropAy.Length; i++)
		{
			if (FCropAy[i] != null)
			{
				DelCrop(i);
			}
		}
		// Clearing the crops also puts the time scale back to normal.
		Time.timeScale = 1.0f;
	}
}
