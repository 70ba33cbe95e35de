using UnityEngine;

/// <summary>
/// Notice panel that shows an arriving item or helper picture.
/// </summary>
public class StageAddItem : MonoBehaviour
{	
	private PackedSprite FItem;
	
	//---------------------------------------------------------
	// 功 用： 物件被呼叫時初始化
	//---------------------------------------------------------		
	void Awake()
	{
		FItem = transform.Find("Notice_Hero").GetComponent<PackedSprite>();
	}
	
	//---------------------------------------------------------
	// 功 用： 初始化變數
	//---------------------------------------------------------
	void Start()
	{		
		// Moves the confirm button onto its own layer, which sets which camera or raycast handles
		// it.
		transform.Find("btn_yes").gameObject.layer = 20;
	}
	
	//---------------------------------------------------------
	// 功 用： 顯示援軍
	// 用 法： Instance() . ShowAddItem( Kind );
	// 參 數： Kind(要顯示的種類)
	//---------------------------------------------------------
	public void ShowAddItem(int pKind)
	{
		//指定訊息圖片
		FItem.PlayAnim(pKind);
	}
}
