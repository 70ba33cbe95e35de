/*
 * Shows one animated score popup of up to four digits. Show splits the score into digit sprites,
 * then builds a clip for the given kind that moves the popup and, for kind 2, scales it up. The
 * clip's end event runs OneEnd or AllEnd, which remove the clip and deactivate the object. That
 * clears FIsShow, and IsShow reports this flag to the pool in ShowScoreMag.
 */
using UnityEngine;
using System.Collections;

public class ShowScore : MonoBehaviour {
	/// <summary>
	/// Horizontal shift per missing digit, used to position shorter numbers.
	/// </summary>
	private const float W = 0.2f;
	private bool FIsShow;
	private int FCount;
	private Animation FAni;
	private string[] NumberNameAy = new string[] {
		"Number_01",
		"Number_02",
		"Number_03",
		"Number_04"
	};
	
	private int[] FValueAy = new int[4];
	private const string SHOW = "Show";
	private GameObject[] FNumAy = new GameObject[4];
	
	private Vector3 FScale = Vector3.one;
	
	private float mTime;
	private const string ALL_EVENT = "AllEnd";
	private const string ONE_EVENT = "OneEnd";
	private AnimationClip clip;
	private AnimationCurve curveX;
	private AnimationCurve curveY;
	private AnimationCurve curveZ;
	private AnimationCurve curveSx;
	private AnimationCurve curveSy;
	private AnimationEvent animationEndEvent;
	
	/// <summary>
	/// AllEnd and OneEnd are called by name from the clip's end event. They wait one fixed update
	/// before removing the clip and hiding the popup.
	/// </summary>
	IEnumerator AllEnd()
	{
		yield return new WaitForFixedUpdate();
		
		clip = FAni.GetClip(SHOW);
		if(clip != null)
		{
			Destroy(clip);
			FAni.RemoveClip(SHOW);
		}
		FIsShow = false;
		transform.gameObject.SetActiveRecursively(FIsShow);
	}
	
	IEnumerator OneEnd()
	{
		yield return new WaitForFixedUpdate();
		
		clip = FAni.GetClip(SHOW);
		if(clip != null)
		{
			Destroy(clip);
			FAni.RemoveClip(SHOW);
		}
		FIsShow = false;
		transform.gameObject.SetActiveRecursively(FIsShow);
	}
	
	private void Awake(){
		
		FAni = gameObject.AddComponent<Animation>();
		FAni.transform.parent = transform;
		
		for (int fI=0; fI<FNumAy.Length; fI++)
			FNumAy[fI] = transform.Find(NumberNameAy[fI]).gameObject;
	}
	
	public void Show(int pKind,Vector3 pPos,int pScore)
	{
		int fI;
		
		// A popup already on screen ignores new requests until its end event has run.
		if(FIsShow)
			return;
		
		FIsShow = true;
		transform.gameObject.SetActiveRecursively(FIsShow);
		
		FCount = 0;
		// Stores digits least significant first and counts them; a score of 0 stores no digits,
		// and scores above 9999 keep only the low four digits.
		for (int fI2=0; fI2<FNumAy.Length; fI2++)
		{
			FValueAy[fI2] = -1;
			if(pScore != 0)
			{
				FValueAy[FCount] = pScore%10;
				FCount ++;
				pScore /= 10;
			}
		}
		
		fI = 0;
		// Reads the stored digits from most significant to least and writes them into the first
		// FNumAy slots; unused slots are deactivated. For example, 305 gives FValueAy [5,0,3,-1],
		// so the slots play 3, 0, 5 and slot 3 is hidden.
		for (int fI2=FNumAy.Length-1; fI2>=0; fI2--)
		{
			if(FValueAy[fI2] >= 0)
				FNumAy[fI++].GetComponent<PackedSprite>().PlayAnim(FValueAy[fI2]);
			else
				FNumAy[fI2].active = false;
		}
		
		switch(pKind)
		{
			case 1:
				// Shifts shorter numbers by (5-(count+1))*W; for example, 3 digits give (5-4)*0.2
				// = 0.2.
				pPos.x += (5-(++FCount))*W;
				pPos.z = 199f;
				//--------------------------------------------
				transform.localScale = FScale;
				//--------------------------------------------
				clip = FAni.GetClip(SHOW);
				if(clip != null)
				{
					Destroy(clip);
					FAni.RemoveClip(SHOW);
				}
				mTime = 0.5f;//注意將右下角Animation勾取消可以觀察全秀...
				clip = new AnimationClip();
				//鍵格的座標計算
				curveX = AnimationCurve.Linear(0, pPos.x, mTime, pPos.x);
				// Kind 1 rises 0.5 units over 0.5 seconds and ends with OneEnd.
				curveY = AnimationCurve.Linear(0, pPos.y, mTime, pPos.y+0.5f);
				curveZ = AnimationCurve.Linear(0, pPos.z, mTime, pPos.z);
				//設定X、Y、Z軸的位置在鍵格上
				clip.SetCurve(string.Empty,typeof(Transform), "localPosition.x", curveX);
				clip.SetCurve(string.Empty,typeof(Transform), "localPosition.y", curveY);	
				clip.SetCurve(string.Empty,typeof(Transform), "localPosition.z", curveZ);
				//設定結束動畫事件
				animationEndEvent = new AnimationEvent();
				animationEndEvent.functionName = ONE_EVENT;	
				animationEndEvent.time = mTime;
				clip.AddEvent(animationEndEvent);
				//放入做好的動畫
				FAni.AddClip(clip,SHOW);
				//播放動畫
				FAni.Play(SHOW);
				Destroy(clip);
				break;
			case 2:
				pPos.x += (5-(++FCount))*W;
				// Kind 2 starts 2 units lower, rises 2.5 units and scales from 1 to 1.5 over 1
				// second, then ends with AllEnd.
				pPos.y -= 2;
				pPos.z = 199f;
				clip = FAni.GetClip(SHOW);
				if(clip != null)
				{
					Destroy(clip);
					FAni.RemoveClip(SHOW);
				}
				mTime = 1f;//注意將右下角Animation勾取消可以觀察全秀...
				clip = new AnimationClip();
				//鍵格的座標計算
				curveX = AnimationCurve.Linear(0, pPos.x, mTime, pPos.x);
				curveY = AnimationCurve.Linear(0, pPos.y, mTime, pPos.y+2.5f);
				curveZ = AnimationCurve.Linear(0, pPos.z, mTime, pPos.z);
				curveSx = AnimationCurve.Linear(0, 1f, mTime, 1.5f);
				curveSy = AnimationCurve.Linear(0, 1f, mTime, 1.5f);
				//設定X、Y、Z軸的位置在鍵格上
				clip.SetCurve(string.Empty,typeof(Transform), "localPosition.x", curveX);
				clip.SetCurve(string.Empty,typeof(Transform), "localPosition.y", curveY);	
				clip.SetCurve(string.Empty,typeof(Transform), "localPosition.z", curveZ);
				clip.SetCurve(string.Empty,typeof(Transform), "localScale.x", curveSx);
				clip.SetCurve(string.Empty,typeof(Transform), "localScale.y", curveSy);
				//設定結束動畫事件
				animationEndEvent = new AnimationEvent();
				animationEndEvent.functionName = ALL_EVENT;	
				animationEndEvent.time = mTime;
				clip.AddEvent(animationEndEvent);
				//放入做好的動畫
				FAni.AddClip(clip,SHOW);
				//播放動畫
				FAni.Play(SHOW);
				Destroy(clip);
				break;
		}
	}

	public bool IsShow()
	{
		return FIsShow;
	}
}
