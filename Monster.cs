/*
 * Drives one enemy: SetData loads its stat record and sets up a collider and child effects for its
 * kind, Walk builds animation clips at runtime to move it between table positions, and Update runs
 * a state machine keyed on FStatus and FKind. Damage comes in through GetLife and
 * SetActStatus(DAMAGE), which can switch a monster into SKILL. For kinds 10 to 14, skills run as
 * BossSkill1 to BossSkill5 steps driven from Update. Animation events named WalkEnd and SkillEnd
 * call back into this class when a clip reaches its end time. Walk and the state changes read
 * Data, FKind and the boss objects that SetData fills, so SetData comes first.
 */
using UnityEngine;
using System.Collections;

public class Monster : MonoBehaviour {
	
	/// <summary>
	/// Unity invokes animation event functions by name, so WALK_EVENT and SKILL_EVENT must match
	/// the private methods WalkEnd and SkillEnd.
	/// </summary>
	private const string WALK_CLIP = "MonsterWalk";
	private const string WALK_EVENT = "WalkEnd";
	private const string SKILL_CLIP = "MonsterSkill";
	private const string SKILL_EVENT = "SkillEnd";
	
	/// <summary>
	/// Set on entering SKILL and cleared by Update after a skill's first step runs, so each boss
	/// skill's step 1 fires once per SKILL entry.
	/// </summary>
	private bool FUseSkill;
	/// <summary>
	/// Kind 10 only: true once the return jump (BossSkill1(2)) has started, so Update does not
	/// start it again while it is in flight.
	/// </summary>
	private bool FSkillEnd;
	/// <summary>
	/// Kind 3 uses this to mark that it is walking back out; kind 12 uses it to mark the cooldown
	/// after its dash skill.
	/// </summary>
	private bool FIsBack;
	private bool FIsAddMon;
	private bool FIsDel;
	/// <summary>
	/// Either 0 or 1, taken from FPos parity in SetData and flipped by boss relocations; 0 turns
	/// the collider 180 degrees about Y.
	/// </summary>
	private int FDir;
	private int FPos;
	private int FKind;
	/// <summary>
	/// Boss target column chosen at random; odd columns go with FDir 1 and even ones with FDir 0.
	/// </summary>
	private int FRePos;
	/// <summary>
	/// Remaining repetitions of the current boss skill loop.
	/// </summary>
	private int FNum;
	/// <summary>
	/// Boss life threshold counter; each drop below FValue-based limits spends one and triggers a
	/// skill.
	/// </summary>
	private int FValue;
	private int FSkillKind;
	/// <summary>
	/// Kind 14 count of flying spawn requests already made, reaching at most 2.
	/// </summary>
	private int FFlyMosNum;
	/// <summary>
	/// Seconds left in a boss damage stun, or in kind 12's post-dash cooldown.
	/// </summary>
	private float FBossTime;
	/// <summary>
	/// Period in seconds that FTime must exceed before the next attack or skill step.
	/// </summary>
	private float FActTime;
	private float FTime;
	/// <summary>
	/// Kind 3 countdown in seconds before it turns back.
	/// </summary>
	private float FReWalkTime;
	private float FDelTime;
	private Vector3 FStartPos;
	private Vector3 FEndPos;
	private Vector3 FSkillPos;
	private GameObject FSkillObj;
	private GameObject FLifeBar;
	private Color FColor = Color.white;
	private Animation FAni;
	private SphereCollider FSC;
	private Rigidbody FRB;
	private GameData.ActStatus FStatus;
	public GameData.MonsterData Data;
	private PackedSprite FPackedSprite;
	private LineRenderer FPreLine;
	
	/// <summary>
	/// Spawns rocks at an offset from the monster. Kinds 0 to 3 spawn one rock; kinds 10 to 14
	/// spawn Data.Power rocks, all starting at the same point. The season comes from the selected
	/// stage, except kind 14, which forces season 5.
	/// </summary>
	private void AddRock() {
		int lNum = 1;
		int lDir = FDir;
		int lSeason = GameInfo.Instance().GetSelSeason();
		Vector3 lPos = transform.position;
		
		switch (FKind) {
		case 0:
			lPos.y += 0.5f;
			GameManager.Instance().SetAudio("6051");
			break;
		case 1:
			lPos.y += 0.5f;
			GameManager.Instance().SetAudio("6051");
			break;
		case 2:
			lPos.y += 0.5f;
			GameManager.Instance().SetAudio("6051");
			break;
		case 3:
			lPos.y += 0.5f;
			GameManager.Instance().SetAudio("6051");
			break;
		case 10:
			// While kind 10 is in its skill, rocks drop below the boss with direction 3 instead of
			// using its facing.
			if (FStatus == GameData.ActStatus.SKILL) {
				lPos.y += -1;
				lDir = 3;
			} else {
				lPos.y += 1;
			}
			lNum = Data.Power;
			break;
		case 11:
			lPos.y += 1;
			lNum = Data.Power;
			break;
		case 12:
			if (FDir == 0) {
				lPos.x += 0.5f;
			} else {
				lPos.x -= 0.5f;
			}
			lPos.y += -0.5f;
			lNum = Data.Power;
			break;
		case 13:
			lPos.y += 1;
			lNum = Data.Power;
			break;
		case 14:
			lPos.y += 1;
			lNum = Data.Power;
			lSeason = 5;
			break;
		default:
			lPos.y += 0.5f;
			break;
		}
		
		// Each rock is given its season and direction, then registered with GameControl.
		for (int i = 0; i < lNum; i++) {
			GameObject lGameObj = (GameObject)Instantiate(GameManager.Instance().GetRock(lSeason), lPos, transform.rotation);
			Rock lR = lGameObj.GetComponent<Rock>();
			lR.SetData(lSeason, lDir);
			GameControl.Instance().AddGameObject(ref lGameObj);
		}
	}

	/// <summary>
	/// Called by the walk clip's event at its final time. For kind 3, the end of a walk back out
	/// reports removal and starts death. Otherwise it arms a 10 second timer that Update counts
	/// down before sending the monster back.
	/// </summary>
	private void WalkEnd() {
		if (FKind == 3) {
			if (FIsBack) {
				GameControl.Instance().DelMonster(false, false, FPos, 0, this.transform.position);
				SetActStatus(GameData.ActStatus.DEATH);
				StartCoroutine(DelClip(WALK_CLIP));
				return;
			} else {
				FReWalkTime = 10.0f;
			}
		}
		
		// Outside SKILL, arriving stops the sprite and puts the monster on the collider layer.
		// Kind 14 goes to ATTACK because in IDLE it never attacks on its own.
		if (FStatus != GameData.ActStatus.SKILL) {
			FPackedSprite.StopAnim();
			gameObject.layer = (int)DefineCenter.LAYER.COLLIDER;
			if (FKind != 14) {
				SetActStatus(GameData.ActStatus.IDLE);
			} else {
				SetActStatus(GameData.ActStatus.ATTACK);
			}
		} else {
			// Kind 12 dash loop: BossSkill3(1) sets FNum to 1, so the first arrival decrements it
			// to 0 and schedules a second dash 0.5 s later. The second arrival reaches -1 and ends
			// the skill, giving two dashes in all.
			if (FKind == 12) {
				if (--FNum >= 0) {
					StartCoroutine(WaitAndSkill(.5F));
				} else {
					SkillEnd();
				}
			}
		}
		
		// The clip is removed after the next fixed update rather than while its own event is still
		// running.
		StartCoroutine(DelClip(WALK_CLIP));
	}
	
	private void DeathEnd() {
		GameControl.Instance().DelGameObject(gameObject);
	}
	
	/// <summary>
	/// Called by the skill clip's event for kind 10 and directly from Update for the other bosses
	/// and kinds 0 and 1. It restores the monster and returns it to IDLE (kind 14 to ATTACK).
	/// </summary>
	private void SkillEnd() {
		switch (FKind) {
		case 10:
			// FSkillKind records which kind 10 jump just landed.
			switch (FSkillKind) {
			// Landing from the first jump shows smoke, changes every crop's life and vibrates. It
			// then returns early still in SKILL, so Update starts the return jump later.
			case 1:
				FSkillObj = transform.Find("VFX_Smoky").gameObject;
				FSkillPos = transform.position;
				FSkillPos.x += -0.16F;
				FSkillPos.y += -0.86F;
				FSkillPos.z += -0.10F;
				FSkillObj.transform.position = FSkillPos;
				FSkillObj.GetComponent<PackedSprite>().Hide(false);
				FSkillObj.GetComponent<PackedSprite>().PlayAnim(0);
				GameControl.Instance().AllCropLifeChange(1);
				iPhoneUtils.Vibrate();
				return;
			// After the return jump, facing, collider size and collisions are restored, since the
			// SKILL entry shrank the collider and BossSkill1(2) turned collisions off.
			case 2:
				if (FDir == 0) {
					gameObject.collider.transform.rotation = Quaternion.Euler(0F, 180F, 0);
					FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
				} else {
					gameObject.collider.transform.rotation = Quaternion.Euler(0.0f, 0.0F, 0);
					FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
				}
				FSC.radius = 0.9F;
				FSC.center = Vector3.zero;
				FRB.detectCollisions = true;
				break;
			}
			StartCoroutine(DelClip(SKILL_CLIP));
			break;
		case 11:
			// Undoes BossSkill2(1): full opacity and the effect hidden.
			FColor.a = 1.0F;
			FPackedSprite.SetColor(FColor);
			FSkillObj.SetActiveRecursively(false);
			break;
		case 12:
			FSkillObj = transform.Find("VFX_leaf").gameObject;
			FSkillPos = transform.position;
			FSkillPos.z += -0.10F;
			FSkillObj.transform.position = FSkillPos;
			FSkillObj.GetComponent<PackedSprite>().Hide(false);
			FSkillObj.GetComponent<PackedSprite>().PlayAnim(0);
			
			FIsBack = true;
			FBossTime = 3.0F;
			AddRock();
			break;
		case 13:
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(false);
			break;
		case 14:
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(false);
			
			GameControl.Instance().SetBossFlow();
			if (FDir == 0) {
				// Picks 1 or 3 when facing 0, and 0 or 2 otherwise, so the boss jumps to the
				// opposite side and flips to match.
				FRePos = Random.Range(0, 2) * 2 + 1;
				transform.position = GameData.BossEndPosAy[FKind - 10, FRePos];
				FDir = 1;
				transform.rotation = Quaternion.Euler(0.0f, 0.0F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			} else {
				FRePos = Random.Range(0, 2) * 2;
				transform.position = GameData.BossEndPosAy[FKind - 10, FRePos];
				FDir = 0;
				transform.rotation = Quaternion.Euler(0F, 180F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		}
		FPackedSprite.PlayAnim(0);
		FPackedSprite.StopAnim();
		
		// Kind 14 goes to ATTACK, which fires rocks and drops straight back to IDLE.
		if (FKind != 14) {
			SetActStatus(GameData.ActStatus.IDLE);
		} else {
			SetActStatus(GameData.ActStatus.ATTACK);
		}
		if (FKind != 12) {
			gameObject.layer = (int)DefineCenter.LAYER.COLLIDER;
		}
	}
	
	/// <summary>
	/// Umbrella skill for kinds 0 and 1: resets the timer to a 0.5 s window, counts the use in the
	/// stage's social data and plays the umbrella sprite. Update ends it through SkillEnd.
	/// </summary>
	private void MonsterSkill() {
		FTime = 0.0F;
		FActTime = 0.5F;
		GameInfo.Instance().Stage.GameSocialData.UmbrellaNum ++;
		transform.Find("Umbrella").GetComponent<PackedSprite>().Hide(false);
		transform.Find("Umbrella").GetComponent<PackedSprite>().PlayAnim(0);
	}
	
	/// <summary>
	/// Kind 10's jump, built as a 3 second arc clip whose end event calls SkillEnd. Step 1 picks a
	/// random column on the other side (1, 3 or 5 from FDir 0; 0, 2 or 4 from FDir 1), flips FDir
	/// and jumps from the current column to a fixed centre point. Step 2 turns collisions off and
	/// jumps from where the boss stands to that chosen column.
	/// </summary>
	private void BossSkill1(int pKind) {
		float lTime = 3.0F;
		AnimationClip lAnim = null;
		AnimationCurve lCurveX = null;
		AnimationCurve lCurveY = null;
		AnimationCurve lCurveZ = null;
		AnimationEvent lAnimEvent = null;

		//Check existing animation
		if (FAni.GetClip(SKILL_CLIP) != null) {
			Destroy(FAni.GetClip(SKILL_CLIP));
			FAni.RemoveClip(SKILL_CLIP);
		}
		
		//Create action
		lAnim = new AnimationClip();
		lAnim.ClearCurves();

		FSkillKind = pKind;
		switch (pKind) {
		case 1:
			if (FDir == 0) {
				FRePos = Random.Range(0, 3) * 2 + 1;
				FDir = 1;
			} else {
				FRePos = Random.Range(0, 3) * 2;
				FDir = 0;
			}
			FStartPos = GameData.BossEndPosAy[FKind - 10, FPos];
			FEndPos = new Vector3(0, -2.68F, GameData.GAME_Z);
			break;
		case 2:
			FRB.detectCollisions = false;
			FStartPos = transform.position;
			FEndPos = GameData.BossEndPosAy[FKind - 10, FRePos];
			break;
		}
		FPos = FRePos;
		lCurveX = AnimationCurve.Linear(0, FStartPos.x, lTime, FEndPos.x);
		lCurveY = AnimationCurve.EaseInOut(0, FStartPos.y, lTime, FEndPos.y);
		// The middle key lifts the arc 2 units above the higher end. For example, a start y of -1
		// and an end y of -2.68 give a peak of y = 1 at 1.5 s.
		lCurveY.AddKey(new Keyframe(lTime / 2.0F, Mathf.Max(FStartPos.y, FEndPos.y) + 2.0F));
		lCurveZ = AnimationCurve.Linear(0, FStartPos.z, lTime, FEndPos.z);
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", lCurveX);
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", lCurveY);
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.z", lCurveZ);

		lAnimEvent = new AnimationEvent();
		lAnimEvent.functionName = SKILL_EVENT;
		lAnimEvent.time = lTime;
		lAnim.AddEvent(lAnimEvent);
		
		//Add animation
		FAni.AddClip(lAnim, SKILL_CLIP);
		FAni.Play(SKILL_CLIP);
		
		Destroy(lAnim);
	}
	
	/// <summary>
	/// Kind 11's skill. Step 1 sets four rounds, turns the sprite half transparent and shows the
	/// effect. Update then calls step 2 to teleport to a random column on the other side, turning
	/// to match, while --FNum stays positive. FNum goes 3, 2, 1, so there are three teleports with
	/// rocks before SkillEnd at 0.
	/// </summary>
	private void BossSkill2(int pKind) {
		switch (pKind) {
		case 1:
			FNum = 4;
			FColor.a = 0.5F;
			FPackedSprite.SetColor(FColor);
			FSkillObj.SetActiveRecursively(true);
			break;
		case 2:
			if (FDir == 0) {
				FRePos = Random.Range(0, 3) * 2 + 1;
				transform.position = GameData.BossEndPosAy[FKind - 10, FRePos];
				FDir = 1;
				transform.rotation = Quaternion.Euler(0.0f, 0.0F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			} else {
				FRePos = Random.Range(0, 3) * 2;
				transform.position = GameData.BossEndPosAy[FKind - 10, FRePos];
				FDir = 0;
				transform.rotation = Quaternion.Euler(0F, 180F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Kind 12's dash. Step 1 walks in 1 s to the side start point. Step 2 flips FDir, snaps to the
	/// start on the new side and dashes to column 2+FDir or 4+FDir, anchoring the trail line there.
	/// Row 2 is this kind's row (FKind - 10).
	/// </summary>
	private void BossSkill3(int pKind) {
		switch (pKind) {
		case 1:
			FNum = 1;
			FStartPos = transform.position;
			FEndPos = GameData.BossStrPosAy[2, FDir];
			Walk(FStartPos, FEndPos, 1F);
			break;
		case 2:
			if (FDir == 0) {
				FDir = 1;
				FStartPos = FEndPos = transform.position = GameData.BossStrPosAy[2, FDir];
				gameObject.collider.transform.rotation = Quaternion.Euler(0.0f, 0.0F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			} else {
				FDir = 0;
				FStartPos = FEndPos = transform.position = GameData.BossStrPosAy[2, FDir];
				gameObject.collider.transform.rotation = Quaternion.Euler(0.0f, 180F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			FEndPos = GameData.BossEndPosAy[2, UnityEngine.Random.Range(1, 3) * 2 + FDir];
			FPreLine.SetPosition(0, FStartPos);
			Walk(FStartPos, FEndPos, 1F);
			break;
		}
	}
	
	/// <summary>
	/// Kind 13's skill follows the same loop as kind 11: four rounds, so three teleports with
	/// rocks, while the bear effect stays on.
	/// </summary>
	private void BossSkill4(int pKind) {
		switch (pKind) {
		case 1:
			FNum = 4;
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(true);
			break;
		case 2:
			if (FDir == 0) {
				FRePos = Random.Range(0, 3) * 2 + 1;
				transform.position = GameData.BossEndPosAy[FKind - 10, FRePos];
				FDir = 1;
				transform.rotation = Quaternion.Euler(0.0f, 0.0F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			} else {
				FRePos = Random.Range(0, 3) * 2;
				transform.position = GameData.BossEndPosAy[FKind - 10, FRePos];
				FDir = 0;
				transform.rotation = Quaternion.Euler(0F, 180F, 0);
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Kind 14 turns the bear effect on for one round; Update ends the skill after FActTime.
	/// </summary>
	private void BossSkill5(int pKind) {
		switch (pKind) {
		case 1:
			FNum = 1;
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(true);
			break;
		case 2:
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(false);
			break;
		}
		
	}

	/// <summary>
	/// Starts in STOP, which Update's switch ignores, so the monster stays inert until SetData and
	/// Walk. The trigger sphere and the Animation component added here are what every collider
	/// tweak and runtime clip rely on.
	/// </summary>
	private void Awake() {
		FStatus = GameData.ActStatus.STOP;
		gameObject.tag = "Monster";
		FSC = gameObject.AddComponent<SphereCollider>();
		FSC.isTrigger = true;
		FSC.transform.parent = transform;
		FAni = gameObject.AddComponent<Animation>();
		FAni.transform.parent = transform;
		FPackedSprite = GetComponent<PackedSprite>();
	}
	
	private void Update() {
		
		// Kind 3 return trip: once WalkEnd's timer passes below zero while the monster is neither
		// walking nor dead, it flips its facing, leaves the collider layer and walks from end to
		// start in 3 s.
		if (FKind == 3) {
			if (FStatus != GameData.ActStatus.WALK && FStatus != GameData.ActStatus.DEATH) {
				if (FReWalkTime >= 0) {
					FReWalkTime -= Time.deltaTime;
				} else if (!FIsBack && FReWalkTime < 0) {
					FReWalkTime = 0;
					FIsBack = true;
					if (FDir == 1) {
						gameObject.collider.transform.rotation = Quaternion.Euler(0.0f, 180F, 0);
					} else {
						gameObject.collider.transform.rotation = Quaternion.Euler(0.0f, 0F, 0);
					}
					gameObject.layer = (int)DefineCenter.LAYER.DEFAULT;
					Walk(GameData.MonsterEndPosAy[FKind, FPos], GameData.MonsterStrPosAy[FKind, FPos], 3F);
					// Forces WALK even from SKILL, where Walk alone would have kept the state.
					FStatus = GameData.ActStatus.WALK;
				}
			}
		}
		
		switch (FStatus) {
		case GameData.ActStatus.IDLE:
			// Every monster except kind 14 attacks each time FTime exceeds FActTime.
			if (FTime > FActTime) {
				FTime = 0.0F;
				if (FKind != 14) {
					SetActStatus(GameData.ActStatus.ATTACK);
				}
			} else {
				FTime += Time.deltaTime;
			}
			
			if (FKind == 12 && FIsBack) {
				if (FBossTime > 0) {
					FBossTime -= Time.deltaTime;
				} else {
					FIsBack = false;
					FBossTime = 0.0f;
					gameObject.layer = (int)DefineCenter.LAYER.COLLIDER;
					transform.Find("VFX_leaf").gameObject.GetComponent<PackedSprite>().Hide(true);
				}
			}
			break;
		case GameData.ActStatus.WALK:
			switch (FKind) {
			case 12:
				// While kind 12 walks, the trail's end point follows it each frame.
				FPreLine.SetPosition(1, transform.position);
				break;
			}
			break;
		case GameData.ActStatus.SKILL:
			switch (FKind) {
			case 0:
				if (FTime > FActTime) {
					SkillEnd();
				} else {
					FTime += Time.deltaTime;
				}
				break;
			case 1:
				if (FTime > FActTime) {
					SkillEnd();
				} else {
					FTime += Time.deltaTime;
				}
				break;
			// Kinds 2 and 3 keep firing a rock volley every FActTime seconds. DAMAGE set both
			// values to SkillTime, so the first volley comes one frame later. Nothing in this
			// branch leaves SKILL.
			case 2:
				if (FTime > FActTime) {
					FPackedSprite.PlayAnim(3);
					FTime = 0;
					AddRock();
				} else {
					FTime += Time.deltaTime;
				}
				break;
			case 3:
				if (FTime > FActTime) {
					FPackedSprite.PlayAnim(3);
					FTime = 0;
					AddRock();
				} else {
					FTime += Time.deltaTime;
				}
				break;
			case 10:
				// On the first SKILL frame kind 10 launches jump 1. FTime keeps counting through
				// the flight, and the return jump starts once it passes FActTime.
				if (FUseSkill) {
					BossSkill1(1);
					FSkillEnd = false;
					FUseSkill = false;
				} else if (!FSkillEnd && FTime > FActTime) {
					FTime = 0;
					FSkillEnd = true;
					FSkillObj.GetComponent<PackedSprite>().Hide(true);
					BossSkill1(2);
				} else {
					FTime += Time.deltaTime;
				}
				break;
			case 11:
				if (FUseSkill) {
					BossSkill2(1);
					FUseSkill = false;
				} else if (FTime > FActTime) {
					if (--FNum > 0) {
						FTime = 0;
						BossSkill2(2);
						AddRock();
					} else {
						SkillEnd();
					}
				} else {
					FTime += Time.deltaTime;
				}
				break;
			case 12:
				if (FUseSkill) {
					BossSkill3(1);
					FUseSkill = false;
				}
				// The trail's end point follows the dashing boss each frame.
				FPreLine.SetPosition(1, transform.position);
				break;
			case 13:
				if (FUseSkill) {
					BossSkill4(1);
					FUseSkill = false;
				} else if (FTime > FActTime) {
					if (--FNum > 0) {
						FTime = 0;
						BossSkill4(2);
						AddRock();
					} else {
						SkillEnd();
					}
				} else {
					FTime += Time.deltaTime;
				}
				break;
			case 14:
				if (FUseSkill) {
					BossSkill5(1);
					FUseSkill = false;
				} else if (FTime > FActTime) {
					SkillEnd();
				} else {
					FTime += Time.deltaTime;
				}
				break;
			default:
				break;
			}
			break;
		case GameData.ActStatus.DAMAGE:
			// Bosses stay stunned for FBossTime, which is 1 s after a hit below their skill
			// threshold, then resume.
			if (FBossTime > 0) {
				FBossTime -= Time.deltaTime;
			} else {
				FBossTime = 0.0f;
				FPackedSprite.PlayAnim(1);
				FPackedSprite.StopAnim();

				if (FKind != 14) {
					SetActStatus(GameData.ActStatus.IDLE);
				} else {
					SetActStatus(GameData.ActStatus.ATTACK);
				}
			}
			break;
		case GameData.ActStatus.DEATH:
			// Death arms a 1 s delay; once it runs out, DeathEnd removes the object.
			if (FIsDel) {
				if (FDelTime <= 0) {
					DeathEnd();
				} else {
					FDelTime -= Time.deltaTime;
				}
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Kinds below 10 index MonsterDataAy; kinds 10 and up index BossDataAy at kind - 10. FDir is
	/// the position's parity: position 3 gives 1 and position 4 gives 0.
	/// </summary>
	public void SetData(int pKind, int pPos) {
		if (pKind < 10) {
			Data = GameData.MonsterDataAy[pKind];
		} else {
			Data = GameData.BossDataAy[pKind - 10];
		}
		
		FKind = pKind;
		FPos = pPos;
		FDir = FPos % 2;
		FActTime = Data.ActTime;
		FIsAddMon = false;
		
		if (FDir == 0) {
			gameObject.collider.transform.rotation = Quaternion.Euler(0F, 180.0F, 0);
		}
		
		switch (pKind) {
		case 0:
			FSC.radius = 0.4F;
			// Moves the umbrella 0.1 in front of the body on Z so it draws over it.
			FSkillPos = transform.Find("Umbrella").position;
			FSkillPos.z = transform.position.z  - 0.1F;
			transform.Find("Umbrella").position = FSkillPos;
			break;
		case 1:
			FSC.center = new Vector2(0, -0.05f);
			FSkillPos = transform.Find("Umbrella").position;
			FSkillPos.z = transform.position.z  - 0.1F;
			transform.Find("Umbrella").position = FSkillPos;
			FSC.radius = 0.4F;
			break;
		case 2:
			FSC.center = new Vector2(0, -0.1F);
			FSC.radius = 0.4F;
			break;
		case 3:
			FSC.center = new Vector2(0, -0.1F);
			FSC.radius = 0.4F;
			break;
		case 10:
			FSC.radius = 0.9F;
			FValue = 3;
			// The gravity-free rigidbody is what BossSkill1(2) and SkillEnd use to toggle
			// collisions during the jump.
			FRB = gameObject.AddComponent<Rigidbody>();
			FRB.useGravity = false;
			
			FLifeBar = transform.Find("LifeBar").gameObject;
			if (FDir == 0) {
				// The life bar is kept unrotated while the body faces the other way.
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		case 11:
			FSC.radius = 0.9F;
			FValue = 3;
			
			FSkillObj = transform.Find("VFX_Trans").gameObject;
			FSkillObj.SetActiveRecursively(false);
			
			FLifeBar = transform.Find("LifeBar").gameObject;
			if (FDir == 0) {
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		case 12:
			FSC.radius = 0.9F;
			FValue = 4;
			transform.Find("VFX_leaf").gameObject.GetComponent<PackedSprite>().Hide(true);
			
			// Created only once, so calling SetData again does not add a second LineRenderer.
			if (FPreLine == null) {
				Color lColor = Color.white;
				FPreLine = gameObject.AddComponent<LineRenderer>();
				FPreLine.transform.parent = transform;
				FPreLine.material = GameManager.Instance().GetBossMtr();
				FPreLine.SetColors(lColor, lColor);
				FPreLine.SetWidth(0.05F, 0.05F);
				FPreLine.SetVertexCount(2);
			}
			
			FLifeBar = transform.Find("LifeBar").gameObject;
			if (FDir == 0) {
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		case 13:
			FSC.radius = 1.0F;
			FValue = 2;
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(false);
			
			FLifeBar = transform.Find("LifeBar").gameObject;
			if (FDir == 0) {
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		case 14:
			GameControl.Instance().SetBossMos(true, 2);
			
			FSC.radius = 1.0F;
			FValue = 3;
			FFlyMosNum = 0;
			transform.Find("VFX_Bear").gameObject.SetActiveRecursively(false);
			
			FLifeBar = transform.Find("LifeBar").gameObject;
			if (FDir == 0) {
				FLifeBar.transform.rotation = Quaternion.Euler(0.0F, 0F, 0);
			}
			break;
		}
	}
	
	/// <summary>
	/// Changes state only if the monster is currently in pStatusFrom.
	/// </summary>
	public void SetActStatusTo(GameData.ActStatus pStatusFrom, GameData.ActStatus pStatusTo) {
		if (FStatus == pStatusFrom) {
			SetActStatus(pStatusTo);
		}
	}
	
	/// <summary>
	/// Does nothing if the state is unchanged; several branches call it again, so one call can pass
	/// through several states.
	/// </summary>
	public void SetActStatus(GameData.ActStatus pActStatus) {
		if (FStatus == pActStatus) {
			return;
		}
		
		FStatus = pActStatus;
		switch (FStatus) {
		case GameData.ActStatus.IDLE:
			FUseSkill = false;
			FTime = 0;
			FActTime = Data.ActTime;
			break;
		case GameData.ActStatus.WALK:
			break;
		// ATTACK lasts only for this call: the sprite plays, rocks spawn and the state becomes
		// IDLE before returning.
		case GameData.ActStatus.ATTACK:
			FPackedSprite.PlayAnim(1);
			AddRock();
			SetActStatus(GameData.ActStatus.IDLE);
			break;
		case GameData.ActStatus.DAMAGE:
			FAni.Stop();
			switch (FKind) {
			case 2:
				FTime = Data.SkillTime;
				FActTime = Data.SkillTime;
				GameManager.Instance().SetAudio("6048");
				SetActStatus(GameData.ActStatus.SKILL);
				break;
			case 3:
				FTime = Data.SkillTime;
				FActTime = Data.SkillTime;
				GameManager.Instance().SetAudio("6048");
				SetActStatus(GameData.ActStatus.SKILL);
				break;
			case 10:
				// One-time ground spawn when life first reaches 5 or below.
				if (Data.Life <= 5 && !FIsAddMon) {
					FIsAddMon = true;
					GameControl.Instance().SetBossMos(true, 2);
				}
				
				// With FValue starting at 3, skills trigger at life 7, then 4, then 1, each using
				// up one threshold.
				if (Data.Life <= FValue * 3 - 2) {
					FValue --;
					FTime = 0;
					FActTime = Data.SkillTime;
					SetActStatus(GameData.ActStatus.SKILL);
				} else {
					FPackedSprite.PlayAnim(2);
					
					FBossTime = 1.0f;
				}
				break;
			case 11:
				if (Data.Life <= 5 && !FIsAddMon) {
					FIsAddMon = true;
					GameControl.Instance().SetBossFlyMos(true, 1);
				}
				
				if (Data.Life <= FValue * 3 - 2) {
					FValue --;
					FTime = 0;
					FActTime = Data.SkillTime;
					SetActStatus(GameData.ActStatus.SKILL);
				} else {
					FPackedSprite.PlayAnim(2);
					
					FBossTime = 1.0f;
				}
				break;
			case 12:
				// FValue starts at 4, so skills trigger at life 8, 6, 4 and 2. The flying spawn
				// count min(4 - FValue, 2) is 1, then 2, 2 and 2.
				if (Data.Life <= FValue * 2) {
					FValue --;
					GameControl.Instance().SetBossFlyMos(true, Mathf.Min(4 - FValue, 2));
					FTime = 0;
					FActTime = Data.SkillTime;
					SetActStatus(GameData.ActStatus.SKILL);
				} else {
					FPackedSprite.PlayAnim(2);
					
					FBossTime = 1.0f;
				}
				break;
			case 13:
				// Kind 13 uses its skill on every hit once life is below 10.
				if (Data.Life < 10) {
					GameControl.Instance().SetBossFlyMos(true, 1);
					FTime = 0;
					FActTime = Data.SkillTime;
					SetActStatus(GameData.ActStatus.SKILL);
				} else {
					FPackedSprite.PlayAnim(2);
					
					FBossTime = 1.0f;
				}
				break;
			case 14:
				// Kind 14 requests flying spawns twice: count 1 at life 5 or below, then count 2
				// at life 3 or below, at most one per hit.
				if ((Data.Life <= 5 && FFlyMosNum <= 0) || (Data.Life <= 3 && FFlyMosNum <= 1)) {
					FFlyMosNum ++;
					GameControl.Instance().SetBossFlyMos(true, FFlyMosNum);
				}
				
				// FValue starts at 3, so skills trigger at life 9, 6 and 3.
				if (Data.Life <= FValue * 3) {
					FValue --;
					FTime = 0;
					FActTime = Data.SkillTime;
					SetActStatus(GameData.ActStatus.SKILL);
				} else {
					SetActStatus(GameData.ActStatus.DAMAGE);
					transform.Find("VFX_Bear").gameObject.SetActiveRecursively(false);
					FPackedSprite.PlayAnim(2);
					
					FBossTime = 1.0f;
				}
				break;
			default:
				// Kinds 0 and 1 flinch and go straight back to IDLE.
				FPackedSprite.PlayAnim(2);
				SetActStatus(GameData.ActStatus.IDLE);
				break;
			}
			break;
		case GameData.ActStatus.DEATH:
			FAni.Stop();
			switch (FKind) {
			case 0:
				GameManager.Instance().SetAudio("6048");
				// Kills of kinds 0 to 2 are counted per kind in the stage's social data.
				GameInfo.Instance().Stage.GameSocialData.MonsterAy[0] ++;
				break;
			case 1:
				GameManager.Instance().SetAudio("6048");
				GameInfo.Instance().Stage.GameSocialData.MonsterAy[1] ++;
				break;
			case 2:
				GameManager.Instance().SetAudio("6048");
				GameInfo.Instance().Stage.GameSocialData.MonsterAy[2] ++;
				break;
			case 3:
				GameManager.Instance().SetAudio("6048");
				break;
			}

			if (FKind >= 10) {
				FLifeBar.transform.Find("UI_Blood_Full").GetComponent<LifeBar>().SetLife(0.001F);
			}
			FPackedSprite.PlayAnim(2);
			Death();
			break;
		case GameData.ActStatus.SKILL:
			FUseSkill = true;
			switch (FKind) {
			case 0:
				MonsterSkill();
				break;
			case 1:
				MonsterSkill();
				break;
			case 10:
				FPackedSprite.PlayAnim(3);
				// During the jump the collider shrinks to a small sphere near the feet; SkillEnd
				// restores it.
				gameObject.layer = 22;
				FSC.radius = 0.1f;
				FSC.center = new Vector3(0, -0.8f, 0);
				break;
			case 11:
				FPackedSprite.PlayAnim(3);
				gameObject.layer = (int)DefineCenter.LAYER.DEFAULT;
				break;
			case 12:
				FPackedSprite.PlayAnim(3);
				gameObject.layer = (int)DefineCenter.LAYER.DEFAULT;
				break;
			case 13:
				FPackedSprite.PlayAnim(3);
				gameObject.layer = (int)DefineCenter.LAYER.DEFAULT;
				break;
			case 14:
				FPackedSprite.PlayAnim(3);
				break;
			default:
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Walks from the kind's table start to end in 3 s. On Christmas, kind 0 is raised by 0.1. Kind
	/// 12's trail collapses to its start point.
	/// </summary>
	public void Walk() {
		if (FKind < 10) {
			FStartPos = GameData.MonsterStrPosAy[FKind, FPos];
			FEndPos = GameData.MonsterEndPosAy[FKind, FPos];
			if (FKind == 0 && DefineCenter.IsXmas()) {
				FStartPos.y += 0.1f;
				FEndPos.y += 0.1f;
			}
		} else {
			FStartPos = GameData.BossStrPosAy[FKind - 10, FPos];
			FEndPos = GameData.BossEndPosAy[FKind - 10, FPos];
			if (FKind == 12) {
				FPreLine.SetPosition(0, FStartPos);
				FPreLine.SetPosition(1, FStartPos);
			}
		}
		Walk(FStartPos, FEndPos, 3F);
	}

	/// <summary>
	/// Replaces any previous walk clip with linear X, Y and Z curves on this object's own local
	/// position, plus an end event that calls WalkEnd. For example, going from x = 0 to x = 3 over
	/// 3 s puts x at 1 after 1 s.
	/// </summary>
	public void Walk(Vector3 pStrPos, Vector3 pEndPos, float pTime) {
		AnimationClip lAnim = null;
		AnimationCurve lCurveX = null;
		AnimationCurve lCurveY = null;
		AnimationCurve lCurveZ = null;
		AnimationEvent lAnimEvent = null;
		
		//Not change the state of the skills
		if (FStatus != GameData.ActStatus.SKILL) {
			FStatus = GameData.ActStatus.WALK;
		}
		
		//Check existing animation
		if (FAni.GetClip(WALK_CLIP) != null) {
			Destroy(FAni.GetClip(WALK_CLIP));
			FAni.RemoveClip(WALK_CLIP);
		}
		
		//Create action
		lAnim = new AnimationClip();
		lAnim.ClearCurves();
		
		lCurveX = AnimationCurve.Linear(0, pStrPos.x, pTime, pEndPos.x);
		lCurveY = AnimationCurve.Linear(0, pStrPos.y, pTime, pEndPos.y);
		lCurveZ = AnimationCurve.Linear(0, pStrPos.z, pTime, pEndPos.z);

		lAnimEvent = new AnimationEvent();
		lAnimEvent.functionName = WALK_EVENT;
		lAnimEvent.time = pTime;
		lAnim.AddEvent(lAnimEvent);
		
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.x", lCurveX);
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.y", lCurveY);
		lAnim.SetCurve(string.Empty, typeof(Transform), "localPosition.z", lCurveZ);
		
		//Add animation
		FAni.AddClip(lAnim, WALK_CLIP);
		FAni.Play(WALK_CLIP);
		FPackedSprite.PlayAnim(0);
		
		Destroy(lAnim);
	}
	
	/// <summary>
	/// Only arms the delay; Update's DEATH branch does the removal.
	/// </summary>
	public void Death() {
		FIsDel = true;
		FDelTime = 1.0f;
	}
	
	public void SetPos(int pPos) {
		FPos = pPos;
	}
	
	/// <summary>
	/// Starts kind 10's return jump at once and marks it started so Update will not repeat it.
	/// </summary>
	public void ReSetJump() {
		FSkillEnd = true;
		BossSkill1(2);
	}
	
	/// <summary>
	/// Subtracts pDecLife, clamps life at 0 and returns what remains. From stage 5, kinds 0 and 1
	/// may instead open their umbrella with a percent chance of MonsterUseSkillValue, take no
	/// damage and return -10.
	/// </summary>
	public int GetLife(bool pUseSkill, int pDecLife) {
		if (pUseSkill) {
			if (FKind == 0 || FKind == 1) {
				if (Data.Life > 0 && GameInfo.Instance().GetSelStage() >= 5) {
					if (UnityEngine.Random.Range(0, 100) < GameData.MonsterUseSkillValue) {
						SetActStatus(GameData.ActStatus.SKILL);
						return -10;
					}
				}
			}
		}
		
		if ((Data.Life -= pDecLife) < 0) {
			Data.Life = 0;
		}
		
		if (FKind >= 10) {
			// Boss bars show life over 10, so life 7 fills 0.7.
			FLifeBar.transform.Find("UI_Blood_Full").GetComponent<LifeBar>().SetLife(Data.Life / 10.0F);
		}
		
		return Data.Life;
	}
	
	public int GetKind() {
		return FKind;
	}
	
	public int GetPos() {
		return FPos;
	}
	
	public GameData.ActStatus GetStatus() {
		return FStatus;
	}
	
	/// <summary>
	/// Delays kind 12's second dash.
	/// </summary>
	private IEnumerator WaitAndSkill(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		BossSkill3(2);
	}
	
	/// <summary>
	/// Waits for the next fixed update, then removes the named clip if one still exists.
	/// </summary>
	private IEnumerator DelClip(string pName) {
		yield return new WaitForFixedUpdate();
		AnimationClip lAnim = FAni.GetClip(pName);
		if (lAnim != null) {
			Destroy(lAnim);
			FAni.RemoveClip(pName);
		}
	}
}
