/*
 * A thrown rock that gets a sphere collider and rigidbody in Awake, is launched in Start by a
 * random force chosen by its direction code, and is removed half a second after it breaks. SetData
 * must run before Start, because kind and direction decide the gravity, radius, layer and force.
 * Collisions with walls, lines, skills and other rocks change its state. Triggers with monsters,
 * fly monsters, crops, shields and forts deal FPower damage, report kills and scores to
 * GameControl, and usually break the rock. Death starts the DelTime countdown, and Update then
 * calls DeathEnd, which hands the object to GameControl.DelGameObject.
 */
using UnityEngine;
using System;

public class Rock : MonoBehaviour 
{
	private const string DEATH_CLIP = "RockDeath";
	private const string DEATH_EVENT = "DeathEnd";
	
	private bool FDown;
	private bool FIsBoom;
	
	private int FDir;
	private int FKind;
	/// <summary>
	/// Index into GameData.ScoreRange; set by SetScoreLv or taken from the Line the rock touches.
	/// </summary>
	private int FScoreLv;
	/// <summary>
	/// Damage dealt per hit; stays 1 unless SetPower changes it.
	/// </summary>
	private int FPower = 1;
	
	/// <summary>
	/// Highest y seen while rising; Update compares against it to detect when the fall begins.
	/// </summary>
	private float FValue;
	/// <summary>
	/// Seconds left between Death and removal.
	/// </summary>
	private float DelTime;
	
	private SphereCollider FSC;
	private Rigidbody FRB;
	private PackedSprite FPackedSprite;
	
	void OnCollisionEnter(Collision collision)
	{
		if ( collision.collider.tag == "Wall" ) {
			Death();
		} else if ( collision.collider.tag == "Line" ) {
			// A kind 5 rock stops on the line: it becomes a kinematic trigger, halts its animation
			// and joins line.RockList. Any other kind keeps moving but takes the line's score
			// level and switches to Layer13.
			if ( FKind == 5 ) {
				FSC.isTrigger = true;
				FRB.isKinematic = true;
				
				gameObject.GetComponent<Animation>().Stop();
				
				// Expects the object tagged Line to carry a Line component.
				Line line = collision.gameObject.GetComponent<Line>();
				line.RockList.Add(this);
			} else {
				Line line = collision.gameObject.GetComponent<Line>();
				FScoreLv = line.GetScoreLv();
				
				gameObject.layer = GameData.Layer.Layer13;
				
				GameManager.Instance().SetAudio("0043");
			}
		} else if ( collision.collider.tag == "Skill" ) {
			// A skill hit moves the rock to Layer21 and puts it to sleep; Update wakes it again,
			// with no new force on that layer.
			gameObject.layer = GameData.Layer.Layer21;
			FRB.Sleep();
		} else if ( collision.collider.tag == "Rock" ) {
			// When two rocks collide, both are broken.
			Death();
			
			Rock rock = collision.gameObject.GetComponent<Rock>();
			rock.Death();
		}
	}	
	
	void OnTriggerEnter(Collider collider)
	{
		if ( collider.tag == "Monster" ) {
			Monster monster = collider.gameObject.GetComponent<Monster>();
			// Hitting a dead monster does nothing, and the rock keeps flying.
			if ( monster.GetStatus() == GameData.ActStatus.DEATH ) { return; }
			
			// A monster that is already in DAMAGE, or in SKILL with kind 10 to 13, breaks the rock
			// without taking damage.
			if ( monster.GetStatus() == GameData.ActStatus.DAMAGE || (monster.GetStatus() == GameData.ActStatus.SKILL && monster.GetKind() >= 10 && monster.GetKind() < 14 ) ) {
				Death();
			} else {
				// GetLife is read as life left after FPower damage: above 0 means hurt, -10 is a
				// separate case, and anything else is a kill.
				int life = monster.GetLife(true, FPower);
				if ( life > 0 ) {
					Death();
					monster.SetActStatus(GameData.ActStatus.DAMAGE);
					
					if ( monster.GetKind() >= 10 ) {
						// Score example: Data.Score 100 times ScoreRange[FScoreLv] 1.5 gives 150;
						// the cast drops any fraction.
						GameControl.Instance().AddScore(1, (int)(monster.Data.Score * GameData.ScoreRange[FScoreLv]), monster.transform.position);
					}
				} else if ( life == -10 ) {
					GameManager.Instance().SetAudio("6046");
					
					if ( FDir == 0 ) {
						gameObject.layer = GameData.Layer.Layer09;
						FRB.Sleep();
					} else {
						gameObject.layer = GameData.Layer.Layer09;
						FRB.Sleep();
					}				
				} else {
					if ( monster.GetStatus() != GameData.ActStatus.DEATH ) {
						Death();
						
						// In Hero mode, killing a kind 3 monster adds 10 seconds.
						if ( (GameManager.Instance().GetGameKind() == GameData.GameKind.Hero) && (monster.GetKind() == 3) ) {
							GameControl.Instance().AddHeroTime(10f);
						}
						
						if ( monster.GetKind() >= 10 ) {
							GameControl.Instance().AddScore(1, (int)(monster.Data.Score * GameData.ScoreRange[FScoreLv]), monster.transform.position);
						}
						// The first argument is true for monster kinds of 10 and up.
						GameControl.Instance().DelMonster((monster.GetKind() >= 10), true, monster.GetPos(), (int)(monster.Data.Score * GameData.ScoreRange[FScoreLv]), monster.transform.position);
						
						monster.SetActStatus(GameData.ActStatus.DEATH);
					}
				}
			}
		} else if ( collider.tag == "FlyMonster" ) {
			FlyMonster fMonster = collider.gameObject.GetComponent<FlyMonster>();
			if ( fMonster.GetStatus() == GameData.ActStatus.DEATH ) { return; }
			
			// Against a fly monster that is still alive, the rock breaks before damage is applied.
			Death();
			
			if ( fMonster.GetLife(FPower) > 0 ) {
				fMonster.SetActStatus(GameData.ActStatus.DAMAGE);
			} else {
				if ( fMonster.GetStatus() != GameData.ActStatus.DEATH ) {
					GameControl.Instance().DelFlyMonster(fMonster.GetKind(), (int)(fMonster.Data.Score * GameData.ScoreRange[FScoreLv]), fMonster.transform.position);
					
					fMonster.SetActStatus(GameData.ActStatus.DEATH);
				}
			}
		} else if ( collider.tag == "Crop" ) {
			Crop crop = collider.gameObject.GetComponent<Crop>();
			// A crop already in DAMAGE breaks the rock without being hit again.
			if ( crop.GetStatus() == GameData.ActStatus.DAMAGE ) {
				Death();
				return;
			}
			
			Death();
			
			if ( crop.GetLife(FPower) > 0 ) {
				crop.SetActStatus(GameData.ActStatus.DAMAGE);
			} else {
				if ( crop.GetStatus() != GameData.ActStatus.DEATH ) {
					crop.SetActStatus(GameData.ActStatus.DEATH);
				}
			}
		} else if ( collider.tag == "Shield" ) {
			Death();
			
			Shield shield = collider.gameObject.GetComponent<Shield>();
			// Shields always take FPower and always break the rock.
			shield.DelLife(FPower);
			
		} else if ( collider.tag == "Fort" ) {
			Death();
			
			Fort fort = collider.gameObject.GetComponent<Fort>();
			
			if ( fort.GetLife(FPower) > 0 ) {
				fort.SetActStatus(GameData.ActStatus.DAMAGE);
			} else {
				if ( fort.GetStatus() != GameData.ActStatus.DEATH ) {
					fort.SetActStatus(GameData.ActStatus.DEATH);
				}
			}
		} 
	}
	
	public void Death()
	{
		// Kinds 3 and 4 share a sound; kind 5 and any other kind break silently.
		switch ( FKind ) {
			case 0 : GameManager.Instance().SetAudio("6041"); break;
			case 1 : GameManager.Instance().SetAudio("6039"); break;
			case 2 : GameManager.Instance().SetAudio("6040"); break;
			case 3 : GameManager.Instance().SetAudio("6042"); break;
			case 4 : GameManager.Instance().SetAudio("6042"); break;
		}
		
		if ( FKind == 5 ) {
			gameObject.GetComponent<Animation>().Stop();
		}
		
		// Sprite animation 1 shows the break, and sleeping the rigidbody halts its motion.
		FPackedSprite.PlayAnim(1);
        FRB.Sleep();
		
		// FIsBoom stops Update from waking the rock; with DelTime at 0.5 the rock is removed about
		// half a second later.
		FIsBoom = true;
		DelTime = 0.5f;
	}
	
	public void DeathEnd()
	{
        // Unity's overloaded equality makes a destroyed component compare equal to null, which
        // skips removal once the object is gone.
        if (this != null)
        {
		    GameControl.Instance().DelGameObject(this.gameObject);
        }
	}
	
	void Awake()
	{
		// The Rock tag lets another rock's OnCollisionEnter recognise this one.
		gameObject.tag = "Rock";

		// Default radius is 0.2; SetData shrinks it to 0.12 for kind 5.
		FSC = (SphereCollider)gameObject.AddComponent("SphereCollider");
		FSC.material = GameManager.Instance().GetRockPM();
		FSC.radius = 0.2f;
		FSC.transform.parent = transform;
		
		FRB = (Rigidbody)gameObject.AddComponent("Rigidbody");
		FRB.transform.parent = transform;
		
		FPackedSprite = GetComponent<PackedSprite>();
	}
	
	// Use this for initialization
	void Start () 
	{	
		FValue = transform.position.y;
		
		// Kind 5 flies without gravity. Direction 0 pushes right by 125 to 195 and down by 75 to
		// 145, direction 1 mirrors x, and the animation plays. The return skips the normal launch.
		if ( FKind == 5 ) {
			switch ( FDir ) {
				case 0 : 
					FRB.AddForce(UnityEngine.Random.Range(25, 40) * 5, UnityEngine.Random.Range(15, 30) * -5, 0);
					gameObject.GetComponent<Animation>().Play();
					break;
				case 1 : 
					FRB.AddForce(UnityEngine.Random.Range(-25, -40) * 5, UnityEngine.Random.Range(15, 30) * -5, 0);	
					gameObject.GetComponent<Animation>().Play();
					break;
			}
			
			return;
		}

		// Direction 0 pushes right by 75 to 170 and up by 150 to 190, and direction 1 mirrors x.
		// Direction 2 only drops on Layer12. Direction 3 drops on Layer09 with a sideways push
		// from -100 to 95.
		switch ( FDir ) {
			case 0 : FRB.AddForce(UnityEngine.Random.Range(15, 35) * 5, UnityEngine.Random.Range(15, 20) * 10, 0); break;
			case 1 : FRB.AddForce(UnityEngine.Random.Range(-15, -35) * 5, UnityEngine.Random.Range(15, 20) * 10, 0); break;
			case 2 : gameObject.layer = GameData.Layer.Layer12; FDown = true; break;
            case 3: gameObject.layer = GameData.Layer.Layer09; FDown = true; FRB.AddForce(UnityEngine.Random.Range(-20, 20) * 5, 0, 0); break;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
        // While the rock is unbroken, any sleep is undone each frame. On Layer09 it also gets a
        // fresh launch: rightward for FDir 0, leftward otherwise.
        if (FIsBoom == false)
        {
            if (FRB.IsSleeping() == true)
            {
                FRB.WakeUp();

                if (gameObject.layer == GameData.Layer.Layer09)
                {
                    if (FDir == 0)
                    {
                        FRB.AddForce(UnityEngine.Random.Range(15, 30) * 5, UnityEngine.Random.Range(15, 20) * 10, 0);
                    }
                    else
                    {
                        FRB.AddForce(UnityEngine.Random.Range(-15, -30) * 5, UnityEngine.Random.Range(15, 20) * 10, 0);
                    }
                }
            }
        }
		
		// Once y falls below the previous peak, for example 3.0 then 2.9, the rock counts as
		// falling and moves to Layer09.
		if ( !FDown ) {
			if ( FValue > transform.position.y ) {
				FDown = true;
				gameObject.layer = GameData.Layer.Layer09;	
			} else {
				FValue = transform.position.y;	
			}
		}
		
		if ( FIsBoom ) {
			// Counts down by frame time and calls DeathEnd on the first frame DelTime reaches 0 or
			// below.
			if ( DelTime <= 0 ) {
				DeathEnd();
			} else {
				DelTime -= Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Must be called before Start, because Start reads FKind and FDir.
	/// </summary>
	public void SetData(int pKind, int pDir)
	{
		FKind = pKind;
		FDir = pDir;
		
		if ( pKind == 5 ) {
			FRB.useGravity = false;
			FSC.radius = 0.12f;
			gameObject.layer = GameData.Layer.Layer09;
		}
	}
	
	public void SetScoreLv(int pLv)
	{
		FScoreLv = pLv;
	}
	
	public void SetPower(int pPower)
	{
		FPower = pPower;
	}
	
	/// <summary>
	/// A sleep set from outside lasts only until the next Update unless the rock has broken.
	/// </summary>
	public void Sleep()
	{
		FRB.Sleep();
	}
}
