using UnityEngine;

/// <summary>
/// A life or time bar: its x scale shows the remaining ratio.
/// </summary>
public class LifeBar : MonoBehaviour
{
	//---------------------------------------------------------
	// 功 用： 設定剩餘比例
	// 用 法： Instance() . SetLife( Ratio );
	// 參 數： Ratio(剩餘比例 0~1)
	// 回 傳： 比例為0或以下時回傳 true
	//---------------------------------------------------------
	public bool SetLife(float pRatio)
	{
		Vector3 lScale = transform.localScale;
		lScale.x = Mathf.Clamp(pRatio, 0f, 1f);
		transform.localScale = lScale;
		
		return pRatio <= 0f;
	}
}
