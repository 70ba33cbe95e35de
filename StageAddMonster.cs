/*
 * Fills a notice with a monster picture and a monster name. Picture frames and name frames follow
 * different orders: the picture frame is remapped for kinds 4 to 6, and the name frame is shifted
 * by seven per language.
 */
using UnityEngine;

public class StageAddMonster : MonoBehaviour
{
	private PackedSprite FMonster;
	private PackedSprite FName;
	
	//---------------------------------------------------------
	// 功 用： 物件被呼叫時初始化
	//---------------------------------------------------------	
	void Awake()
	{
		FMonster = transform.Find("Notice_M").GetComponent<PackedSprite>();
		FName = transform.Find("Notice_MN").GetComponent<PackedSprite>();
	}
	
	//---------------------------------------------------------
	// 功 用： 初始化變數
	//---------------------------------------------------------
	void Start ()
	{
		transform.Find("btn_yes").gameObject.layer = GameData.Layer.Layer19;
	}
	
	//---------------------------------------------------------
	// 功 用： 顯示援軍
	// 用 法： Instance() . ShowAddMonster( Kind );
	// 參 數： Kind(要顯示的種類)
	//---------------------------------------------------------
	public void ShowAddMonster(int pKind)
	{
		int fDestinKind;
		
		// Swaps picture frames for kinds 4, 5 and 6 (4→6, 5→4, 6→5). The name frame keeps the
		// original kind plus Language*7; for example, Language 1 and kind 5 give picture 4 and
		// name 12.
		switch(pKind)
		{
			case 4:
				fDestinKind = 6;
				break;
			case 5:
				fDestinKind = 4;
				break;
			case 6:
				fDestinKind = 5;
				break;
			default:
				fDestinKind = pKind;
				break;
		}
		
		//調整Kind供Language存取
		pKind += GameInfo.Instance().Language*7;
		
		//指定怪物圖片
		FMonster.PlayAnim(fDestinKind);
		
		//指定怪物名稱
		FName.PlayAnim(pKind);
	}
}
