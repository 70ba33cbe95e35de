/*
 * Prepares the stage panel for the season screen. It finds the SelSeason clone and fills that
 * object's public stage arrays by looking up each name. For each hidden stage it shows a two-digit
 * number taken from GameData.HIDESTAGE_OPENNUMAY. It then calls SetStageData, which also sets
 * FIsLoad so that later openings of the panel refresh themselves.
 */
using UnityEngine;

public class SelStage : MonoBehaviour
{
	private SelSeason FSelSeason;
	
	//---------------------------------------------------------
	// 功 用： 初始化
	//---------------------------------------------------------
	void Start ()
	{
		//初始化選季畫面
		FSelSeason = GameObject.Find("SelSeason(Clone)").GetComponent<SelSeason>();
		
		//取得關卡物件
		for (int fI=0; fI<FSelSeason.FStageNameAy.Length; fI++)
			FSelSeason.FStageAy[fI] = GameObject.Find(FSelSeason.FStageNameAy[fI]);
		
		//取得隱藏關卡物件
		for (int fI=0; fI<FSelSeason.FHideStageNameAy.Length; fI++)
		{
			FSelSeason.FHideStageAy[fI] = GameObject.Find(FSelSeason.FHideStageNameAy[fI]);
			FSelSeason.FHideStageAy[fI].transform.Find("StageSelect_Num_D_03").GetComponent<PackedSprite>().PlayAnim((GameData.HIDESTAGE_OPENNUMAY[fI]/10)%10);
			FSelSeason.FHideStageAy[fI].transform.Find("StageSelect_Num_D_04").GetComponent<PackedSprite>().PlayAnim((GameData.HIDESTAGE_OPENNUMAY[fI])%10);
		}

		//對於所有關卡資料初始化
		FSelSeason.SetStageData();
	}
}
