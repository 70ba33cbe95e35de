/*
 * Puts its object on layer 11 and forwards FlowEnd to GameControl.BossFlowEnd.
 */
using UnityEngine;

public class NewYearFlow : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
		gameObject.layer = 11;	
	}
	
    public void FlowEnd()
    {
		GameControl.Instance().BossFlowEnd();
	}	
}
