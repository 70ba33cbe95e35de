/*
 * Places one armour piece beside the crops and tracks its life. SetData sets the side, the life
 * and the appearance frame. Walk slides the piece in over one second from twice its resting x, and
 * the WalkEnd event settles it in IDLE. Damage goes through GetLife, which reports the life to
 * GameControl at kind + 6. SetActStatus and Update together run the half-second hit flash and the
 * delayed removal on death.
 */
using UnityEngine;

/// <summary>
/// The armour beside the crops, kind 0 on the right and 1 on the left. Rocks wear it down; its
/// life is kept in GameControl's life array at kind + 6.
/// </summary>
public class Fort : MonoBehaviour
{
	private const string WALK_CLIP = "FortWalk";
	private const float DAMAGE_TIME = 0.5f;
	
	private int FKind;
	private int FLife;
	private int FLv;
	private float FTime;
	private float FDelTime;
	private SphereCollider FSC;
	private Animation FAni;
	private PackedSprite FPackedSprite;
	private GameData.ActStatus FStatus;
	
	//砲塔站定座標 (右, 左)
	private Vector3[] FPosAy = new Vector3[] { new Vector3(2.8f, -2.9f, GameData.GAME_Z), new Vector3(-2.8f, -2.9f, GameData.GAME_Z) };
	
	void Awake()
	{
		gameObject.tag = "Fort";
		FSC = gameObject.AddComponent<SphereCollider>();
		FSC.isTrigger = true;
		FSC.radius = 0.5f;
		FAni = gameObject.AddComponent<Animation>();
		FPackedSprite = GetComponent<PackedSprite>();
		FStatus = GameData.ActStatus.STOP;
	}
	
	void Update()
	{
		switch (FStatus)
		{
			case GameData.ActStatus.DAMAGE:
				if (FTime > DAMAGE_TIME)
				{
					FStatus = GameData.ActStatus.IDLE;
					FPackedSprite.PlayAnim(0);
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
	
	//---------------------------------------------------------
	// 參 數： Kind(0 右, 1 左) , Life(生命) , Lv(外觀等級)
	//---------------------------------------------------------
	public void SetData(int pKind, int pLife, int pLv)
	{
		FKind = pKind;
		FLife = pLife;
		FLv = pLv;
		if (FKind == 1)
		{
			// The left piece is turned 180 degrees about Y to face the other way.
			transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
		// The level picks the appearance frame. After a hit, Update shows frame 0.
		FPackedSprite.PlayAnim(FLv);
	}
	
	//從場外走到自己的位置
	public void Walk()
	{
		Vector3 lEnd = FPosAy[FKind];
		// Starts at double the resting x: the right piece moves from 5.6 to 2.8, the left from
		// -5.6 to -2.8.
		Vector3 lStart = new Vector3(lEnd.x * 2.0f, lEnd.y, lEnd.z);
		FStatus = GameData.ActStatus.WALK;
		
		AnimationClip lAnim = new AnimationClip();
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, lStart.x, 1.0f, lEnd.x));
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, lStart.y, 1.0f, lEnd.y));
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, lStart.z, 1.0f, lEnd.z));
		AnimationEvent lAnimEvent = new AnimationEvent();
		lAnimEvent.functionName = "WalkEnd";
		lAnimEvent.time = 1.0f;
		lAnim.AddEvent(lAnimEvent);
		
		FAni.AddClip(lAnim, WALK_CLIP);
		FAni.Play(WALK_CLIP);
		Destroy(lAnim);
	}
	
	private void WalkEnd()
	{
		// Only a walk is ended here, so a hit or a death during the slide-in is not overwritten by
		// IDLE.
		if (FStatus == GameData.ActStatus.WALK)
		{
			FStatus = GameData.ActStatus.IDLE;
		}
	}
	
	//扣除生命，回傳剩餘生命
	public int GetLife(int pPower)
	{
		FLife -= pPower;
		if (FLife < 0)
		{
			FLife = 0;
		}
		// Slots 6 and 7 of the life array belong to the right and left pieces. Reaching 0 does not
		// change the status here.
		GameControl.Instance().SetGameLife(FKind + 6, FLife);
		return FLife;
	}
	
	public void SetActStatus(GameData.ActStatus pStatus)
	{
		// Death is final, so later state requests are dropped.
		if (FStatus == GameData.ActStatus.DEATH)
		{
			return;
		}
		
		FStatus = pStatus;
		switch (FStatus)
		{
			case GameData.ActStatus.DAMAGE:
				FTime = 0;
				FPackedSprite.PlayAnim(1);
				break;
			case GameData.ActStatus.DEATH:
				FAni.Stop();
				FPackedSprite.PlayAnim(2);
				// The death frame shows for half a second before Update removes the object.
				FDelTime = 0.5f;
				break;
		}
	}
	
	public GameData.ActStatus GetStatus()
	{
		return FStatus;
	}
}
