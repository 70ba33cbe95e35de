/*
 * Keeps a pool of ten score popups made from one prefab and hands each Show request to the first
 * popup not currently showing.
 */
using UnityEngine;

public class ShowScoreMag : MonoBehaviour
{
	private GameObject[] ScoreAy = new GameObject[10];

/// <summary>
/// Returns the first free slot, or -1 when all ten are showing.
/// </summary>
private int GetUse(){
	for (int fI=0; fI<ScoreAy.Length; fI++) {
		if (!ScoreAy[fI].GetComponent<ShowScore>().IsShow())
			return fI;
	}
	return -1;
}

private void Awake(){
	// Each copy is parented under this object and starts inactive until ShowScore.Show turns it
	// on.
	GameObject fG = Resources.Load("1.Prefabs/Scenes/Obj/Score/AddScore", typeof(GameObject)) as GameObject;
			
	for (int fI=0; fI<ScoreAy.Length; fI++) {
		ScoreAy[fI] = (GameObject)Instantiate(fG);
		ScoreAy[fI].transform.parent = transform;
		ScoreAy[fI].SetActiveRecursively(false);
	}
}
	
	//---------------------------------------------------------
	// 功 用： 顯示分數(類型,座標,分數)
	// 用 法： Instance() . Show( Kind , Pos , Score );
	// 類 刑： Kind(類型) , Pos(座標) , Score(分數)
	//---------------------------------------------------------	
	public void Show(int pKind,Vector3 pPos,int pScore)
	{
		//取得可用物件 
		int fIndex = GetUse();
		//判斷是否取得成功
		if (fIndex < 0)
			return;
		//呼叫可用物件
		ScoreAy[fIndex].GetComponent<ShowScore>().Show(pKind,pPos,pScore);
	}
}
