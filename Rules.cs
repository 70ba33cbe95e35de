using UnityEngine;

/// <summary>
/// Puts the skip button on Layer19 so it can be pressed while the rules are shown.
/// </summary>
public class Rules : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		transform.Find("btn_skip").gameObject.layer = GameData.Layer.Layer19;
	}
}
