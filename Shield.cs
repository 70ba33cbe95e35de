using UnityEngine;

/// <summary>
/// Player shield. Its opacity follows remaining life, and it is removed at 0.
/// </summary>
public class Shield : MonoBehaviour
{
	private int FLife;
	
	private Color FColor = Color.white;
	private SphereCollider FSC;
	private PackedSprite FPackedSprite;
	
	//---------------------------------------------------------
	// 功 用： 物件被呼叫時初始化
	//---------------------------------------------------------	
	void Awake()
	{
		//設定物件的Tag與Layer
		gameObject.tag = "Shield";
		// Its tag and layer decide what can hit it, so changing either changes collisions.
		gameObject.layer = 15;
		
		//設定座標
		transform.position = new Vector3(0f,-2.6f,205.95f);

		//加入Collider物件
		FSC = gameObject.AddComponent<SphereCollider>();
		FSC.transform.parent = transform;
		FSC.isTrigger = true;

		//設定碰撞判斷
		FSC.center = new Vector3(0f,-1.7f,0f);
		FSC.radius = 2.7f;
		
		//初始化元件
		FPackedSprite = GetComponent<PackedSprite>();
	}
	
	//---------------------------------------------------------
	// 功 用： 外部設定生命數值與透明度
	// 用 法： Instance() . SetData( Life );
	// 參 數： Life(取得的生命數值)
	//---------------------------------------------------------
	public void SetData(int pLife)
	{
		//設定生命值
		FLife = pLife;
		
		//設定透明度
		SetAlpha();
	}
	
	//---------------------------------------------------------
	// 功 用： 設定透明度
	// 用 法： this . SetAlpha();
	//---------------------------------------------------------	
	private void SetAlpha()
	{
		//設定透明度
		FColor.a = (float)FLife/GameData.SHIELD_LV;
		
		//設定元件的顏色
		FPackedSprite.SetColor(FColor);
	}
	
	//---------------------------------------------------------
	// 功 用： 扣除護盾生命數值
	// 用 法： this . DelLife( Num );
	// 參 數： Num(扣除生命數值)
	//---------------------------------------------------------	
	public void DelLife(int pDelNum)
	{
		//自身扣除
		FLife -= pDelNum;
		// Life is clamped to 0 to SHIELD_LV. A negative pDelNum can heal the shield up to that
		// cap.
		if(FLife <= 0)
		{
			FLife = 0;
			
			//刪除物件
			GameControl.Instance().DelGameObject(gameObject);
		}
		else
		{
			if(FLife > GameData.SHIELD_LV)
				FLife = GameData.SHIELD_LV;
			
			//設定透明度
			SetAlpha();
		}
		// The clamped life is reported even when the shield is removed.
		GameControl.Instance().SetGameLife(8,FLife);
	}
}
