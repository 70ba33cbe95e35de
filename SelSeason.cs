/*
 * Runs a two-step selection screen. First a season picker shows one season picture at a time, with
 * Back and Next buttons. Then a stage panel lets the player pick one of the season's stages or its
 * two hidden stages. FStatus decides which step is active: OnGUI stores input events and Update
 * handles them only in SEL_SEASON, while the stage buttons call SelStage and SelHideStage.
 * SetStart must run before the picker shows, because it only raises FIsStart and the next Update
 * builds the picture. FSelSeasonNum picks both which picture is shown and which slice of the
 * GameInfo stage arrays is read.
 */
using UnityEngine;

public class SelSeason : MonoBehaviour
{
	/// <summary>
	/// SEL_SEASON accepts taps on the season picture; SEL_STAGE leaves Update idle while the stage
	/// buttons drive the screen.
	/// </summary>
	private enum SelUIStatus
	{
		SEL_SEASON, SEL_STAGE
	}
	
	/// <summary>
	/// Set by SetStart and cleared by the first Update that sees it, so SetUIPic runs once per
	/// entry into the screen.
	/// </summary>
	private bool FIsStart;//判斷進場初始化用
	/// <summary>
	/// Becomes true only on a mouse-down inside the CheckRange box; a later mouse-up inside the box
	/// then opens the stage panel.
	/// </summary>
	private bool FIsSel; //判斷使用者選取的是哪張圖

	private UnityEngine.Event e = null;//判斷是否觸擊螢幕的Event
	private Vector3 FChkPos = Vector3.zero;//判斷觸擊螢幕的WorldPoint
	
	private UIPanel FUIPanel = null;
	private SelSeason.SelUIStatus FStatus = SelSeason.SelUIStatus.SEL_SEASON;
	private bool FIsLoad = false;//判斷是否為讀取的情況
	
	/// <summary>
	/// Stays between 0 and GameData.SEASON_NUMBER-1 once SetStart has run, because SetStart, Next
	/// and Back clamp it.
	/// </summary>
	private int FSelSeasonNum = -1;//目前選擇的季節號碼
	private SelStage FSelStage;
	
	private GameStage.StageInfo FInfo;
	private GameStage.StageData FData;
	private GameStage.HideStage FHide;
	/// <summary>
	/// Values 0 to 9 are regular stages; 10 and 11 are hidden stages A and B, offset by 10 in
	/// SelHideStage. -1 means nothing is highlighted.
	/// </summary>
	private int FSelStageNum = -1;//目前選擇的關卡號碼

	private string[] FPicNameAy = new string[] {
		"SS_UI01",
		"SS_UI02",
		"SS_UI03",
		"SS_UI04",
		"SS_UI05"
	};

	private string[] FObjNameAy = new string[] {
		"SS_back",
		"SS_next",
		"SS_return",
		"SS_title"
	};

	public string[] FStageNameAy = new string[] {
		"StageSelect_WM_1",
		"StageSelect_WM_2",
		"StageSelect_WM_3",
		"StageSelect_WM_4",
		"StageSelect_WM_5",
		"StageSelect_WM_6",
		"StageSelect_WM_7",
		"StageSelect_WM_8",
		"StageSelect_WM_9",
		"StageSelect_WM_10"
	};
	
	public string[] FHideStageNameAy = new string[] {
		"StageSelect_CM_A",
		"StageSelect_CM_B"
	};
	
	private string[] FStarNameAy = new string[] {
		"StageSelect_Star_01",
		"StageSelect_Star_02",
		"StageSelect_Star_03"
	};

	/// <summary>
	/// Filled in Start by looking up FPicNameAy names, so FPicNameAy needs at least
	/// GameData.SEASON_NUMBER entries.
	/// </summary>
	private GameObject[] FSeasonPicAy = new GameObject[GameData.SEASON_NUMBER];
	private GameObject[] FSeasonObjAy = new GameObject[4];
	
	public GameObject[] FStageAy = new GameObject[GameData.STAGE_NUMBER];
	public GameObject[] FHideStageAy = new GameObject[2];

	/// <summary>
	/// Shows only the picture of the current season and hides the rest, then stores and displays
	/// that season's data.
	/// </summary>
	void SetUIPic()
	{
		//設定表現的季節
		for(int fI=0; fI<FSeasonPicAy.Length; fI++)
			FSeasonPicAy[fI].SetActiveRecursively(fI == FSelSeasonNum);
		
		SetSeasonData();
	}
	
	/// <summary>
	/// Switches to the stage step by hiding the season shell and all four buttons, then bringing in
	/// UI panel 3. deactivateAllOnDismiss is turned off so the season objects survive while the
	/// stage panel is on screen.
	/// </summary>
	void LoadStageUI()
	{
		FStatus = SelUIStatus.SEL_STAGE;
		
		//外殼隱藏
		FSeasonPicAy[FSelSeasonNum].transform.Find("SS_UI").gameObject.SetActiveRecursively(false);
		//按鈕隱藏
		for(int fI=0; fI<FSeasonObjAy.Length; fI++)
			FSeasonObjAy[fI].active = false;
		
		//設定介面結束後存在
		FUIPanel.deactivateAllOnDismiss = false;
		
		//陳現介面
		GameManager.Instance().GetUIPanelMag().BringIn(3);

		// The first SetStageData call comes from SelStage.Start, which also sets FIsLoad. Every
		// later opening refreshes the stage buttons here for the season now selected.
		if(FIsLoad)
			SetStageData();
	}
	
	/// <summary>
	/// Only hides buttons: Back (index 0) at the first season, Next (index 1) at the last. Callers
	/// re-enable them beforehand, so the order of calls matters.
	/// </summary>
	void SetSelBtn()
	{
		//設定左右按鈕狀態
		if(FSelSeasonNum == 0)
			FSeasonObjAy[0].active = false;
			
		else if(FSelSeasonNum == GameData.SEASON_NUMBER-1)
			FSeasonObjAy[1].active = false;
	}

	/// <summary>
	/// Open world-space rectangle of ±3.2 by ±1.9 around the origin; points exactly on the edge
	/// count as outside.
	/// </summary>
	bool CheckRange(float pX,float pY)
	{
		if((pX > -3.2f && pX < 3.2f) && (pY > -1.9f && pY < 1.9f))
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Returns the index of the stage name that matches the button's name, or FStageNameAy.Length
	/// if no name matches.
	/// </summary>
	int CheckStage(UIButton pObj)
	{
		int fIndex = 0;
		
		for (int fI=0; fI<FStageNameAy.Length; fI++)
		{
			if(FStageNameAy[fI] == pObj.name)
				break;
			
			fIndex ++;
		}
		
		return fIndex;
	}
	
	/// <summary>
	/// Same lookup over the two hidden stage names, so it returns 0, 1 or 2 when nothing matches.
	/// </summary>
	int CheckHideStage(UIButton pObj)
	{
		int fIndex = 0;
		
		for (int fI=0; fI<FHideStageNameAy.Length; fI++)
		{
			if(FHideStageNameAy[fI] == pObj.name)
				break;
			
			fIndex ++;
		}
		
		return fIndex;
	}

	/// <summary>
	/// Looks up every season picture and button by name once; later methods index these arrays
	/// without checking for null.
	/// </summary>
	void Start()
	{
		FStatus = SelUIStatus.SEL_SEASON;

		FUIPanel = GetComponent<UIPanel>();
		
		//搜尋物件
		for (int fI=0; fI<FSeasonPicAy.Length; fI++)
		{
			FSeasonPicAy[fI] = GameObject.Find(FPicNameAy[fI]);

			//設定分數()
			FSeasonPicAy[fI].transform.Find("SS_UI").transform.Find("SS_UI_Num_03").GetComponent<PackedSprite>().PlayAnim(3);
			FSeasonPicAy[fI].transform.Find("SS_UI").transform.Find("SS_UI_Num_04").GetComponent<PackedSprite>().PlayAnim(0);
		}
			
		for (int fI=0; fI<FSeasonObjAy.Length; fI++)
			FSeasonObjAy[fI] = GameObject.Find(FObjNameAy[fI]);
	}
	
	//進場存取數值
	void OnGUI()
	{
		// Events are captured only in the season step. e keeps the last captured event until OnGUI
		// replaces it.
		if(FStatus == SelUIStatus.SEL_SEASON)
			e = UnityEngine.Event.current;
	}
	
	//更新
	void Update()
	{
		switch(FStatus)
		{
			case SelUIStatus.SEL_SEASON:
				// Delayed to Update so the picture is built after SetStart has set the season
				// number.
				if(FIsStart)
				{
					SetUIPic();
					FIsStart = false;
				}
				
				if(e != null)
				{
					// On iPhone and Android a multi-touch, or no touch at all, ends this frame's
					// check. Only one finger can select.
					if((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android))
						if(Input.touchCount != 1)
 							return;
					
					// Uses Input.mousePosition on every platform; the converted point is then
					// tested against the CheckRange box.
					FChkPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					
					//如果有觸擊螢幕事件
					if(e.type == EventType.mouseDown)
						FIsSel = CheckRange(FChkPos.x,FChkPos.y);
	
					//進行選擇的判斷
	 				if(FIsSel && e.type == EventType.mouseUp && CheckRange(FChkPos.x,FChkPos.y))
					{
						FIsSel = false;
						LoadStageUI();		
					}
				}
				break;
				
			case SelUIStatus.SEL_STAGE:
				break;
		}
	}

	//------------------------------------------
	//Setter
	//------------------------------------------
	
	//設定初始化(SelSeason進場時呼叫)
	public void SetStart()
	{
		FSelSeasonNum = GameInfo.Instance().GetSelSeason();
		// Clamps a negative stored season to 0 so it can be used as an array index.
		if(FSelSeasonNum < 0)
			FSelSeasonNum = 0;//資料初始化常常是負值元....
		
		FIsStart = true;
	}

	//設定選擇性按鈕「Next」
	public void Next()
	{
		// Back may have been hidden at season 0, so moving forward shows it again before SetSelBtn
		// runs.
		if(!FSeasonObjAy[0].active)
			FSeasonObjAy[0].SetActiveRecursively(true);
		
		// Clamps to the last season; for example, at SEASON_NUMBER-1 a further Next stays there
		// and reloads the same picture.
		if((++FSelSeasonNum) >= GameData.SEASON_NUMBER-1)
		{
			FSelSeasonNum = GameData.SEASON_NUMBER-1;
		}
		
		SetUIPic();
	}

	//設定選擇性按鈕「Back」
	public void Back()
	{
		// Mirror of Next: shows Next again and clamps the season at 0.
		if(!FSeasonObjAy[1].active)
			FSeasonObjAy[1].SetActiveRecursively(true);
		
		if((--FSelSeasonNum) <= 0)
		{
			FSelSeasonNum = 0;
		}
		
		SetUIPic();
	}
	
	//------------------------------------------
	//介面按鍵處理
	//------------------------------------------

	//返回前一個選季介面
	public void SelStageReturn()
	{
		// Returns to the season step through panel 2. It restores the shell and all four buttons,
		// then SetSelBtn hides the edge button, so these steps must stay in this order.
		FStatus = SelUIStatus.SEL_SEASON;
		
		//陳現介面
		GameManager.Instance().GetUIPanelMag().BringIn(2);
		FSeasonPicAy[FSelSeasonNum].transform.Find("SS_UI").gameObject.SetActiveRecursively(true);
		for(int fI=0; fI<FSeasonObjAy.Length; fI++)
			FSeasonObjAy[fI].active = true;
		
		//設定左右按鈕狀態
		SetSelBtn();

		//設定介面結束後消失
		FUIPanel.deactivateAllOnDismiss = true;
	}

	/// <summary>
	/// First tap on an open stage highlights it. A second tap on the same stage starts it. While
	/// FTestGame is set, locked stages can be picked as well.
	/// </summary>
	public void SelStage(IUIObject pObj)
	{
		int fStageN = CheckStage((UIButton)pObj);

		//資料存取
		FData = GameInfo.Instance().Stage.StageDataAy[FSelSeasonNum*GameData.STAGE_NUMBER + fStageN];

		// A locked stage is ignored without changing the highlight or FSelStageNum.
		if(!GameInfo.Instance().FTestGame)
			if(!FData.IsOpen)
				return;
		
		// True when nothing is highlighted yet or a different stage was tapped; otherwise the tap
		// repeats the highlighted stage.
		if(FSelStageNum < 0 || FSelStageNum != fStageN)
		{
			// Puts the previous highlight back to frame 0. Values of 10 and above point into
			// FHideStageAy at FSelStageNum-10.
			if(FSelStageNum >= 0)
			{
				if(FSelStageNum < 10)
				{
					FStageAy[FSelStageNum].transform.Find("StageSelect_WM").GetComponent<PackedSprite>().PlayAnim(0);
					
					// Stage index 9 draws its number with two sprites, Num_0 and Num_1; every
					// other stage uses a single Num sprite.
					if(FSelStageNum != 9)
						FStageAy[FSelStageNum].transform.Find("StageSelect_Num").GetComponent<PackedSprite>().PlayAnim(0);
					else
					{
						FStageAy[FSelStageNum].transform.Find("StageSelect_Num_0").GetComponent<PackedSprite>().PlayAnim(0);
						FStageAy[FSelStageNum].transform.Find("StageSelect_Num_1").GetComponent<PackedSprite>().PlayAnim(0);
					}
				}
				else
					FHideStageAy[FSelStageNum-10].transform.Find("StageSelect_CM").GetComponent<PackedSprite>().PlayAnim(0);
			}
			
			// Frame 1 of WM and of the number sprites is the highlighted look.
			FSelStageNum = fStageN;
			FStageAy[FSelStageNum].transform.Find("StageSelect_WM").GetComponent<PackedSprite>().PlayAnim(1);

			if(FSelStageNum != 9)
				FStageAy[FSelStageNum].transform.Find("StageSelect_Num").GetComponent<PackedSprite>().PlayAnim(1);
			else
			{
				FStageAy[FSelStageNum].transform.Find("StageSelect_Num_0").GetComponent<PackedSprite>().PlayAnim(1);
				FStageAy[FSelStageNum].transform.Find("StageSelect_Num_1").GetComponent<PackedSprite>().PlayAnim(1);
			}
			
			GameManager.Instance().BtnAudio();
		}
		else
		{
			// Before the stage starts, the status is set back to SEL_SEASON, the panel is set to
			// deactivate on dismiss, and the panel object is switched off.
			FStatus = SelUIStatus.SEL_SEASON;
		
			FUIPanel.deactivateAllOnDismiss = true;
			
			FUIPanel.gameObject.SetActiveRecursively(false);

			GameManager.Instance().Stage(FSelSeasonNum,fStageN);
		}
	}
	
	public void SelHideStage(IUIObject pObj)
	{
		// Same select-then-confirm flow as SelStage, for the two hidden stages of the season.
		// Their data entry is FSelSeasonNum*2+index; for example, season 1, stage B reads entry 3.
		int fStageN = CheckHideStage((UIButton)pObj);

		//資料存取
		FHide = GameInfo.Instance().Stage.HideStageAy[FSelSeasonNum*2 + fStageN];

		if(!GameInfo.Instance().FTestGame)
			if(!FHide.IsOpen)
				return;
		
		// The offset of 10 keeps hidden indices apart from regular ones in FSelStageNum; for
		// example, hidden B becomes 11.
		fStageN += 10;
		if(FSelStageNum < 0 || FSelStageNum != fStageN)
		{
			if(FSelStageNum >= 0)
			{
				if(FSelStageNum < 10)
				{
					FStageAy[FSelStageNum].transform.Find("StageSelect_WM").GetComponent<PackedSprite>().PlayAnim(0);
					
					if(FSelStageNum != 9)
						FStageAy[FSelStageNum].transform.Find("StageSelect_Num").GetComponent<PackedSprite>().PlayAnim(0);
					else
					{
						FStageAy[FSelStageNum].transform.Find("StageSelect_Num_0").GetComponent<PackedSprite>().PlayAnim(0);
						FStageAy[FSelStageNum].transform.Find("StageSelect_Num_1").GetComponent<PackedSprite>().PlayAnim(0);
					}
				}
				else
					FHideStageAy[FSelStageNum-10].transform.Find("StageSelect_CM").GetComponent<PackedSprite>().PlayAnim(0);
			}

			FSelStageNum = fStageN;
			FHideStageAy[FSelStageNum-10].transform.Find("StageSelect_CM").GetComponent<PackedSprite>().PlayAnim(1);
			
			GameManager.Instance().BtnAudio();
		}
		else
		{
			FStatus = SelUIStatus.SEL_SEASON;
		
			FUIPanel.deactivateAllOnDismiss = true;
			
			FUIPanel.gameObject.SetActiveRecursively(false);

			// Hidden stage A (10) calls StageWatering(0); any other hidden index calls
			// StageHarvest(0).
			if(fStageN == 10)
				//進入淨化遊戲
				GameManager.Instance().StageWatering(0);
			else
				//進入收復遊戲
				GameManager.Instance().StageHarvest(0);
		}
	}
	
	//------------------------------------------
	//資料存取
	//------------------------------------------

	//儲存與讀取季資料
	public void SetSeasonData()
	{
		//儲存選擇季
		GameInfo.Instance().SetSelSeason(FSelSeasonNum);
		
		//讀取該季數據
		int fSeasonStar = GameInfo.Instance().GetSeasonStar(FSelSeasonNum);
		//設定左右按鈕狀態
		SetSelBtn();
		
		//陳現分數
		FSeasonPicAy[FSelSeasonNum].transform.Find("SS_UI").transform.Find("SS_UI_Num_02").GetComponent<PackedSprite>().PlayAnim(fSeasonStar%10);
		// Shows the season star total as two digits; for example, 37 plays frame 7 on Num_02 and
		// frame 3 on Num_01. Hundreds are dropped.
		FSeasonPicAy[FSelSeasonNum].transform.Find("SS_UI").transform.Find("SS_UI_Num_01").GetComponent<PackedSprite>().PlayAnim((fSeasonStar/10)%10);
	}
	
	//儲存與讀取關資料
	public void SetStageData()
	{
		//儲存與讀取關數據
		bool IsStar = false;
		// Both counters add up the stars earned over all of this season's regular stages, up to 30
		// for 10 stages with 3 stars each.
		int fTotalStar = 0,fTotalFlower = 0;
		GameObject fLock = null;
		
		//顯示當季關卡資料
		FIsLoad = true;
		// Clears any highlight left from an earlier visit, so the next tap only highlights.
		FSelStageNum = -1;
		for (int fI=0; fI<FStageNameAy.Length; fI++)
		{
			//存取該關數據
			FData = GameInfo.Instance().Stage.StageDataAy[fI+FSelSeasonNum*GameData.STAGE_NUMBER];
			// Stage data and stage info share the index fI+FSelSeasonNum*STAGE_NUMBER; for
			// example, season 2, stage 3 reads entry 2*STAGE_NUMBER+3.
			FInfo = GameInfo.Instance().Stage.StageInfoAy[fI+FSelSeasonNum*GameData.STAGE_NUMBER];

			fLock = FStageAy[fI].transform.Find("StageSelect_Lock").gameObject;
			
			//判斷關卡狀態
			if(FData.IsOpen)
			{
				FStageAy[fI].transform.Find("StageSelect_WM").GetComponent<PackedSprite>().PlayAnim(0);
				fLock.GetComponent<PackedSprite>().Hide(true);
				
				if(fI != 9)
					FStageAy[fI].transform.Find("StageSelect_Num").GetComponent<PackedSprite>().PlayAnim(0);
				else
				{
					FStageAy[fI].transform.Find("StageSelect_Num_0").GetComponent<PackedSprite>().PlayAnim(0);
					FStageAy[fI].transform.Find("StageSelect_Num_1").GetComponent<PackedSprite>().PlayAnim(0);
				}
			}
			else
			{
				FStageAy[fI].transform.Find("StageSelect_WM").GetComponent<PackedSprite>().PlayAnim(2);
				fLock.GetComponent<PackedSprite>().Hide(false);
				
				if(fI != 9)
					FStageAy[fI].transform.Find("StageSelect_Num").GetComponent<PackedSprite>().PlayAnim(2);
				else
				{
					FStageAy[fI].transform.Find("StageSelect_Num_0").GetComponent<PackedSprite>().PlayAnim(2);
					FStageAy[fI].transform.Find("StageSelect_Num_1").GetComponent<PackedSprite>().PlayAnim(2);
				}
			}
			
			//該關三顆星星分數
			for (int fJ=0; fJ<3; fJ++)
			{
				// A star is earned only when GameScore is strictly greater than that star's
				// threshold, so a score equal to the threshold earns nothing.
				IsStar = FInfo.GameScore > FData.StartAy[fJ];
				
				fLock = FStageAy[fI].transform.Find(FStarNameAy[fJ]).gameObject;
				fLock.GetComponent<PackedSprite>().Hide(!IsStar);
				
				if(IsStar)
				{
					fTotalStar ++;
					fTotalFlower ++;
				}
			}
		}
		
		//顯示隱藏式關卡資料
		for (int fI=0; fI<FHideStageNameAy.Length; fI++)
		{
			//存取該關數據
			FHide = GameInfo.Instance().Stage.HideStageAy[FSelSeasonNum*2 + fI];

			fLock = FHideStageAy[fI].transform.Find("StageSelect_Lock").gameObject;
			
			//判斷關卡狀態
			if(FHide.IsOpen)
			{
				FHideStageAy[fI].transform.Find("StageSelect_CM").GetComponent<PackedSprite>().PlayAnim(0);
				fLock.GetComponent<PackedSprite>().Hide(true);
			}
			else
			{
				FHideStageAy[fI].transform.Find("StageSelect_CM").GetComponent<PackedSprite>().PlayAnim(2);
				fLock.GetComponent<PackedSprite>().Hide(false);
			}
			
			// When IsAddPoint is set, the first load plays the Pass animation and records
			// IsShowPass. Later loads move PassA or PassB to 1 second instead of playing it from
			// the start.
			if(FHide.IsAddPoint)
			{
				if(!GameInfo.Instance().Stage.HideStageAy[FSelSeasonNum*2+fI].IsShowPass)
				{
					FHideStageAy[fI].transform.Find("Pass").gameObject.SetActiveRecursively(true);
					GameInfo.Instance().Stage.HideStageAy[FSelSeasonNum*2+fI].IsShowPass = true;
				}
				else
				{
					FHideStageAy[fI].transform.Find("Pass").gameObject.SetActiveRecursively(true);
					switch(fI)
					{
						case 0:
							FHideStageAy[fI].transform.Find("Pass").GetComponent<Animation>()["PassA"].time = 1f;
							break;
						case 1:
							FHideStageAy[fI].transform.Find("Pass").GetComponent<Animation>()["PassB"].time = 1f;
							break;
					}
				}
			}
			else
				FHideStageAy[fI].transform.Find("Pass").gameObject.SetActiveRecursively(false);
			
			switch(fI)
			{
				case 0:
					//陳現分數(A型)
					break;
				// For hidden stage B the flower count is used; both counters rise together in the
				// loop above.
				case 1:
					//陳現分數(B型)
					fTotalStar = fTotalFlower;
					break;
			}
			
			//設定隱藏關卡的分數
			GameInfo.Instance().SetHideStar(fI,fTotalStar);
			
			// The hidden stage total is shown as two digits, the same way as the season total,
			// after it is stored through SetHideStar.
			FHideStageAy[fI].transform.Find("StageSelect_Num_D_02").GetComponent<PackedSprite>().PlayAnim(fTotalStar%10);
			FHideStageAy[fI].transform.Find("StageSelect_Num_D_01").GetComponent<PackedSprite>().PlayAnim((fTotalStar/10)%10);
		}
	}
}
