/*
 * Runs the pre-stage screen where points buy crop life and other upgrades before play.
 * SetInvestData must be called first: it loads the points, lives and dragon count, adds any
 * hidden-stage bonus, unlocks season-0 skills and draws every button. ClickBtn then spends points
 * on each press through ChkPoint and DelPoint. ClickNext saves the points and hands the lives and
 * dragon count to GameControl. Both point balances stay encoded in FPoint and FBuyPoint and are
 * decoded only for arithmetic and display.
 */
using UnityEngine;

public class StageInvest : MonoBehaviour
{
	/// <summary>
	/// Encoded balance. Always pass it through Stage.DecodeValue before use and EncodeValue after a
	/// change. FPoint is spent before FBuyPoint.
	/// </summary>
	private int FPoint;
	private int FBuyPoint;
	private int FDragonNum;
	/// <summary>
	/// Life per crop button, taken from GameControl. Buttons at or past its length are counted in
	/// FDragonNum instead.
	/// </summary>
	private int[] FLifeAy;
	/// <summary>
	/// The order of this list fixes each button's index, which also indexes MaxPointNum,
	/// SpendPointNum and the sprite arrays.
	/// </summary>
	private string[] FInvestObjNameAy = new string[] { "btn_Stage_V04", "btn_Stage_V03", "btn_Stage_V01", "btn_Stage_V05", "btn_Stage_V06", "btn_Stage_V02", "btn_Stage_W01", "btn_Stage_W04", "btn_Stage_W02", "btn_Stage_W03", "btn_Stage_W05", };
	private string[] FStageNumNameAy = new string[] { "Sum_NumA_A_01", "Sum_NumA_B_01", "Sum_NumA_B_02", };
	private string[] FPointNumNameAy = new string[] { "Stage_Num_SK_03", "Stage_Num_SK_02", "Stage_Num_SK_01", };
	private string[] FBuyPointNumNameAy = new string[] { "Stage_BuyNum_03", "Stage_BuyNum_02", "Stage_BuyNum_01", };
	private GameObject[] FInvestObjAy = new GameObject[11];
	private UIButton[] FInvestBtnAy = new UIButton[11];
	private PackedSprite[] FInvestPicAy = new PackedSprite[11];
	private PackedSprite[] FInvestNumAy = new PackedSprite[11];
	private PackedSprite[] FStageNumAy = new PackedSprite[3];
	private PackedSprite[] FPointNumAy = new PackedSprite[3];
	private PackedSprite[] FBuyPointNumAy = new PackedSprite[3];
	
	private void SetStageNum()
	{
		// Same layout as the result screen, except that slot 2 is toggled with Hide rather than
		// deactivated.
		int tStage = GameInfo.Instance().GetSelStage ();
		for (int i = 0; i < FStageNumAy.Length; i++)
		{
			switch (i)
			{
				case 0:
					{
                        FStageNumAy[i].PlayAnim(GameInfo.Instance().GetSelSeason());
						break;
					}
				case 1:
					{
                        // ボスの場合は０表示
                        if (tStage == 9)
                        {
                            FStageNumAy[i].PlayAnim(0);
                        }
                        else
                        {
                            FStageNumAy[i].PlayAnim(GameInfo.Instance().GetSelStage());
                        }
						break;
					}
				case 2:
					{
                        // ボスの場合はBのみ表示
                        if (tStage == 9)
                        {
                            FStageNumAy[i].Hide(false);
                            FStageNumAy[i].PlayAnim(9);
                        }
                        else
                        {
                            FStageNumAy[i].Hide(true);
                        }
						break;
					}
			}
		}
	}

	// 所持ポイントを表示
	private void SetPointNum()
	{
		// Decodes each balance and writes it ones digit first across three sprites; for example,
		// 47 plays 7, 4, 0.
		int tPoint = GameInfo.Instance ().Stage.DecodeValue (FPoint);
		int tDigit = 0;
		for(int i = 0; i < FPointNumAy.Length; i++)
		{
			tDigit = tPoint % 10;
			FPointNumAy[i].PlayAnim(tDigit);
			tPoint /= 10;
		}
		tPoint = GameInfo.Instance ().Stage.DecodeValue (FBuyPoint);
		tDigit = 0;
		for(int i = 0; i < FBuyPointNumAy.Length; i++)
		{
			tDigit = tPoint % 10;
			FBuyPointNumAy[i].PlayAnim(tDigit);
			tPoint /= 10;
		}
	}

	// ボタンを押した時
	private void ClickBtn(IUIObject pObj)
	{
		// -1 means the sender is not one of the eleven buttons, so the press is ignored.
		int tNum = CheckClickNum((UIButton)pObj);
		// With FTestGame on, a press raises the level up to the cap without any skill or point
		// check.
		if(tNum >= 0 && GameInfo.Instance().FTestGame == true)
		{
			if(GetLife(tNum) >= GameData.MaxPointNum[tNum])
			{
				return;
			}
			else
			{
				GameManager.Instance ().BtnAudio ();
				FInvestObjAy [tNum].transform.Find ("Stage_plus").GetComponent<PackedSprite> ().Hide (false);
				FInvestObjAy [tNum].transform.Find ("Stage_plus").GetComponent<PackedSprite> ().PlayAnim (0);
				if (tNum < FLifeAy.Length) {
					FLifeAy [tNum] += 1;
					FInvestNumAy [tNum].PlayAnim (FLifeAy [tNum]);
				} else {
					FDragonNum += 1;
					FInvestNumAy [tNum].PlayAnim (FDragonNum);
				}
				// The crop picture frame follows life: 0 plays frame 2, CROP_MAXLIFE plays frame
				// 0, and anything in between plays frame 1.
				if (tNum < GameData.CROP_NUMBER) {
					if (FLifeAy [tNum] == 0) {
						FInvestPicAy [tNum].PlayAnim (2);
					} else if (FLifeAy [tNum] == GameData.CROP_MAXLIFE) {
						FInvestPicAy [tNum].PlayAnim (0);
					} else {
						FInvestPicAy [tNum].PlayAnim (1);
					}
				}
			}
		}
		else if(tNum >= 0 && GetLife(tNum) < GameData.MaxPointNum[tNum])
		{
			// Buttons past index 5 also need their skill unlocked, looked up at tNum minus
			// CROP_NUMBER.
			if(tNum > 5)
			{
				if(GameInfo.Instance().GetIsSkill (tNum - GameData.CROP_NUMBER) == false)
				{
					return;
				}
			}
			// ChkPoint ensures that both balances together cover the cost, which DelPoint relies
			// on.
			if(ChkPoint (tNum) == false)
			{
				return;
			}
			GameManager.Instance ().BtnAudio ();
			FInvestObjAy [tNum].transform.Find ("Stage_plus").GetComponent<PackedSprite> ().Hide (false);
			FInvestObjAy [tNum].transform.Find ("Stage_plus").GetComponent<PackedSprite> ().PlayAnim (0);
			// Points are spent and redrawn before the level rises, so the counters show the
			// post-purchase balance.
			DelPoint(GameData.SpendPointNum[tNum]);
			SetPointNum ();
			if (tNum < FLifeAy.Length)
			{
				FLifeAy [tNum] += 1;
				FInvestNumAy [tNum].PlayAnim (FLifeAy [tNum]);
			}
			else
			{
				FDragonNum += 1;
				FInvestNumAy [tNum].PlayAnim (FDragonNum);
			}
			if (tNum < GameData.CROP_NUMBER) 
			{
				if (FLifeAy [tNum] == 0) 
				{
					FInvestPicAy [tNum].PlayAnim (2);
				} 
				else if (FLifeAy [tNum] == GameData.CROP_MAXLIFE) 
				{
					FInvestPicAy [tNum].PlayAnim (0);
				} 
				else 
				{
					FInvestPicAy [tNum].PlayAnim (1);
				}
			}
		}
	}

	// 次へボタン
	private void ClickNext(IUIObject pObj)
	{
		// Points are saved before leaving, and lives and dragon count reach GameControl before
		// ReadRules(true) is called.
		SavePoint();
		GameManager.Instance ().BtnAudio ();
		// Stage 9 switches to the boss track; other stages keep the current music.
		if (GameInfo.Instance ().GetSelStage () == 9)
		{
			GameManager.Instance().SetMusic(GameData.BossMusic);
		}
		GameControl.Instance ().SetLifeAy (FLifeAy);
		GameControl.Instance ().SetDragonNum (FDragonNum);
		GameManager.Instance ().GetUIPanelMag ().BringIn (4);
        GameManager.Instance().SetCameraMask(18);
        GameControl.Instance().ReadRules(true);
	}

	// ホームボタン
	private void ClickHome(IUIObject pObj)
	{
		// Unlike ClickNext, nothing is saved here, so points spent on this screen are not written
		// back by this path.
		GameManager.Instance ().BtnAudio ();
		GameManager.Instance ().ClickHome ();
        GameManager.Instance().SetCameraMask(18);
	}

	// ポイントを保存
	private void SavePoint()
	{
		// Stores the encoded values as they are, without decoding them.
		GameInfo.Instance ().SetGamePoints (FPoint);
		GameInfo.Instance ().SetGameBuyPoints (FBuyPoint);
	}

	// ポイント消費計算( 選択できるかのフラグ計算を行ってる為チェックは必要無し )
	private void DelPoint(int pNum)
	{
		int tDef = 0;
		int tPoint = 0;
		// ポイントを計算し減らす
		tPoint = GameInfo.Instance ().Stage.DecodeValue (FPoint);
		tDef = tPoint - pNum;
		if(tDef < 0)
		{
			tPoint = GameInfo.Instance ().Stage.DecodeValue (FBuyPoint);
			tPoint += tDef;
			FBuyPoint = GameInfo.Instance ().Stage.EncodeValue (tPoint);
			FPoint = GameInfo.Instance ().Stage.EncodeValue (0);
		}
		else
		{
			FPoint = GameInfo.Instance ().Stage.EncodeValue (tDef);
		}
	}

	// ポイントを確認する(しなくていい予感 けど今現在ボーナスポイント足な為チェックにあった方がいい）
	private bool ChkPoint(int pNum)
	{
		// Compares the decoded sum of both balances with the cost at this button's index; an exact
		// match is enough.
		if (GameInfo.Instance ().Stage.DecodeValue (FPoint) + GameInfo.Instance ().Stage.DecodeValue (FBuyPoint) >= GameData.SpendPointNum [pNum])
		{
			return true;
		}
		return false;
	}

	// クリックしてきたオブジェクトを確認する
	private int CheckClickNum(UIButton pBtn)
	{
		// Matches by GameObject name, so the eleven button names must be distinct.
		for(int i = 0; i < FInvestBtnAy.Length; i++)
		{
			if(pBtn.name == FInvestBtnAy[i].name)
			{
				return i;
			}
		}
		return -1;
	}

	// 体力取得
	private int GetLife(int pKind)
	{
		// An index inside FLifeAy returns that life, and index 10 returns FDragonNum. Any other
		// index reports 10, which ClickBtn then compares against MaxPointNum.
		if (pKind < FLifeAy.Length)
		{
			return FLifeAy[pKind];
		}
		else
		{
			if(pKind == 10)
			{
				return FDragonNum;
			}
		}
		return 10;
	}
	
	private void Awake()
	{
		// ボタン
        GameObject tBtnObj = transform.Find("btn_home").gameObject;
        UIButton tBtn = tBtnObj.GetComponent<UIButton>();
		tBtn.SetValueChangedDelegate(ClickHome);
        tBtnObj = transform.Find("btn_next").gameObject;
        tBtn = tBtnObj.GetComponent<UIButton>();
		tBtn.SetValueChangedDelegate(ClickNext);
		// 育てる画面のボタン
		for (int i = 0; i < FInvestObjAy.Length; i++)
		{
			// GameObject.Find searches the whole scene rather than this object's children, and it
			// finds only active objects.
			FInvestObjAy[i] = GameObject.Find(FInvestObjNameAy[i]);
			FInvestBtnAy[i] = FInvestObjAy[i].GetComponent<UIButton>();
			FInvestBtnAy[i].SetValueChangedDelegate(ClickBtn);
			FInvestPicAy[i] = FInvestObjAy[i].transform.Find("Stage").GetComponent<PackedSprite>();
			FInvestNumAy[i] = FInvestObjAy[i].transform.Find("SS_UI_Num/SS_UI_NUM_01").GetComponent<PackedSprite>();
		}
		// ステージ数表示
		for(int i = 0;i < FStageNumNameAy.Length; i++)
		{
			FStageNumAy[i] = transform.Find("Sum_Stage_Num").transform.Find(FStageNumNameAy[i]).GetComponent<PackedSprite>();
		}
		// ポイント表示
		for(int i = 0; i < FPointNumNameAy.Length; i++)
		{
			FPointNumAy[i] = transform.Find("Stage_SK_WM").transform.Find(FPointNumNameAy[i]).GetComponent<PackedSprite>();
		}
		for(int i = 0; i < FPointNumNameAy.Length; i++)
		{
			FBuyPointNumAy[i] = transform.Find("Stage_Buy_WM").transform.Find(FBuyPointNumNameAy[i]).GetComponent<PackedSprite>();
		}
	}

	private void Start()
	{
        transform.Find("btn_home").gameObject.layer = GameData.Layer.Layer19;
        transform.Find("btn_next").gameObject.layer = GameData.Layer.Layer19;
        transform.Find("btn_Store").gameObject.layer = GameData.Layer.Layer19;

		for (int i = 0; i < FInvestObjAy.Length; i++)
		{
			FInvestObjAy[i].layer = GameData.Layer.Layer19;
			// NUM_02 shows each button's cap from MaxPointNum, and R_01 shows the cost from
			// SpendPointNum. Indices 9 and 10 are the exception: they set two sprites with fixed
			// frames instead.
			FInvestObjAy[i].transform.Find("SS_UI_Num/SS_UI_NUM_02").GetComponent<PackedSprite>().PlayAnim(GameData.MaxPointNum[i]);
			if (i == 9)
			{
				FInvestObjAy[i].transform.Find("Stage_hami_Num/Stage_Num_R_02").GetComponent<PackedSprite>().PlayAnim(0);
				FInvestObjAy[i].transform.Find("Stage_hami_Num/Stage_Num_R_01").GetComponent<PackedSprite>().PlayAnim(2);
			}
			else if (i == 10)
			{
				FInvestObjAy[i].transform.Find("Stage_hami_Num/Stage_Num_R_02").GetComponent<PackedSprite>().PlayAnim(0);
				FInvestObjAy[i].transform.Find("Stage_hami_Num/Stage_Num_R_01").GetComponent<PackedSprite>().PlayAnim(1);
			}
			else
			{
				FInvestObjAy[i].transform.Find("Stage_hami_Num/Stage_Num_R_01").GetComponent<PackedSprite>().PlayAnim(GameData.SpendPointNum[i]);
			}
		}
	}

	// 変更するデータを持ってくる
	// 返り値は開放済みかのチェック
	public bool SetInvestData()
	{
        bool tCompleted = true;
		int tLife = 0;
		int tSeason = GameInfo.Instance().GetSelSeason ();
		int tStage = GameInfo.Instance () .GetSelStage ();
		// Reloads balances and lives from GameInfo and GameControl on each call, which discards
		// unsaved changes from an earlier visit.
		FPoint = GameInfo.Instance().GetGamePoints();
        FBuyPoint = GameInfo.Instance().Stage.BuyPoint;
		FLifeAy = GameControl.Instance ().GetLifeAy ();
		FDragonNum = GameControl.Instance ().GetDragonNum ();
		// 隠しステージであったら
		if (tStage == 5)
		{
			// Hidden stages 5 and 8 use two HideStageAy entries per season. For example, season 1,
			// stage 8 reads entry 3 and, if IsAddPoint is set, adds HIDESTAGE_ADDPOINT[1] to
			// FPoint. The bonus is stored only once SavePoint runs.
			if(GameInfo.Instance ().Stage.HideStageAy[(tSeason * 2)].IsAddPoint == true)
			{
				tLife = GameInfo.Instance().Stage.DecodeValue(FPoint);
				tLife += GameData.HIDESTAGE_ADDPOINT[0];
				FPoint = GameInfo.Instance().Stage.EncodeValue(tLife);
			}
		}
		else if(tStage == 8)
		{
			if(GameInfo.Instance ().Stage.HideStageAy[(tSeason * 2) + 1].IsAddPoint == true)
			{
				tLife = GameInfo.Instance().Stage.DecodeValue(FPoint);
				tLife += GameData.HIDESTAGE_ADDPOINT[1];
				FPoint = GameInfo.Instance().Stage.EncodeValue(tLife);
			}
		}
		tLife = 0;
		SetStageNum ();
		SetPointNum ();

        // 通常クリアーしてないならアイテム開放
        if (GameInfo.Instance().GetSelSeason() == 0)
        {
            // In season 0, the first arrival at stages 2, 3 and 6 unlocks skills, calls
            // CallAddItem and makes the method return false. Stage 2 unlocks skills 0 and 1
            // together.
            switch (GameInfo.Instance().GetSelStage())
            {
                case 2:
                    if (GameInfo.Instance().GetIsSkill(0) == false)
                    {
                        GameInfo.Instance().SetIsSkill(0);
                        GameInfo.Instance().SetIsSkill(1);   
                        GameManager.Instance().CallAddItem(1);
                        tCompleted = false;
                    }
                    break;
                case 3:
                    if (GameInfo.Instance().GetIsSkill(2) == false)
                    {
                        GameInfo.Instance().SetIsSkill(2);
                        GameManager.Instance().CallAddItem(2);
                        tCompleted = false;
                    }
                    break;
                case 6:
                    if (GameInfo.Instance().GetIsSkill(3) == false)
                    {
                        GameInfo.Instance().SetIsSkill(3);
                        GameManager.Instance().CallAddItem(0);
                        tCompleted = false;
                    }
                    break;
            }
        }

		for (int i = 0; i < FInvestObjAy.Length; i++) 
		{
			if (i < GameData.CROP_NUMBER)
			{
				if (FLifeAy [i] == 0)
				{
					FInvestPicAy [i].PlayAnim (2);
				}
				else if (FLifeAy [i] == GameData.CROP_MAXLIFE)
				{
					FInvestPicAy [i].PlayAnim (0);
				}
				else
				{
					FInvestPicAy [i].PlayAnim (1);
				}
			}
			else
			{
				// Non-crop buttons show frame 1 when their skill is unlocked and frame 0 when it
				// is locked.
				if(GameInfo.Instance().GetIsSkill (i - GameData.CROP_NUMBER) == true)
				{
					FInvestPicAy [i].PlayAnim (1);
				}
				else
				{
					FInvestPicAy [i].PlayAnim (0);
				}
			}
			if (i < FLifeAy.Length)
			{
				tLife = FLifeAy [i];
			}
			else
			{
				tLife = FDragonNum;
			}
			// The count sprite shows a single digit, so levels above 9 display as 9.
			if (tLife > 9)
			{
				tLife = 9;
			}
			FInvestNumAy [i].PlayAnim (tLife);
		}
        return tCompleted;
	}

	// ポイントを変更( 進化証用 )
	public void ReSetPoint(int pNum)
	{
		// Adds to the purchased balance only, capped at 999 so that it fits the three digits drawn
		// by SetPointNum.
		int tPoint = 0;
		tPoint = GameInfo.Instance ().Stage.DecodeValue (FBuyPoint);
		tPoint += pNum;
		if(tPoint > 999)
		{
			tPoint = 999;
		}
		FBuyPoint = GameInfo.Instance ().Stage.EncodeValue (tPoint);
		SetPointNum();
	}
}
