using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A line the player draws. Rocks bounce off it (its collider is solid) and take its score level;
/// it lasts LINE_TIME seconds, then lets go of the rocks stuck on it and is removed.
/// </summary>
public class Line : MonoBehaviour
{
	private const float LINE_TIME = 3.0f;
	
	private bool FIsEnd;
	private float FLength;
	private float FTime;
	private BoxCollider FBC;
	private LineRenderer FLine;
	
	//黏在軌跡上的石頭
	public List<Rock> RockList = new List<Rock>();
	
	void Awake()
	{
		gameObject.tag = "Line";
		FBC = gameObject.AddComponent<BoxCollider>();
		FBC.isTrigger = false;
		FBC.material = GameManager.Instance().GetLinePM();
		FLine = gameObject.AddComponent<LineRenderer>();
		FLine.material = (Material)Resources.Load("6.Material/Line", typeof(Material));
		FLine.SetColors(Color.white, Color.white);
		FLine.SetWidth(0.08f, 0.08f);
	}
	
	void Update()
	{
		if (FIsEnd)
		{
			return;
		}
		
		FTime += Time.deltaTime;
		if (FTime >= LINE_TIME)
		{
			FIsEnd = true;
			foreach (Rock lRock in RockList)
			{
				if (lRock != null)
				{
					lRock.collider.isTrigger = false;
					lRock.GetComponent<Rigidbody>().isKinematic = false;
				}
			}
			RockList.Clear();
			GameControl.Instance().DelLine();
			GameControl.Instance().DelGameObject(gameObject);
		}
	}
	
	//---------------------------------------------------------
	// 功 用： 設定軌跡
	// 參 數： Length(長度) , 起點(X,Y) , 終點(X2,Y2)
	//---------------------------------------------------------
	public void AddLine(float pLength, float pX, float pY, float pX2, float pY2)
	{
		FLength = pLength;
		Vector3 lStart = new Vector3(pX, pY, GameData.GAME_Z);
		Vector3 lEnd = new Vector3(pX2, pY2, GameData.GAME_Z);
		transform.position = new Vector3((pX + pX2) / 2f, (pY + pY2) / 2f, GameData.GAME_Z);
		//碰撞盒沿著軌跡方向
		transform.rotation = Quaternion.Euler(0f, 0f, (float)(System.Math.Atan2(pY2 - pY, pX2 - pX) * 180.0 / System.Math.PI));
		FBC.size = new Vector3(pLength, 0.1f, 1f);
		FLine.SetPosition(0, lStart);
		FLine.SetPosition(1, lEnd);
	}
	
	//分數等級: 越短的軌跡分數越高 (1~3)
	public int GetScoreLv()
	{
		if (FLength <= GameData.MaxLineLength / 3f)
		{
			return 3;
		}
		if (FLength <= GameData.MaxLineLength * 2f / 3f)
		{
			return 2;
		}
		return 1;
	}
}
