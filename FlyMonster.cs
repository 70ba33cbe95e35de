/*
 * Runs one flying monster from spawn to removal. SetData picks its data row and direction. Walk
 * then builds a clip at runtime that crosses x from -6 to 6, or back, in six seconds. That clip
 * carries an Attack event timed to pass over the crop GameControl picks, and a WalkEnd event at
 * the far side. Attack either drops a rock or, for kind 1, asks GameControl to lift the crop and
 * swaps in a hover-and-rise clip. SetActStatus and Update share FStatus, FTime and FDelTime:
 * DAMAGE lasts Data.SkillTime, and DEATH waits FDelTime before GameControl deletes the object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A flying monster that crosses the field once. Over the crop GameControl.GetAckPos picks it drops
/// a falling rock; kind 1, the thief, lifts that crop instead and carries it off unless it is
/// killed first. Leaving the field calls DelFlyMonster with no score.
/// </summary>
public class FlyMonster : MonoBehaviour
{
	private const string WALK_CLIP = "FlyMonsterWalk";
	private const float FLY_Y = 1.2f;        //飛行高度
	private const float FLY_X = 6.0f;        //出發與離場的X
	private const float FLY_SPEED = 2.0f;    //每秒移動距離
	private const float CARRY_TIME = 2.0f;   //帶著農作物離場的秒數
	
	/// <summary>
	/// Set only after a lift succeeds in Attack; it tells a death that the target crop has to be
	/// put down.
	/// </summary>
	private bool FIsCarry;
	private int FKind;
	private int FDir;
	/// <summary>
	/// Crop index from GetAckPos. While it is -1 no Attack event is added, so the monster just
	/// crosses.
	/// </summary>
	private int FTarget = -1;
	private float FTime;
	private float FDelTime;
	private SphereCollider FSC;
	private Animation FAni;
	private PackedSprite FPackedSprite;
	private GameData.ActStatus FStatus;
	/// <summary>
	/// Copied from FlyMonsterDataAy in SetData, so GetLife lowers only this monster's Life and not
	/// the table.
	/// </summary>
	public GameData.MonsterData Data;
	
	void Awake()
	{
		gameObject.tag = "FlyMonster";
		FSC = gameObject.AddComponent<SphereCollider>();
		FSC.isTrigger = true;
		FSC.radius = 0.4f;
		FAni = gameObject.AddComponent<Animation>();
		FPackedSprite = GetComponent<PackedSprite>();
		FStatus = GameData.ActStatus.STOP;
	}
	
	void Update()
	{
		switch (FStatus)
		{
			case GameData.ActStatus.DAMAGE:
				// A hit holds the state for Data.SkillTime seconds, which is 1.0 in every row of
				// the table, and then the walk frame returns. SetActStatus does not stop the
				// flight clip on a hit, so the monster keeps moving meanwhile.
				if (FTime > Data.SkillTime)
				{
					FStatus = GameData.ActStatus.WALK;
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
	// 參 數： Kind(種類) , Dir(0 由左往右, 1 由右往左)
	//---------------------------------------------------------
	public void SetData(int pKind, int pDir)
	{
		FKind = pKind;
		FDir = pDir;
		Data = GameData.FlyMonsterDataAy[pKind];
		if (FDir == 1)
		{
			// Direction 1 flies right to left, so the sprite is turned 180 degrees about Y to face
			// its way.
			transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		}
	}
	
	//飛過場地，在目標農作物上方攻擊
	public void Walk()
	{
		float lSign = (FDir == 0) ? 1f : -1f;
		Vector3 lStart = new Vector3(-lSign * FLY_X, FLY_Y, GameData.GAME_Z);
		Vector3 lEnd = new Vector3(lSign * FLY_X, FLY_Y, GameData.GAME_Z);
		// Twelve units at 2 units per second, so the crossing takes 6 seconds in either direction.
		float lTime = (2f * FLY_X) / FLY_SPEED;
		transform.position = lStart;
		FStatus = GameData.ActStatus.WALK;
		
		AnimationClip lAnim = new AnimationClip();
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, lStart.x, lTime, lEnd.x));
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, lStart.y, lTime, lEnd.y));
		
		FTarget = GameControl.Instance().GetAckPos(FDir, lStart.x);
		if (FTarget >= 0)
		{
			AnimationEvent lAttack = new AnimationEvent();
			lAttack.functionName = "Attack";
			// The event fires when the monster is above its crop. Example: flying left to right
			// from -6 over crop 2 at x -0.4 gives 5.6 / 2 = 2.8 seconds.
			lAttack.time = Mathf.Abs(GameData.MonsterAckPosAy[FTarget].x - lStart.x) / FLY_SPEED;
			lAnim.AddEvent(lAttack);
		}
		
		AnimationEvent lAnimEvent = new AnimationEvent();
		lAnimEvent.functionName = "WalkEnd";
		lAnimEvent.time = lTime;
		lAnim.AddEvent(lAnimEvent);
		
		FAni.AddClip(lAnim, WALK_CLIP);
		FAni.Play(WALK_CLIP);
		FPackedSprite.PlayAnim(0);
		Destroy(lAnim);
	}
	
	//在目標上方: 丟下石頭，小偷則抬起農作物
	private void Attack()
	{
		// Every kind but the thief drops a rock of the selected season at its own position and
		// shows its attack frame.
		if (FKind != 1)
		{
			int lSeason = GameInfo.Instance().GetSelSeason();
			GameObject lObj = (GameObject)Instantiate(GameManager.Instance().GetRock(lSeason), transform.position, transform.rotation);
			Rock lRock = lObj.GetComponent<Rock>();
			lRock.SetData(lSeason, 2);
			GameControl.Instance().AddGameObject(ref lObj);
			FPackedSprite.PlayAnim(1);
			return;
		}
		
		Vector3 lPos = transform.position;
		float lLiftTime = GameControl.Instance().SetCropUp(FTarget, lPos);
		// A negative lift time means no crop was lifted. The crossing clip keeps playing, and its
		// WalkEnd still comes at the far side.
		if (lLiftTime < 0)
		{
			return;
		}
		
		// Hovers while the crop comes up, then leaves upward with it.
		FIsCarry = true;
		AnimationClip lAnim = new AnimationClip();
		// x holds still. y holds for the lift time and then rises 4 units over CARRY_TIME, the
		// same 4-unit rise over 2 seconds that Crop.CropUp gives a lifted crop.
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, lPos.x, lLiftTime + CARRY_TIME, lPos.x));
		AnimationCurve lCurveY = AnimationCurve.Linear(0, lPos.y, lLiftTime, lPos.y);
		lCurveY.AddKey(new Keyframe(lLiftTime + CARRY_TIME, lPos.y + 4.0f));
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", lCurveY);
		AnimationEvent lAnimEvent = new AnimationEvent();
		lAnimEvent.functionName = "WalkEnd";
		lAnimEvent.time = lLiftTime + CARRY_TIME;
		lAnim.AddEvent(lAnimEvent);
		
		// The crossing clip is stopped so that only the carry path moves the monster from here on.
		FAni.Stop();
		FAni.AddClip(lAnim, WALK_CLIP);
		FAni.Play(WALK_CLIP);
		Destroy(lAnim);
	}
	
	//離開場地
	private void WalkEnd()
	{
		// A monster that is already dead stays out of DelFlyMonster, so a kill is not also
		// reported as an exit.
		if (FStatus == GameData.ActStatus.DEATH)
		{
			return;
		}
		FIsCarry = false;
		// 0 reports the exit with no score. The status is set directly rather than through
		// SetActStatus, which skips the death frame, the sound and the kill count. FDelTime of 0
		// lets the next Update remove the object.
		GameControl.Instance().DelFlyMonster(FKind, 0, transform.position);
		FStatus = GameData.ActStatus.DEATH;
		FDelTime = 0;
	}
	
	//扣除生命，回傳剩餘生命
	public int GetLife(int pPower)
	{
		// Subtracts from the copied row and floors at 0: Life 2 hit with power 1 leaves 1.
		if ((Data.Life -= pPower) < 0)
		{
			Data.Life = 0;
		}
		return Data.Life;
	}
	
	public void SetActStatus(GameData.ActStatus pStatus)
	{
		// A repeat of the current state, or any change after death, is ignored, so a second hit
		// does not restart the DAMAGE timer.
		if (FStatus == pStatus || FStatus == GameData.ActStatus.DEATH)
		{
			return;
		}
		
		FStatus = pStatus;
		switch (FStatus)
		{
			case GameData.ActStatus.DAMAGE:
				FTime = 0;
				FPackedSprite.PlayAnim(2);
				break;
			case GameData.ActStatus.DEATH:
				// Stopping the clip halts the monster where it died. A kill before the Attack
				// event therefore means no rock is dropped and no crop is lifted.
				FAni.Stop();
				FPackedSprite.PlayAnim(3);
				GameManager.Instance().SetAudio("6048");
				GameInfo.Instance().Stage.GameSocialData.FlyMonsterAy[FKind] ++;
				//小偷被打倒時放下農作物
				if (FIsCarry)
				{
					FIsCarry = false;
					GameControl.Instance().SetCropDown(FTarget);
				}
				// The death frame stays for one second before Update removes the object.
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
}
