using UnityEngine;
using System.Collections;

/// <summary>
/// One of the six crops the player defends. Rocks and the boss flow lower its life, XmasMan heals
/// it, and a thief can lift it away (CropUp) until it is dropped again (CropDown).
/// </summary>
public class Crop : MonoBehaviour
{
	private const string LIFT_CLIP = "CropLift";
	private const float LIFT_TIME = 1.0f;     //被抬起所需秒數
	private const float CARRY_TIME = 2.0f;    //被帶走所需秒數
	private const float DAMAGE_TIME = 0.5f;   //受傷狀態秒數
	
	private bool FIsFly;
	private int FVer;
	private int FKind;
	private int FLife;
	private float FTime;
	private float FDelTime;
	private SphereCollider FSC;
	private Animation FAni;
	private LifeBar FLifeBar;
	private PackedSprite FPackedSprite;
	private GameData.ActStatus FStatus;
	
	void Awake()
	{
		gameObject.tag = "Crop";
		FSC = gameObject.AddComponent<SphereCollider>();
		FSC.isTrigger = true;
		FSC.radius = 0.35f;
		FAni = gameObject.AddComponent<Animation>();
		FPackedSprite = GetComponent<PackedSprite>();
		FStatus = GameData.ActStatus.IDLE;
	}
	
	void Update()
	{
		switch (FStatus)
		{
			case GameData.ActStatus.DAMAGE:
				if (FTime > DAMAGE_TIME)
				{
					SetActStatus(GameData.ActStatus.IDLE);
				}
				else
				{
					FTime += Time.deltaTime;
				}
				break;
			case GameData.ActStatus.DEATH:
				if (FDelTime <= 0)
				{
					GameControl.Instance().DelGameObject(gameObject);
				}
				else
				{
					FDelTime -= Time.deltaTime;
				}
				break;
		}
	}
	
	//顯示生命
	private void ShowLife()
	{
		FLifeBar.SetLife((float)FLife / GameData.CROP_MAXLIFE);
		// Frame 0 full, 1 hurt, 2 gone, as the invest screen shows crops.
		if (FLife >= GameData.CROP_MAXLIFE)
		{
			FPackedSprite.PlayAnim(0);
		}
		else if (FLife > 0)
		{
			FPackedSprite.PlayAnim(1);
		}
		else
		{
			FPackedSprite.PlayAnim(2);
		}
	}
	
	//---------------------------------------------------------
	// 功 用： 設定農作物
	// 參 數： Ver(0 小農作物, 1 大農作物) , Kind(位置) , Life(生命)
	//---------------------------------------------------------
	public void SetData(int pVer, int pKind, int pLife)
	{
		FVer = pVer;
		FKind = pKind;
		FLife = pLife;
		transform.position = GameData.MonsterAckPosAy[pKind];
		
		GameObject lBar = (GameObject)Instantiate(GameManager.Instance().GetCropBar());
		lBar.transform.parent = transform;
		lBar.transform.position = transform.position + new Vector3(0f, 0.5f + 0.2f * FVer, -0.1f);
		FLifeBar = lBar.transform.Find("UI_Blood_Full").GetComponent<LifeBar>();
		ShowLife();
	}
	
	//---------------------------------------------------------
	// 功 用： 扣除生命 (Power 為 -1 時補血)
	// 回 傳： 剩餘生命
	//---------------------------------------------------------
	public int GetLife(int pPower)
	{
		if (FStatus == GameData.ActStatus.DEATH)
		{
			return FLife;
		}
		
		FLife -= pPower;
		if (FLife < 0)
		{
			FLife = 0;
		}
		else if (FLife > GameData.CROP_MAXLIFE)
		{
			FLife = GameData.CROP_MAXLIFE;
		}
		
		GameControl.Instance().SetGameLife(FKind, FLife);
		ShowLife();
		return FLife;
	}
	
	public void SetActStatus(GameData.ActStatus pStatus)
	{
		if (FStatus == GameData.ActStatus.DEATH)
		{
			return;
		}
		
		FStatus = pStatus;
		switch (FStatus)
		{
			case GameData.ActStatus.DAMAGE:
				FTime = 0;
				GameManager.Instance().SetAudio("6044");
				break;
			case GameData.ActStatus.DEATH:
				FAni.Stop();
				FIsFly = false;
				FPackedSprite.PlayAnim(2);
				GameControl.Instance().DelCrop(FKind);
				// The dead crop stays in view for a second before it is removed.
				FDelTime = 1.0f;
				break;
		}
	}
	
	public GameData.ActStatus GetStatus()
	{
		return FStatus;
	}
	
	public int GetKind()
	{
		return FKind;
	}
	
	public bool GetIsFly()
	{
		return FIsFly;
	}
	
	//---------------------------------------------------------
	// 功 用： 被小偷抬起到 Pos，之後被帶離場景 (帶走即失去)
	// 回 傳： 抬起所需秒數
	//---------------------------------------------------------
	public float CropUp(Vector3 pPos)
	{
		FIsFly = true;
		Vector3 lStart = transform.position;
		Vector3 lAway = new Vector3(pPos.x, pPos.y + 4.0f, lStart.z);
		
		AnimationClip lAnim = new AnimationClip();
		AnimationCurve lCurveX = AnimationCurve.Linear(0, lStart.x, LIFT_TIME, pPos.x);
		AnimationCurve lCurveY = AnimationCurve.Linear(0, lStart.y, LIFT_TIME, pPos.y);
		lCurveY.AddKey(new Keyframe(LIFT_TIME + CARRY_TIME, lAway.y));
		lCurveX.AddKey(new Keyframe(LIFT_TIME + CARRY_TIME, lAway.x));
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", lCurveX);
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", lCurveY);
		
		AnimationEvent lAnimEvent = new AnimationEvent();
		lAnimEvent.functionName = "CarryEnd";
		lAnimEvent.time = LIFT_TIME + CARRY_TIME;
		lAnim.AddEvent(lAnimEvent);
		
		FAni.AddClip(lAnim, LIFT_CLIP);
		FAni.Play(LIFT_CLIP);
		Destroy(lAnim);
		
		return LIFT_TIME;
	}
	
	//被帶走: 失去農作物
	private void CarryEnd()
	{
		if (FIsFly)
		{
			GetLife(FLife);
			SetActStatus(GameData.ActStatus.DEATH);
		}
	}
	
	//放回原位
	public void CropDown()
	{
		FAni.Stop();
		FIsFly = false;
		transform.position = GameData.MonsterAckPosAy[FKind];
	}
}
